/*
 * Presents one parts-information entry of a report as a view bound to itself, with a button whose
 * label shows whether a part number is set. The constructor stores the part model, the failure
 * date and time inputs, the report index, the edit mode and the item source, then sets the label
 * and builds the XAML. On a button click the failure occurrence date is checked first. If that
 * date is enabled but empty, a message is shown, the optional validation callback runs and nothing
 * opens. Otherwise a parts dialog receives clones of the current data, and its result is copied
 * field by field into the bound model.
 */
using System;
using FFImageLoading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoBex.Models;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InputPartsInfoSubLayout : UCBase
    {
        // 部品情報【VM】
        private PartsInfomationModel _inputData;

        // 報告書番号
        private int reportIndex;

        // タブモード
        private Sw2ReportInputPage.EditMode mode;

        // ボタン名
        private string _buttonName;

        public PartsInfomationModel inputData
        {
            set
            {
                _inputData = value;
                // The setter raises a notification only when the model reference itself is
                // replaced, so XAML bindings on inputData pick up the new object.
                OnPropertyChanged("inputData");
            }
            get
            {
                return _inputData;
            }
        }

        /// <summary>
        /// Checked for an empty, enabled value before the dialog opens; only a Clone() of it is
        /// passed on.
        /// </summary>
        public Sw2ReportInputModel failureOccurDate { get; set; }

        public Sw2ReportInputModel failureOccurTime { get; set; }

        public string buttonName
        {
            set
            {
                _buttonName = value;
                OnPropertyChanged("buttonName");
            }
            get
            {
                return _buttonName;
            }
        }

        // Validationのイベントコールバックデリゲート
        private Action invalidEventCallback;

        /// <summary>
        /// Passed to the parts dialog as it is and may be null.
        /// </summary>
        private object itemSource;
        public InputPartsInfoSubLayout(
            PartsInfomationModel _inputData,
            Sw2ReportInputModel _failureOccurDate,
            Sw2ReportInputModel _failureOccurTime,
            int _reportIndex,
            Sw2ReportInputPage.EditMode _mode = Sw2ReportInputPage.EditMode.Create,
            Action _invalidEventCallback = null,
            object _itemSource = null
            )
        {
            this.inputData = _inputData;
            this.failureOccurDate = _failureOccurDate;
            this.failureOccurTime = _failureOccurTime;
            this.reportIndex = _reportIndex;
            this.mode = _mode;
            // Binding to itself lets the XAML reach inputData and buttonName directly.
            this.BindingContext = this;
            this.itemSource = _itemSource;

            // inputData is read here, so the model must be non-null. A part number of null or ""
            // gives Sw2_Select, and any other value gives Sw2_Details.
            buttonName = string.IsNullOrEmpty(inputData.partsNumber) ? CyvoBex.Resources.AppResources.Sw2_Select : CyvoBex.Resources.AppResources.Sw2_Details;

            this.invalidEventCallback = _invalidEventCallback;

            InitializeComponent();
        }

        /// <summary>
        /// データ入力ダイアログを開く
        /// </summary>
        private void OpenDialogClicked(object sender, EventArgs e)
        {
            // When no model is set, the click does nothing.
            if (inputData != null)
            {
                //チェック前に障害発生日をチェック
                if (failureOccurDate.data == null && failureOccurDate.isEnable == true)
                {
                    // 入力チェック前にエラーメッセージ表示
                    MessageBox.Show(
                        "", CyvoBex.Resources.AppResources.Anketo_validate_question + System.Environment.NewLine + "[ " + failureOccurDate.title + " ]",
                        MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog
                    );

                    // Validationイベント発火
                    if (this.invalidEventCallback != null)
                    {
                        // Lets the caller react to the failed date check; it is skipped when no
                        // callback was given.
                        this.invalidEventCallback();
                    }
                    // The dialog cannot open until the date is entered or the date field is
                    // disabled.
                    return;
                }

                // パーツ情報ダイアログを開く
                PartsInformationDialog.Show((_partsInfoItem, _failureOccurDate, _failureOccurTime) =>
                {
                    // Runs with the dialog's result; the flag marks this entry as edited.
                    inputData.hasChanged = true;
                    // The result is cast with as, so an item of any other type becomes null here.
                    PartsInfomationModel _partsInfomationModel = _partsInfoItem as PartsInfomationModel;
                    // Values are copied into the existing model rather than replacing it, so the
                    // view keeps the same bound instance.
                    inputData.partsNumber = _partsInfomationModel.partsNumber;
                    inputData.partsNumberItem = _partsInfomationModel.partsNumberItem;
                    inputData.acceptNoItem    = _partsInfomationModel.acceptNoItem;
                    inputData.pnavOrderNoItem = _partsInfomationModel.pnavOrderNoItem;
                    inputData.listPriceItem   = _partsInfomationModel.listPriceItem;
                    inputData.shipmentDateItem = _partsInfomationModel.shipmentDateItem;
                    inputData.majorPartsFlgItem = _partsInfomationModel.majorPartsFlgItem;
                    inputData.entryQtyItem      = _partsInfomationModel.entryQtyItem;
                    inputData.failureProductSerialNoItem = _partsInfomationModel.failureProductSerialNoItem;
                    inputData.partsNameItem     = _partsInfomationModel.partsNameItem;
                    inputData.partsName         = _partsInfomationModel.partsName;
                    inputData.orderDateItem     = _partsInfomationModel.orderDateItem;
                    inputData.brandNewSerialNoItem = _partsInfomationModel.brandNewSerialNoItem;
                    inputData.arrivalDateItem   = _partsInfomationModel.arrivalDateItem;
                    inputData.inspectionItem    = _partsInfomationModel.inspectionItem;

                    // Uses the same rule as the constructor, so choosing a part changes the label
                    // from Sw2_Select to Sw2_Details.
                    buttonName = string.IsNullOrEmpty(inputData.partsNumber) ? CyvoBex.Resources.AppResources.Sw2_Select : CyvoBex.Resources.AppResources.Sw2_Details;

                }, CyvoBex.Resources.AppResources.Sw2_Part_Register, inputData.Clone(), failureOccurDate != null ? failureOccurDate.Clone() : null, failureOccurTime != null ? failureOccurTime.Clone() : null, reportIndex, mode, itemSource);
            }
        }
    }
}
