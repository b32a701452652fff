/*
 * Builds and shows a modal form for editing one parts-information record in a report. The static
 * Show creates the dialog and keeps it in msg. ShowModal picks a row of
 * Sw2ReportInputPage.PATTERN_11 by report index, and each positive entry adds one input layout
 * bound to a Sw2ReportInputModel on the record, creating that model only when it is missing.
 * Scanning a code or pressing search fills fields locally and then asks PartsNameGetterService for
 * the part name and price. Register validates, closes the modal and hands the edited record and
 * the failure date and time models back through callBack.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyvoBex.Models;
using CyvoBex.Pages;
using CyvoBex.Resources;
using CyvoBex.Services;
using CyvoBex.Services.Sw2;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartsInformationDialog : UCBase
    {
        /// <summary>
        /// BindingContext is set to the dialog itself before InitializeComponent, so any XAML
        /// bindings resolve against this instance's properties such as title.
        /// </summary>
        public PartsInformationDialog()
        {
            this.BindingContext = this;
            InitializeComponent();
        }

        #region [PROPERTIES]
        /// <summary>
        /// Assigned in ShowModal; invoked only from btnRegisterClicked and only when not null, so
        /// closing any other way returns nothing to the caller.
        /// </summary>
        private SelectedItemEvent _callBack;
        public SelectedItemEvent callBack
        {
            get
            {
                return this._callBack;
            }
            set
            {
                this._callBack = value;
                OnPropertyChanged(nameof(callBack));
            }
        }

        /// <summary>
        /// The setter raises OnPropertyChanged, so a binding to title refreshes when ShowModal
        /// assigns it.
        /// </summary>
        private string _title;
        public string title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged(nameof(title));
            }
        }
        private ObservableCollection<object> _dataList;
        public ObservableCollection<object> dataList
        {
            get
            {
                return _dataList;
            }
            set
            {
                _dataList = value;
                OnPropertyChanged(nameof(dataList));
            }
        }

        /// <summary>
        /// The record being edited. Its input items are created lazily in ShowModal and changed in
        /// place, and this same object is passed to callBack, so the caller sees the edits on its
        /// own instance.
        /// </summary>
        public PartsInfomationModel partsInfoItem
        {
            get; set;
        }

        /// <summary>
        /// ShowModal reads its isRequired straight away, so the caller must pass a
        /// Sw2ReportInputModel here. ValidateData requires its data before a lookup, and
        /// GetPartInfoFromServer casts that data to DateTime?.
        /// </summary>
        public Sw2ReportInputModel failureOccurDate
        {
            get; set;
        }

        public Sw2ReportInputModel failureOccurTime
        {
            get; set;
        }

        /// <summary>
        /// Holds failureOccurDate.isRequired as it was when the dialog opened; btnRegisterClicked
        /// writes it back just before invoking the callback.
        /// </summary>
        bool defaultFailureOccurDateRequired;
        /// <summary>
        /// One row of PATTERN_11. A positive entry shows a row, and a companion entry equal to 2
        /// makes that row editable outside View mode. For example, [0] &gt; 0 adds a scan button,
        /// [6] &gt; 0 adds a search button, and [1] == 2 lets the part number be typed.
        /// </summary>
        int[] displayPattern;

        #endregion

        /// <summary>
        /// Points to the most recently shown dialog; each call to Show replaces it.
        /// </summary>
        public static PartsInformationDialog msg;

        #region
        /// <summary>
        /// Main-page interaction is switched off while the dialog is built and switched back on
        /// once ShowModal returns.
        /// </summary>
        public static void Show(SelectedItemEvent Callback = null, String title = null, Object _partsInfoItem = null, Object _failureOccurDate = null, Object _failureOccurTime = null, int _reportIndex = -1, Sw2ReportInputPage.EditMode _mode = Sw2ReportInputPage.EditMode.Create, Object itemSource = null)
        {
            MainPage.Shared.SetEnableInteraction(false);
            msg = new PartsInformationDialog();
            msg.ShowModal(Callback, title, _partsInfoItem, _failureOccurDate, _failureOccurTime, _reportIndex, _mode, itemSource);
            MainPage.Shared.SetEnableInteraction(true);
        }

        /// <summary>
        /// Returns without building anything when _reportIndex is -1, which is also the default, so
        /// callers must pass a real index. The arguments are cast with as, so a wrong type leaves
        /// the property null.
        /// </summary>
        public void ShowModal(SelectedItemEvent Callback = null, String title = null, Object _partsInfoItem = null, Object _failureOccurDate = null, Object _failureOccurTime = null, int _reportIndex = -1, Sw2ReportInputPage.EditMode _mode = Sw2ReportInputPage.EditMode.Create, Object itemSource = null)
        {
            if (_reportIndex == -1) return;
            this.displayPattern = Sw2ReportInputPage.PATTERN_11[_reportIndex];
            this.callBack = Callback;
            this.title = title;
            this.partsInfoItem = _partsInfoItem as PartsInfomationModel;
            this.failureOccurDate = _failureOccurDate as Sw2ReportInputModel;
            this.failureOccurTime = _failureOccurTime as Sw2ReportInputModel;
            this.defaultFailureOccurDateRequired = this.failureOccurDate.isRequired;

            // The part number row appears if any of scanning ([0]), editing ([1]) or searching
            // ([6]) is enabled. isRequired is forced to true even when the record already carries
            // a part number item.
            if ((this.displayPattern[0] > 0) || (this.displayPattern[1] > 0) || (this.displayPattern[6] > 0))
            {
                if (partsInfoItem.partsNumberItem == null)
                    partsInfoItem.partsNumberItem = new Sw2ReportInputModel()
                    {
                        title = AppResources.Sw2_Part_No,
                        inputType = ReportTypes.BAR_CODE,
                        isEnable = (this.displayPattern[1] == 2) && (_mode != Sw2ReportInputPage.EditMode.View),
                        maxlength = 25
                    };
                partsInfoItem.partsNumberItem.isRequired = true;

                
                // View mode suppresses both the scan and search buttons. Handlers are attached
                // only for buttons that exist, so QrScannedEvent and SearchPNavEventClicked can
                // only run when their pattern entry is positive.
                bool isScan = (this.displayPattern[0] > 0 && _mode != Sw2ReportInputPage.EditMode.View);
                bool isSearch = (this.displayPattern[6] > 0 && _mode != Sw2ReportInputPage.EditMode.View);
                var inputBarcode_PartsNumber = new InputBarcodeLayout(partsInfoItem.partsNumberItem, isScan, isSearch);
                if (isScan)
                    inputBarcode_PartsNumber.qrCodeScanned += QrScannedEvent;

                if (isSearch)
                    inputBarcode_PartsNumber.SearchButtonClickedEvent += SearchPNavEventClicked;

                this.stackContentView.Children.Add(inputBarcode_PartsNumber);
            }


            if (this.displayPattern[12] > 0)
            {
                // A newly created name item is editable only when [13] == 2 and the form is not in
                // View mode; an existing item keeps its own settings.
                if (partsInfoItem.partsNameItem == null)
                    partsInfoItem.partsNameItem = new Sw2ReportInputModel()
                    {
                        title = AppResources.Sw2_Description,
                        inputType = ReportTypes.TEXT,
                        isEnable = (this.displayPattern[13] == 2) && (_mode != Sw2ReportInputPage.EditMode.View)
                    };

                var inputText_PartsName = new InputTextLayout(partsInfoItem.partsNameItem);
                this.stackContentView.Children.Add(inputText_PartsName);
            }

            // The quantity row uses a numeric keyboard limited to 10 characters, and, like the
            // part number, it is always marked required once shown.
            if (this.displayPattern[10] > 0)
            {
                if (partsInfoItem.entryQtyItem == null)
                    partsInfoItem.entryQtyItem = new Sw2ReportInputModel()
                    {
                        title = AppResources.Sw2_Claim_Qty,
                        inputType = ReportTypes.TEXT,
                        isEnable = (this.displayPattern[11] == 2) && (_mode != Sw2ReportInputPage.EditMode.View),
                        maxlength = 10,
                        keyboard = Keyboard.Numeric
                    };

                partsInfoItem.entryQtyItem.isRequired = true;

                var inputText_Qty = new InputTextLayout(partsInfoItem.entryQtyItem);
                this.stackContentView.Children.Add(inputText_Qty);
            }

            if (this.displayPattern[5] > 0)
            {
                // The combobox source is built only when the record has no inspection item yet.
                // Each entry is run through Clone() into a new list, so the item never holds the
                // caller's list object. A null itemSource gives an empty list.
                if (partsInfoItem.inspectionItem == null)
                {
                    var newDataList = new List<RComboboxModel>();
                    if (itemSource != null)
                    {
                        foreach (var s in (List<RComboboxModel>)itemSource)
                        {
                            newDataList.Add(s.Clone());
                        }
                    }
                    partsInfoItem.inspectionItem = new Sw2ReportInputModel()
                    {
                        title = AppResources.Survey_Statistics_Item,
                        inputType = ReportTypes.COMBOBOX,
                        isEnable = (this.displayPattern[5] == 2) && (_mode != Sw2ReportInputPage.EditMode.View),
                        itemSource = newDataList
                    };
                }

                var inspectionCbx = new InputComboboxLayout(partsInfoItem.inspectionItem, 400, new ScrollPosition(0, 0));
                // Restores an earlier choice by matching the saved RComboboxModel's id against the
                // source list. FirstOrDefault yields null when no entry matches, which leaves the
                // combobox with no selection.
                if (partsInfoItem.inspectionItem.data != null && partsInfoItem.inspectionItem.itemSource != null)
                {
                    inspectionCbx.selectedItem = (partsInfoItem.inspectionItem.itemSource as List<RComboboxModel>).Where(o => o.id.Equals((partsInfoItem.inspectionItem.data as RComboboxModel).id)).FirstOrDefault();   
                }

                this.stackContentView.Children.Add(inspectionCbx);
            }

            if (displayPattern[14] > 0)
            {
                // The serial number of the new unit is limited to 25 characters, the same limit as
                // the part number.
                if (partsInfoItem.brandNewSerialNoItem == null)
                    partsInfoItem.brandNewSerialNoItem = new Sw2ReportInputModel()
                    {
                        title = AppResources.Sw2_New_SN,
                        inputType = ReportTypes.TEXT,
                        maxlength = 25,
                        isEnable = (this.displayPattern[15] == 2) && (_mode != Sw2ReportInputPage.EditMode.View)
                    };

                var inputText_BnSn = new InputTextLayout(partsInfoItem.brandNewSerialNoItem);
                this.stackContentView.Children.Add(inputText_BnSn);
            }

            if (this.displayPattern[7] > 0)
            {
                // Entry [7] gates this acceptance number row and the order number row below, so
                // both appear together or not at all.
                if (partsInfoItem.acceptNoItem == null)
                    partsInfoItem.acceptNoItem = new Sw2ReportInputModel()
                    {
                        title = AppResources.Sw2_QrNo,
                        inputType = ReportTypes.TEXT,
                        isEnable = (this.displayPattern[8] == 2) && (_mode != Sw2ReportInputPage.EditMode.View)
                    };

                var inputText_TicketNo = new InputTextLayout(partsInfoItem.acceptNoItem);
                this.stackContentView.Children.Add(inputText_TicketNo);
            }
            if (this.displayPattern[7] > 0)
            {
                // For the order number, the same entry [7] both shows the row and, when it equals
                // 2, enables editing.
                if (partsInfoItem.pnavOrderNoItem == null)
                    partsInfoItem.pnavOrderNoItem = new Sw2ReportInputModel()
                    {
                        title = AppResources.Sw2_PNav_Order_Number,
                        inputType = ReportTypes.TEXT,
                        isEnable = (this.displayPattern[7] == 2) && (_mode != Sw2ReportInputPage.EditMode.View)
                    };

                var inputText_TicketNo = new InputTextLayout(partsInfoItem.pnavOrderNoItem);
                this.stackContentView.Children.Add(inputText_TicketNo);
            }

            if (this.displayPattern[8] > 0)
            {
                // Numeric keyboard and 10-character limit, as for quantity. GetPartInfoFromServer
                // may overwrite the value with the looked-up price.
                if (partsInfoItem.listPriceItem == null)
                    partsInfoItem.listPriceItem = new Sw2ReportInputModel()
                    {
                        title = AppResources.Sw2_List_Price,
                        inputType = ReportTypes.TEXT,
                        isEnable = (this.displayPattern[9] == 2) && (_mode != Sw2ReportInputPage.EditMode.View),
                        maxlength = 10,
                        keyboard = Keyboard.Numeric
                    };

                var inputText_ListPrice = new InputTextLayout(partsInfoItem.listPriceItem);
                this.stackContentView.Children.Add(inputText_ListPrice);
            }

            if (displayPattern[13] > 0)
            {
                // The order date, shipment date and arrival date rows use InputDateLayout. Each is
                // enabled only when the following pattern entry equals 2.
                if (partsInfoItem.orderDateItem == null)
                    partsInfoItem.orderDateItem = new Sw2ReportInputModel()
                    {
                        title = AppResources.Sw2_Order_Date,
                        inputType = ReportTypes.DATE,
                        isEnable = (this.displayPattern[14] == 2) && (_mode != Sw2ReportInputPage.EditMode.View)
                    };

                var inputDate_OrderDate = new InputDateLayout(partsInfoItem.orderDateItem, DateTime.Today);
                this.stackContentView.Children.Add(inputDate_OrderDate);
            }

            if (this.displayPattern[9] > 0)
            {
                if (partsInfoItem.shipmentDateItem == null)
                    partsInfoItem.shipmentDateItem = new Sw2ReportInputModel()
                    {
                        title = AppResources.Sw2_Delivery_Flag,
                        inputType = ReportTypes.DATE,
                        isEnable = (this.displayPattern[10] == 2) && (_mode != Sw2ReportInputPage.EditMode.View)
                    };

                var inputDate_ShipmentDate = new InputDateLayout(partsInfoItem.shipmentDateItem, DateTime.Today);
                this.stackContentView.Children.Add(inputDate_ShipmentDate);
            }

            if (displayPattern[15] > 0)
            {
                if (partsInfoItem.arrivalDateItem == null)
                    partsInfoItem.arrivalDateItem = new Sw2ReportInputModel()
                    {
                        title = AppResources.Sw2_Arrive_Date,
                        inputType = ReportTypes.DATE,
                        isEnable = (this.displayPattern[16] == 2) && (_mode != Sw2ReportInputPage.EditMode.View)
                    };

                var inputDate_ArrivalDate = new InputDateLayout(partsInfoItem.arrivalDateItem, DateTime.Today);
                this.stackContentView.Children.Add(inputDate_ArrivalDate);
            }

            if (this.displayPattern[11] > 0)
            {
                // The serial number of the defective product is limited to 25 characters.
                if (partsInfoItem.failureProductSerialNoItem == null)
                    partsInfoItem.failureProductSerialNoItem = new Sw2ReportInputModel()
                    {
                        title = AppResources.Sw2_Defective_Product_Sn,
                        inputType = ReportTypes.TEXT,
                        isEnable = (this.displayPattern[12] == 2) && (_mode != Sw2ReportInputPage.EditMode.View),
                        maxlength = 25
                    };

                var inputText_FpSn = new InputTextLayout(partsInfoItem.failureProductSerialNoItem);
                this.stackContentView.Children.Add(inputText_FpSn);
            }

            // The register button is the only path that validates and calls back. It is never
            // added in View mode, and it is disabled unless [16] == 2.
            if (this.displayPattern[16] > 0 && _mode != Sw2ReportInputPage.EditMode.View)
            {
                var btnRegister = new RButton
                {
                    Margin = new Thickness(10),
                    Text = AppResources.Sw2_Register,
                    CornerRadius = 5,                  
                    BackgroundColor = Color.FromHex("#666666"),
                    FontSize = double.Parse(App.Current.Resources["FontSize20"].ToString()),
                    HeightRequest = double.Parse(App.Current.Resources["Size40"].ToString()),
                    IsEnabled = (this.displayPattern[16] == 2),
                };
                btnRegister.TextColor = Color.White;
                btnRegister.FontAttributes = FontAttributes.Bold;
                btnRegister.Clicked += btnRegisterClicked;

                this.stackContentView.Children.Add(btnRegister);
            }

            // The modal is shown through BeginInvokeOnMainThread so the page change runs on the UI
            // thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                MainPage.Shared.ShowModal(this, Rectangle.Zero, MainPage.AnimationType.FaceInFaceOut);
            });
        }

        /// <summary>
        /// Closes the modal with no validation and no callback.
        /// </summary>
        private void Close(object sender, EventArgs e)
        {
            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
        }

        /// <summary>
        /// Checks three fields in a fixed order and reports only the first one that is missing.
        /// Disabled fields are skipped. The part number and quantity items are dereferenced
        /// directly, so both must exist on the record.
        /// </summary>
        private bool Validate()
        {
            if (this.partsInfoItem.partsNumberItem.data == null && this.partsInfoItem.partsNumberItem.isEnable)
            {
                MessageBox.Show(Title: "", AppResources.Anketo_validate_question + Environment.NewLine + "[ " + this.partsInfoItem.partsNumberItem.title + " ]",
                     Type: MessageBox.ButtonType.OK, align: MessageBox.MessageTypes.QuestionDialog);
                return false;
            }

            if (this.failureOccurDate.data == null && this.failureOccurDate.isEnable)
            {
                MessageBox.Show(Title: "", AppResources.Anketo_validate_question + Environment.NewLine + "[ " + this.failureOccurDate.title + " ]",
                             Type: MessageBox.ButtonType.OK, align: MessageBox.MessageTypes.QuestionDialog);
                return false;
            }

            // Quantity also fails when its data is present but formats as an empty string, which
            // catches a cleared text entry.
            if ((this.partsInfoItem.entryQtyItem.data == null || string.IsNullOrEmpty(this.partsInfoItem.entryQtyItem.data.ToString())) && this.partsInfoItem.entryQtyItem.isEnable)
            {
                MessageBox.Show(Title: "", AppResources.Anketo_validate_question + Environment.NewLine + "[ " + this.partsInfoItem.entryQtyItem.title + " ]",
                        Type: MessageBox.ButtonType.OK, align: MessageBox.MessageTypes.QuestionDialog);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The modal is closed before the callback runs. partsNumber and partsName are set to
        /// strings from their items' data, or to null when the item or its data is missing.
        /// </summary>
        private void btnRegisterClicked(object sender, EventArgs e)
        {
            if (Validate())
            {
                MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);

                if (this.callBack != null)
                {
                    this.partsInfoItem.partsNumber = (partsInfoItem.partsNumberItem != null && partsInfoItem.partsNumberItem.data != null) ? partsInfoItem.partsNumberItem.data.ToString() : null;
                    this.partsInfoItem.partsName = (this.partsInfoItem.partsNameItem != null && this.partsInfoItem.partsNameItem.data != null) ? this.partsInfoItem.partsNameItem.data.ToString() : null;
                    this.failureOccurDate.isRequired = this.defaultFailureOccurDateRequired;
                    this.callBack.Invoke(this.partsInfoItem, this.failureOccurDate, this.failureOccurTime);
                }
            }
        }

        /// <summary>
        /// Splits the scanned text on commas and expects at least three fields. For example,
        /// "AB12,34,PN-001,X" sets the acceptance number to "AB12 / 34 / X", because data[0] has
        /// fewer than 13 characters and a fourth field exists. It sets the part number to "PN-001",
        /// because it is under 26 characters, matching the 25-character limit.
        /// </summary>
        private void QrScannedEvent(object rs)
        {
            var data = rs.ToString().Split(',');

            //accept-number
            if (data[0].Length < 13)
            {
                List<string> clipByHyphen = new List<string>()
                {
                    data[0],
                    data[1]
                };

                if (data.Length > 3)
                {
                    clipByHyphen.Add(data[3]);
                }

                this.partsInfoItem.acceptNoItem.data = string.Join(" / ", clipByHyphen);
            }

            //part-number
            if (data[2].Length < 26)
            {
                this.partsInfoItem.partsNumberItem.data = data[2];
            }

            //qty
            try { this.partsInfoItem.entryQtyItem.data = 1; } catch (Exception) { }

            //search part-name
            if (this.ValidateData())
            {
                this.GetPartInfoFromServer();
            }
        }

        /// <summary>
        /// A search uses the part number already typed or scanned; it goes through the same checks
        /// as a scan before the lookup.
        /// </summary>
        private void SearchPNavEventClicked(object s)
        {
            if (this.ValidateData())
            {
                this.GetPartInfoFromServer();
            }
        }

        /// <summary>
        /// Unlike Validate, this ignores isEnable. A lookup always needs a non-empty part number
        /// and a failure date, because both are sent to the server.
        /// </summary>
        private bool ValidateData()
        {
            if (this.partsInfoItem.partsNumberItem.data == null || this.partsInfoItem.partsNumberItem.data.ToString().Length == 0)
            {
                MessageBox.Show(Title: null, AppResources.Sw2_Parts_No_Null_Msg, Type: MessageBox.ButtonType.OK, align: MessageBox.MessageTypes.QuestionDialog);
                return false;
            }
            if (this.failureOccurDate.data == null)
            {
                // The message depends on the date's title. A title equal to Sw2_Failure_Date gets
                // the occurrence-date wording; any other title gets the inspection-date wording.
                string caption = (this.failureOccurDate.title == AppResources.Sw2_Failure_Date) ? AppResources.Sw2_Failure_Occur_Date_Null_Msg : AppResources.Sw2_Failure_Inspection_Date_Null_Msg;
                MessageBox.Show(Title: null, caption, Type: MessageBox.ButtonType.OK, align: MessageBox.MessageTypes.QuestionDialog);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Holds the latest lookup. Any running lookup gets Cancel() before a new service replaces
        /// it, so results are read from the current instance.
        /// </summary>
        PartsNameGetterService svc;
        private void GetPartInfoFromServer()
        {
            if (this.svc != null)
            {
                this.svc.Cancel();
            }
            this.svc = new PartsNameGetterService();
            // On ErrorCode.OK, a non-empty returned string becomes the part name, and a price is
            // copied only when the service's price has a value. Other error codes leave every
            // field unchanged.
            this.svc.GetResult(callback: (senderSrv, errorCode, returnObject) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    if (!string.IsNullOrEmpty(returnObject.ToString()))
                    {
                        this.partsInfoItem.partsNameItem.data = returnObject.ToString();
                    }

                    if (this.svc.price.HasValue)
                    {
                        this.partsInfoItem.listPriceItem.data = this.svc.price;
                    }
                }
            }, parameters: this.svc.BuildParameters(GlobalData.Sw2UserId, GlobalData.Sw2Token, this.partsInfoItem.machineId, this.partsInfoItem.partsNumberItem.data.ToString(), (DateTime?)this.failureOccurDate.data, (int)GlobalData.DeviceLanguage));

        }
        #endregion

        /// <summary>
        /// Signature for callBack: the edited record, then the failure date model and the failure
        /// time model, passed as object.
        /// </summary>
        public delegate void SelectedItemEvent(object _partsInfoItem, object _failureOccurDate, object _failureOccurTime);
    }
}
