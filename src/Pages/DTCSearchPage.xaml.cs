/*
 * Runs a paged, sortable search screen for one machine's DTC records. OnLoadData takes the serial
 * number, date range and code filter from the incoming Machine through loadParameter, then
 * loadDataFromServer asks DTCDetailListService for the first page. Sort changes, the Search button
 * and load-more requests all go back through loadDataFromServer, which turns the current sort
 * field and direction into a numeric flag and works out the starting record. Results either
 * replace or extend DTCList, which feeds lvData, and the reported total sets the title count and
 * limits further paging. The remaining handlers edit the filters, open the map or detail page, or
 * fetch parameters and open an external browser.
 */
using Zenvilix.Libs.Controllers ;
using System ;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms ;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using CyvoBex.Services;
using CyvoBex.Models;
using CyvoBex.Commons;
using CyvoBex.Resources;
using CyvoBex.Pages.UC;

namespace CyvoBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DTCSearchPage : PageBase
    {
        /// <summary>
        /// Total record count reported by the service after the last fresh search; it feeds the
        /// title and the load-more check, and stays 0 until a search returns rows.
        /// </summary>
        private int DTCCount;
        /// <summary>
        /// The current list request; any previous request is cancelled before a new one is created.
        /// </summary>
        DTCDetailListService dtc_svc;
        InspectionPDFService pdfSrv;
        KnavParameterService knavSrv;

        /// <summary>
        /// Date bounds sent to the service; they are parsed from OccDateFrom/OccDateTo only when
        /// Search is tapped, and ClearCalendarClicked sets them back to null.
        /// </summary>
        DateTime? dtFrom ;
        DateTime? dtTo ;
        /// <summary>
        /// Starts at 3, which is the OccurredDate descending flag and matches the initial sort set
        /// in the constructor.
        /// </summary>
        int sortFlg = 3 ;
        /// <summary>
        /// One-based index of the first record to request; a load more uses the loaded count plus
        /// one.
        /// </summary>
        int startRecord = 1 ;
        double serialNumber ;
        bool busy;

        DataSorting _DataSorting;
        public DataSorting DataSorting { get { return _DataSorting; } set { _DataSorting = value; OnPropertyChanged("DataSorting"); } }

        Machine _Machine;
        /// <summary>
        /// The display properties read Machine, so replacing it raises change notifications for
        /// them too.
        /// </summary>
        public Machine Machine { get { return _Machine; } set { _Machine = value; OnPropertyChanged("Machine"); OnPropertyChanged("HourMeterDisplay"); OnPropertyChanged("latestUtcDisplay"); } }

        ObservableCollection<object> _DTCList;
        /// <summary>
        /// The getter creates an empty collection on first use; the setter also rebinds lvData, so
        /// assigning a new collection refreshes the list, while adding to the same one needs
        /// ReloadData.
        /// </summary>
        public ObservableCollection<object> DTCList { get { if (_DTCList == null) { _DTCList = new ObservableCollection<object>(); } return _DTCList; } set { _DTCList = value; lvData.DataItemsSource = _DTCList; OnPropertyChanged("DTCList"); } }


        string _OccDateFrom;
        public string OccDateFrom { get { return _OccDateFrom; } set { _OccDateFrom = value; OnPropertyChanged("OccDateFrom"); } }

        string _OccDateTo;
        public string OccDateTo { get { return _OccDateTo; } set { _OccDateTo = value; OnPropertyChanged("OccDateTo"); } }

        string _DTCCode;
        public string DTCCode { get { return _DTCCode; } set { _DTCCode = value; OnPropertyChanged("DTCCode"); } }

        /// <summary>
        /// The same pattern formats the date text and parses it back, so the two must stay in step.
        /// </summary>
        static readonly string Dtc_Date_Format = "yyyy/MM/dd" ;

        /// <summary>
        /// The -1 placeholder set in the constructor shows as "0.0hrs."; a value of 12345.6 shows
        /// as "12,345.6hrs.".
        /// </summary>
        public string HourMeterDisplay { get { return (Machine != null && Machine.HourMeter >= 0 ? Machine.HourMeter.ToString("##,###,###0.0#########") : "0.0") + "hrs."; } }

        public string latestUtcDisplay
        {
            get
            {
                String str = AppResources.DTC_LastComm;
                // The label is always shown; the formatted date is appended only when a
                // last-communication date exists.
                String result = (Machine != null && Machine.LastestUtcCommonDate != null) ? Utility.FormatDateTime(Machine.LastestUtcCommonDate, AppResources.DTC_Date_format) : string.Empty;
                return (str + result);

            }
        }

        /// <summary>
        /// A width of 0 hides the PDF column when the PDF flag is off.
        /// </summary>
        public int PdfColumnWidth { get { return GlobalData.PDFFlag ? 40 : 0; } }


        public DTCSearchPage()
        {
            BindingContext = this;

            //initial machine object
            Machine = new Machine() { HourMeter = -1 };

            //initial sorting
            DataSorting = new DataSorting("OccurredDate", new List<string>() { "AlertLvl", "OccurredDate", "RestoredDate", "DTCWarning", "HourMeter" });
            // The initial sort is OccurredDate descending, which matches the default sortFlg.
            DataSorting.SortChanged += DataSorting_SortChange;
            DataSorting.IsIncrement = false;

            if (lvData == null)
            {
                lvData = new RListViewX();
            }
            InitializeComponent();
            // Set after InitializeComponent so the template and paging handler apply to the list
            // view built from XAML.
            lvData.ItemTemplate = new DataTemplate(CreateDtcCell);
            lvData.LoadMoreEvent += LvData_LoadMoreEvent;
        }

        public override void OnLoadData()
        {
            base.OnLoadData();

            // Without an input parameter, serialNumber stays 0 and the date bounds stay null.
            if (InputParameter != null)
            {
                loadParameter();
            }
            loadDataFromServer();
            // The request is asynchronous, so this title uses whatever DTCCount already holds; the
            // callback sets the real count when the data arrives.
            topBar.ScreenTitle = String.Format("{0}({1})", AppResources.DTCSearch_ScreenTitle, DTCCount);
        }
        /// <summary>
        /// Load Parameter
        /// </summary>
        void loadParameter()
        {
            Machine _tempMachine = InputParameter as Machine;
            if (_tempMachine != null)
            {
                serialNumber = _tempMachine.SerialNumber;
                dtFrom = _tempMachine.SearchWarningDateFrom;
                dtTo = _tempMachine.SearchWarningDateTo;
                DTCCode = _tempMachine.SearchWarningCode;
                // A 30-day default window applies only when both bounds are missing; if only one
                // was given, the other stays null.
                if (!dtFrom.HasValue && !dtTo.HasValue)
                {
                    dtTo = DateTime.Now;
                    dtFrom = dtTo.Value.AddDays(-30);
                }

                if (dtFrom != null)
                {
                    OccDateFrom = Utility.FormatDateTime(dtFrom, Dtc_Date_Format);
                }
                if (dtTo != null)
                {
                    OccDateTo = Utility.FormatDateTime(dtTo, Dtc_Date_Format);
                }
            }
            else
            {
                serialNumber = ((Machine)InputParameter).SerialNumber;

                dtTo = DateTime.Now;
                dtFrom = dtTo.Value.AddDays(-30);

                OccDateFrom = Utility.FormatDateTime(dtFrom, Dtc_Date_Format);
                OccDateTo = Utility.FormatDateTime(dtTo, Dtc_Date_Format);
            }
        }
        #region Load Data

        /// <summary>
        /// Load Data Detail 
        /// </summary>
        void loadDataFromServer(bool loadMore = false)
        {
            if (dtc_svc != null)
            {
                dtc_svc.Cancel();
            }
            dtc_svc = new DTCDetailListService();

            // Each field has a pair of flags, with the even value for ascending and the odd value
            // for descending; for example, RestoredDate descending gives 5. An unmatched field
            // leaves sortFlg unchanged.
            switch (DataSorting.CurrentField)
            {
                case "AlertLvl":
                    if (DataSorting.IsIncrement) sortFlg = 0;
                    else sortFlg = 1;
                    break;

                case "OccurredDate":
                    if (DataSorting.IsIncrement) sortFlg = 2;
                    else sortFlg = 3;
                    break;

                case "RestoredDate":
                    if (DataSorting.IsIncrement) sortFlg = 4;
                    else sortFlg = 5;
                    break;

                case "DTCWarning":
                    if (DataSorting.IsIncrement) sortFlg = 6;
                    else sortFlg = 7;
                    break;

                case "HourMeter":
                    if (DataSorting.IsIncrement) sortFlg = 8;
                    else sortFlg = 9;
                    break;
            }
            if (loadMore)
            {
                // For example, with 50 rows already loaded the next request starts at record 51.
                startRecord = DTCList.Count + 1;
            }
            else
            {
                startRecord = 1;
            }
            dtc_svc.getDtcListDetail((sender, errorCode, returnObject) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    if (returnObject != null)
                    {
                        // The response replaces Machine, so the header values bound to it update
                        // with each page.
                        Machine = (Machine)returnObject;
                        if (loadMore)
                        {
                            // Load more appends to the existing collection on the main thread,
                            // then calls ReloadData because the instance was not replaced.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                if (Machine != null && Machine.DTCList != null && Machine.DTCList.Count > 0)
                                {
                                    foreach (DTCDetail d in Machine.DTCList)
                                    {
                                        DTCList.Add(d);
                                    }
                                    lvData.ReloadData();
                                }
                            });
                            // Returning here means a load more never resets the list or shows the
                            // no-data message; an empty extra page simply adds nothing.
                            return;
                        }

                        if (Machine != null && Machine.DTCList != null && Machine.DTCList.Count > 0)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // The new collection goes through the setter, which rebinds
                                // lvData, and the title shows the service's total count.
                                DTCList = new ObservableCollection<object>(Machine.DTCList);
                                DTCCount = dtc_svc.DtcCount;
                                topBar.ScreenTitle = String.Format("{0}({1})", AppResources.DTCSearch_ScreenTitle, dtc_svc.DtcCount);
                            });
                        }
                        else
                        {
                            // An empty result clears the list, drops the count from the title and
                            // shows a message dialog.
                            DTCList = new ObservableCollection<object>();
                            topBar.ScreenTitle = AppResources.DTCSearch_ScreenTitle;
                            MessageBox.Show("", AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                        }
                    }
                }
                else if (errorCode == ErrorCode.Data_Big_Error)
                {
                    // In this case the machine header still updates, but the list is emptied and
                    // no message is shown.
                    if (returnObject != null)
                    {
                        Machine = (Machine)returnObject;
                        DTCList = new ObservableCollection<object>();
                        topBar.ScreenTitle = AppResources.DTCSearch_ScreenTitle;
                    }
                }
                else
                {
                    // With Machine null, the display properties fall back to "0.0hrs." and the
                    // label with no date.
                    Machine = null;
                    DTCList = new ObservableCollection<object>();
                    topBar.ScreenTitle = AppResources.DTCSearch_ScreenTitle;
                }
            }, dtc_svc.BuildParameters(serialNumber, dtFrom, dtTo, DTCCode, sortFlg, startRecord));
        }
        #endregion

        #region Event
        /// <summary>
        /// Sorting
        /// </summary>
        void DataSorting_SortChange()
        {
            // Re-queries from record 1 using the last parsed dates, so date text edited but not
            // yet searched is not used.
            loadDataFromServer();
            OnPropertyChanged("DataSorting");
        }

        /// <summary>
        /// Select Date From
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void selectDateFrom(Object sender, System.EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Select DTC Occurred Date From");
            // The picker opens on the currently chosen date, or on today if none is set; the
            // choice only updates the text until Search parses it.
            CalendarView.Show(CalendarView.CalendarType.DATE, !String.IsNullOrEmpty(OccDateFrom)?DateTime.ParseExact(OccDateFrom, Dtc_Date_Format, CultureInfo.CurrentCulture):DateTime.Now, (instance, result) =>
            {
                OccDateFrom = Utility.FormatDateTime(result, Dtc_Date_Format);
            });
        }

        /// <summary>
        /// Select Date To
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void selectDateTo(Object sender, System.EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Select DTC Occurred Date To");
            CalendarView.Show(CalendarView.CalendarType.DATE, !String.IsNullOrEmpty(OccDateTo) ? DateTime.ParseExact(OccDateTo, Dtc_Date_Format, CultureInfo.CurrentCulture) : DateTime.Now, (instance, result) =>
            {
                OccDateTo = Utility.FormatDateTime(result, Dtc_Date_Format);
            });
        }

        /// <summary>
        /// Clear DTC
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void ClearDtcClicked(Object sender, System.EventArgs e)
        {
            DTCCode = string.Empty;
            // Focus goes back to the code input so a new code can be typed straight away.
            warnCd_input.Focus();
        }

        /// <summary>
        /// Clear Calendar
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void ClearCalendarClicked(Object sender, System.EventArgs e)
        {
            // Clears both the text and the parsed dates, so the next search sends null bounds.
            OccDateTo = null;
            OccDateFrom = null;
            dtFrom = null;
            dtTo = null;
        }

        /// <summary>
        /// Search
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void btnSearchClicked(Object sender, System.EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "DTC Search");
            // Only non-null text is parsed; a null field keeps whatever value dtFrom or dtTo
            // already holds.
            if (OccDateFrom != null)
                dtFrom = DateTime.ParseExact(OccDateFrom, Dtc_Date_Format, CultureInfo.CurrentCulture);

            if (OccDateTo != null)
                dtTo = DateTime.ParseExact(_OccDateTo, Dtc_Date_Format, CultureInfo.CurrentCulture);

            loadDataFromServer();
        }
        /// <summary>
        /// Navigating to map screen
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void btnMapClicked(Object sender, System.EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoMap");
            // A latitude and longitude that are both zero count as having no location.
            if (Machine != null && (Machine.IDO != 0 || Machine.Keido != 0))
            {
                MainPage.Shared.Show("MapPage", MainPage.AnimationType.FaceInFaceOut, false, Machine);
            }
            else
            {
                MessageBox.Show("", AppResources.UC_MapView_Machine_No_Location, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
            }
        }
        /// <summary>
        /// Navigation to detail page
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void btnDetailClicked(Object sender, System.EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoDetail");
            if (Machine != null)
            {
                // The current Machine, as last returned by the service, is passed to the detail
                // page.
                MainPage.Shared.Show("MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, Machine);
            }
        }

        void btnKnavClicked(Object sender, System.EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "K@Nav View clicked");
            // The button's Tag supplies the third request parameter, and the button is disabled
            // until the callback runs, which re-enables it on both success and failure.
            RButton btn = sender as RButton;
            if (btn == null)
                return;
            btn.IsEnabled = false;
            if (knavSrv != null)
            {
                knavSrv.Cancel();
            }

            knavSrv = new KnavParameterService();
            var parameters = knavSrv.BuildParameter(GlobalData.CyvobexUserId, serialNumber.ToString(), btn.Tag.ToString(), (int)GlobalData.DeviceLanguage);
            knavSrv.CheckKnav(async (senderSrv, errorCode, returnObject) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    var parameter = returnObject as KnavParameterModel;
                    btn.IsEnabled = true;

                    if (parameter == null)
                        return;

                    // The query string is built by joining the returned fields in a fixed order.
                    var url = GlobalData.KNavURL
                        + "?product=" + parameter.product
                        + "&spec=" + parameter.reserved_item_03
                        + "&reserved_item_01=" + parameter.reserved_item_01
                        + "&dtc=" + parameter.dtc
                        + "&licenseId=" + parameter.licenseId
                        + "&userId=" + parameter.knavUserId
                        + "&locale=" + parameter.locale;

                    await OpenBrowser(new Uri(url));
                }
                else
                {
                    btn.IsEnabled = true;
                }
            }, parameters);
        }

        async Task OpenBrowser(Uri uri)
        {
            try
            {
               // Opening the browser can throw; the error is logged and not rethrown, so the
               // service callback finishes normally.
               await Browser.OpenAsync(uri, BrowserLaunchMode.External);
            }
            catch (Exception ex)
            {
                Log.WriteError("Open Knav", ex);
            }
        }

        #endregion

        private void LvData_LoadMoreEvent()
        {
            // Paging continues only while fewer rows are loaded than the reported total; for
            // example, with 50 of 120 loaded, the next request starts at record 51.
            if (DTCList.Count < DTCCount)
            {
                loadDataFromServer(true);
            }
        }
    }
}
