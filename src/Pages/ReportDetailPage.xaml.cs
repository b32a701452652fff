/*
 * Shows a machine's operation report for a chosen month, week or single day, and lets the user
 * step between periods or pick one from a calendar. The CurrentReport setter drives the mode: it
 * restyles the three mode buttons and raises change notices for the bound title, date and image
 * properties. Navigation handlers move the matching CurrentDate_* value and call
 * LoadDataFromServer. For month and week, LoadDataFromServer works out the date range, skips the
 * request when the held chart data already starts on that date, and otherwise asks
 * GraphReportService for chart data; day views go through DailyReportService instead. Callbacks
 * store the returned Machine, then either show the report or clear the page through HideAll, and
 * every request sends Machine.SerialNumber, so Machine must be set first, which OnLoadData does
 * from the page's input parameter.
 */
using FFImageLoading.Forms;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Pages.UC.Report;
using static CyvoBex.Pages.UC.Report.Chart;
using CyvoBex.Resources;
using CyvoBex.Services;
using Zenvilix.Libs.Controllers;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace CyvoBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportDetailPage : PageBase
    {
        #region Properies
        /// <summary>
        /// Width of the DEF consumption column: a quarter-star share when no machine is loaded yet
        /// or its MachineModelCategory is 2, otherwise an absolute width of 0 that collapses the
        /// column.
        /// </summary>
        public GridLength DEFConsumpitonColWidth
        {
            get
            {
                if (Machine == null)
                {
                    return new GridLength(0.25, GridUnitType.Star);
                }
                else if (Machine != null && Machine.MachineModelCategory == 2)
                {
                    return new GridLength(0.25, GridUnitType.Star);
                }
                return new GridLength(0);
            }
        }

        /// <summary>
        /// True only for a loaded machine whose MachineModelCategory is 2; a null Machine gives
        /// false here, while DEFConsumpitonColWidth still keeps its column for a null Machine.
        /// </summary>
        public bool ShowDEF
        {
            get
            {
                if(Machine != null && Machine.MachineModelCategory == 2)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Localized labels read once when the page is built; the title properties below pick among
        /// them by report mode.
        /// </summary>
        private string WEEK = AppResources.Report_Week;
        private string DAY = AppResources.Report_Day;
        private string FROMTO = AppResources.Report_FromTo;
        private string DATE = AppResources.Report_Date;
        private ReportType _currentReport = ReportType.Week;
        /// <summary>
        /// Month mode titles the date column FROMTO, week mode DATE, and day mode gets an empty
        /// string.
        /// </summary>
        public string DateTitle
        {
            get
            {
                if (_currentReport == ReportType.Month) {
                    return FROMTO;
                }
                else if (_currentReport == ReportType.Week)
                {
                    return DATE;
                }

                return "";
            }
        }

        /// <summary>
        /// Month mode lists its rows by WEEK, week mode by DAY; day mode gets an empty string.
        /// </summary>
        public string ActionTitle
        {
            get
            {
                if (_currentReport == ReportType.Month)
                {
                    return WEEK;
                }
                else if (_currentReport == ReportType.Week)
                {
                    return DAY;
                }

                return "";
            }
        }

        /// <summary>
        /// Week mode spans seven days from CurrentDate_Week, so a Monday start on the 3rd shows the
        /// 3rd through the 9th. Any mode other than Date and Week falls through to the month
        /// format.
        /// </summary>
        public string ReportDateDisplay
        {
            get
            {
                if (CurrentReport == ReportType.Date)
                {
                    return Utility.FormatDateTime(CurrentDate_Day, AppResources.Report_DateFormat);
                }
                else if (CurrentReport == ReportType.Week)
                {
                    return Utility.FormatDateTime(CurrentDate_Week, AppResources.Report_DateFormat)
                        + " - " 
                        + Utility.FormatDateTime(CurrentDate_Week.AddDays(6), AppResources.Report_DateFormat);
                }
                return Utility.FormatDateTime(CurrentDate_Month, AppResources.Report_MonthFormat);
            }
        }
        /// <summary>
        /// Scrolls RScrollRoot back to its top with no animation; being async void, callers go on
        /// without waiting for the scroll to finish.
        /// </summary>
        public async void ScrollToFeedback()
        {
            await RScrollRoot.ScrollToAsync(0, 0, false);
        }
        /// <summary>
        /// Setting the mode turns its button red and disables it so the active mode can't be chosen
        /// again, while the other two turn grey and stay enabled. The setter touches XAML controls,
        /// so it can only run after InitializeComponent.
        /// </summary>
        ReportType CurrentReport
        {
            get
            {
                return _currentReport;
            }
            set
            {
                _currentReport = value;
                
                switch (_currentReport)
                {
                    case ReportType.Month:

                        btnMonth.BackgroundColor = Color.Red;
                        btnWeek.BackgroundColor = Color.FromHex("#5A5A5A");
                        btnDate.BackgroundColor = Color.FromHex("#5A5A5A");

                        btnMonth.IsEnabled = false;
                        btnWeek.IsEnabled = true;
                        btnDate.IsEnabled = true;
                        break;
                    case ReportType.Week:

                        btnMonth.BackgroundColor = Color.FromHex("#5A5A5A");
                        btnWeek.BackgroundColor = Color.Red;
                        btnDate.BackgroundColor = Color.FromHex("#5A5A5A");

                        btnMonth.IsEnabled = true;
                        btnWeek.IsEnabled = false;
                        btnDate.IsEnabled = true;

                        break;
                    case ReportType.Date:

                        btnMonth.BackgroundColor = Color.FromHex("#5A5A5A");
                        btnWeek.BackgroundColor = Color.FromHex("#5A5A5A");
                        btnDate.BackgroundColor = Color.Red;

                        btnMonth.IsEnabled = true;
                        btnWeek.IsEnabled = true;
                        btnDate.IsEnabled = false;

                        // Entering day mode also scrolls the page back to its top.
                        ScrollToFeedback();
                        break;

                }

                // The computed title, date and image properties have no setters, so their bindings
                // refresh only through these notices.
                OnPropertyChanged("CurrentReport");
                OnPropertyChanged("ReportDateDisplay");
                OnPropertyChanged("DateTitle");
                OnPropertyChanged("ActionTitle");
                OnPropertyChanged("ButtonPrevDateImageResource");
                OnPropertyChanged("ButtonNextDateImageResource");
            }
        }

        /// <summary>
        /// Image for the previous button, matched to the mode; an unlisted value falls back to the
        /// week image. ButtonNextDateImageResource mirrors this for the next button.
        /// </summary>
        public string ButtonPrevDateImageResource
        {
            get
            {
                switch (CurrentReport)
                {
                    case ReportType.Month: return AppResources.img_prev_month;
                    case ReportType.Week: return AppResources.img_prev_week;
                    case ReportType.Date: return AppResources.img_prev_day;
                }
                return AppResources.img_prev_week;
            }
        }

        public string ButtonNextDateImageResource
        {
            get
            {
                switch (CurrentReport)
                {
                    case ReportType.Month: return AppResources.img_next_month;
                    case ReportType.Week: return AppResources.img_next_week;
                    case ReportType.Date: return AppResources.img_next_day;
                }
                return AppResources.img_next_week;
            }
        }
        #endregion 

        #region Data
        /// <summary>
        /// Only the newest request of each service is kept here; LoadDataFromServer cancels the
        /// previous one before creating the next.
        /// </summary>
        private GraphReportService svr;
        private DailyReportService svrDaily;
        public List<Operation> _DataList;
        public List<Operation> DataList
        {
            get
            {
                return _DataList;
            }
            set
            {
                _DataList = value;
                OnPropertyChanged("DataList");
            }
        }
        CalendarView view;
        CalendarMonthView monthView;
        public DateTime _CurrentDate_Month;
        /// <summary>
        /// The setters of all three CurrentDate_* properties raise only ReportDateDisplay, the
        /// bound text derived from them, and not their own names.
        /// </summary>
        public DateTime CurrentDate_Month
        {
            get
            {
                return _CurrentDate_Month;
            }
            set
            {
                _CurrentDate_Month = value;
                OnPropertyChanged("ReportDateDisplay");
            }
        }

        public DateTime _CurrentDate_Week;
        /// <summary>
        /// The week's Monday; LoadDataFromServer re-aligns it to Monday before every week request.
        /// </summary>
        public DateTime CurrentDate_Week
        {
            get
            {
                return _CurrentDate_Week;
            }
            set
            {
                _CurrentDate_Week = value;
                OnPropertyChanged("ReportDateDisplay");
            }
        }


        public DateTime _CurrentDate_Day;
        /// <summary>
        /// The single day for the daily report; next and previous step it by one day.
        /// </summary>
        public DateTime CurrentDate_Day
        {
            get
            {
                return _CurrentDate_Day;
            }
            set
            {
                _CurrentDate_Day = value;
                OnPropertyChanged("ReportDateDisplay");
            }
        }

        private Machine _Machine;
        /// <summary>
        /// Replaced by the MachineDetail each successful load returns. LoadDataFromServer and
        /// btnMapClicked read its members without a null check.
        /// </summary>
        public Machine Machine
        {
            get { return _Machine; }
            set
            {
                _Machine = value;
                OnPropertyChanged("Machine");
            }
        }

        /// <summary>
        /// Set on each successful graph load: ConstructionFlg equal to 1, and MachineModelCategory
        /// equal to 3.
        /// </summary>
        private bool ConstructionVisible;
        private bool IsCategory3;

        public ReportDetailPage()
        {
            // The page is its own binding source, so the XAML binds straight to the properties
            // above.
            this.BindingContext = this;
           
            // The date setters only raise change notices, so they can run before
            // InitializeComponent creates the controls.
            CurrentDate_Month = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            // The current week's Monday: Sunday (DayOfWeek 0) counts as the week's seventh day, so
            // the first week shown is the one that holds today.
            CurrentDate_Week = DateTime.Now.AddDays(-(((int)DateTime.Now.DayOfWeek + 6) % 7));
            CurrentDate_Day = DateTime.Now;
            InitializeComponent();

            // NoDataDisplay and CurrentReport both touch named controls, so they follow
            // InitializeComponent. HideAll then keeps every panel hidden until the first load
            // shows one.
            NoDataDisplay = false;

            CurrentReport = ReportType.Week;
            HideAll();

            // When either screen dimension is 320 or less, the three date buttons drop to a
            // 14-point font.
            if (UIUtils.DeviceWidth() <= 320 || UIUtils.DeviceHeight() <= 320)
            {
                btnDateTime1.FontSize = 14;
                btnDateTime2.FontSize = 14;
                btnDateTime3.FontSize = 14;
            }
        }

        public override void OnLoadData()
        {
            base.OnLoadData();
            // The as cast leaves Machine null when the input parameter isn't a Machine, and the
            // load that follows reads Machine.SerialNumber.
            Machine = InputParameter as Machine;
            LoadDataFromServer();
        }
        private List<Operation> MonthTotalList;
        private List<Operation> WeekTotalList;

        /// <summary>
        /// Only the Tag of the two operation defines is read here: it is cast to DateTime and
        /// compared with the range start to decide whether a reload is needed.
        /// </summary>
        private ChartDefine MonthDefine_Operation;
        private ChartDefine WeekDefine_Operation;

        private ChartDefine MonthDefine_Fuel;
        private ChartDefine WeekDefine_Fuel;

        private ChartDefine MonthDefine_Construction;
        private ChartDefine WeekDefine_Construction;

        /// <summary>
        /// IsDailyReport selects DailyReportService for the single day CurrentDate_Day; otherwise
        /// GraphReportService gets a from/to range. In day mode the range stays at now, which the
        /// daily request doesn't use.
        /// </summary>
        private void LoadDataFromServer(bool IsDailyReport = false)
        {
            var fromDate = DateTime.Now;
            var toDate = DateTime.Now;

            DateTime? currentMasterQueryTime = null;
            switch (CurrentReport)
            {
                case ReportType.Week:

                    // Moves the week start back to its Monday, counting Sunday as day 7: a
                    // Wednesday (3) moves back 2 days, a Sunday back 6, and a Monday stays.
                    CurrentDate_Week = CurrentDate_Week.AddDays(0-((CurrentDate_Week.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)CurrentDate_Week.DayOfWeek) - 1));
                    
                    fromDate = CurrentDate_Week;
                    toDate = fromDate.AddDays(6);

                    if (WeekDefine_Operation != null)
                    {
                        currentMasterQueryTime = (DateTime)WeekDefine_Operation.Tag;
                    }
                    break;
                case ReportType.Month:
                    // The month range runs from day 1 to DaysInMonth, so a 30-day month gives day
                    // 1 through day 30 whatever day CurrentDate_Month holds.
                    fromDate = new DateTime(CurrentDate_Month.Year, CurrentDate_Month.Month, 1);
                    toDate = new DateTime(CurrentDate_Month.Year, CurrentDate_Month.Month, DateTime.DaysInMonth(CurrentDate_Month.Year, CurrentDate_Month.Month));

                    if (MonthDefine_Operation != null)
                    {
                        currentMasterQueryTime = (DateTime)MonthDefine_Operation.Tag;
                    }
                    break;
                case ReportType.Date:

                    break;
            }

            // When the held chart Tag falls on the same calendar day as fromDate, that period is
            // already loaded, so the report is redrawn from it and no request is sent. Day mode
            // never sets currentMasterQueryTime, so it always reloads.
            if(currentMasterQueryTime != null
                && currentMasterQueryTime.Value.Year == fromDate.Year
                && currentMasterQueryTime.Value.Month == fromDate.Month
                && currentMasterQueryTime.Value.Day == fromDate.Day)
            {
                // No Need Reload Data
                ShowReport(true);
                return;
            }

            if(IsDailyReport)
            {
                if (svrDaily != null)
                    svrDaily.Cancel();

                svrDaily = new DailyReportService();

                svrDaily.LoadDailyReportData((sender, errorCode, Data) =>
                {
                    if (errorCode == ErrorCode.OK)
                    {
                        // A successful daily answer replaces Machine. A true NoDataDaily flag
                        // clears every panel through the NoDataDisplay setter; only otherwise is
                        // the daily content filled and shown. An error code other than OK leaves
                        // the page unchanged.
                        Machine = svrDaily.MachineDetail;

                        NoDataDisplay = svrDaily.NoDataDaily;
                        if (!NoDataDisplay)
                        {
                            ContentDailyReport.DailyData = (Models.Operation)Data;

                            ContentDailyReport.MachineModeCategory = Machine.MachineModelCategory;
                            ShowReport(true);
                        }
                        
                    }

                }, Machine.SerialNumber, CurrentDate_Day, (int)GlobalData.DeviceLanguage);

                return;
            }

            if (svr != null)
                svr.Cancel();

            svr = new GraphReportService();

            svr.LoadReportData((sender, errorCode, Data) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    // BuildChartDefine's result picks the branch: true stores the machine details,
                    // sets the construction and category 3 flags, sizes the charts and shows them;
                    // false clears all panels and shows the no-data message. Error codes other
                    // than OK change nothing.
                    if(BuildChartDefine(svr, fromDate))
                    {
                        Machine = svr.MachineDetail;
                        ConstructionVisible = svr.MachineDetail.ConstructionFlg == 1;
                        IsCategory3 = Machine.MachineModelCategory == 3;

                        // calendar2 collapses to height 0 for category 3 machines and is 40 high
                        // for all others.
                        calendar2.Height = IsCategory3 ? 0 : 40;

                        CaculateChartSize();
                        ShowReport(true);
                    }
                    else
                    {
                        HideAll();

                        CyvoBex.Pages.UC.MessageBox.Show("", AppResources.Report_NoData, MessageBox.ButtonType.OK);
                    }
                    
                }
            }, Machine.SerialNumber, fromDate, toDate);
        }

        #endregion

        #region Orientation
        /// <summary>
        /// Resizes and redraws the charts for the new orientation, but only once data is loaded. A
        /// day view with no data is cleared again instead of redrawn.
        /// </summary>
        public override void OnOrientationChanged(DeviceOrientation orientation)
        {
            base.OnOrientationChanged(orientation);

            if (IsDataLoaded)
            {
                if (CurrentReport == ReportType.Date && NoDataDisplay)
                {
                    HideAll();
                    return;
                }

                CaculateChartSize();
                ShowReport(false);
            }
        }

        public override void OnDisposeData()
        {
            base.OnDisposeData();
        }
        #endregion Orientation

        

        /// <summary>
        /// Hides both date navigators, every chart panel and the daily report, and resets the fuel,
        /// operation and construction charts with their backgrounds. NoDataDisplay and failed graph
        /// loads rely on it to clear the page.
        /// </summary>
        private void HideAll()
        {
            grdDateNavigator2Button.IsVisible = false;
            ContentChartReport_Operation1.IsVisible = false;
            ContentChartReport_Fuel1.IsVisible = false;
            ContentChartReport_Operation2.IsVisible = false;
            ContentChartReport_Fuel2.IsVisible = false;
            grdDateNavigator3Button.IsVisible = false;
            ContentChartReport_Construction1.IsVisible = false;
            ContentChartReport_Construction2.IsVisible = false;
            ContentDailyReport.IsVisible = false;

            ChartBackground_Fuel.Reset();
            Chart_Fuel.Reset();
            ChartBackground_Operation.Reset();
            Chart_Operation.Reset();
            ChartBackground_Construction.Reset();
            Chart_Construction.Reset();
        }

        #region Event
        /// <summary>
        /// Gives the chart the visible part of its scroll list: a rectangle starting at the current
        /// horizontal scroll offset, as wide and high as the list's bounds. FuelChart_Scrolled does
        /// the same for the fuel chart.
        /// </summary>
        private void OperationChart_Scrolled(object sender, ScrolledEventArgs e)
        {
            Chart_Operation.SetViewPort(new Rectangle(listChart_Operation.ScrollX, 0, listChart_Operation.Bounds.Width, listChart_Operation.Bounds.Height));
        }
        private void FuelChart_Scrolled(object sender, ScrolledEventArgs e)
        {
            Chart_Fuel.SetViewPort(new Rectangle(listChart_Fuel.ScrollX, 0, listChart_Fuel.Bounds.Width, listChart_Fuel.Bounds.Height));
        }
        private double MonthChartWidth;
        private double MonthBarWidth;
        private double WeekChartWidth;
        private double WeekBarWidth;
        #region Clicked Event

        /// <summary>
        /// Opens the calendar picker for the current mode; interaction stays off while the picker
        /// is set up and is switched back on after ShowModal.
        /// </summary>
        private void btnDateTimeClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnDateTimeClicked");

            MainPage.Shared.SetEnableInteraction(false);

            // Each picker is created on first use only, so its selection handler is attached just
            // once. Week and day modes share this calendar, and its typeCalendar is reset on every
            // opening.
            if (view == null)
            {
                view = new CalendarView();

                view.OptionSelectedEvent += (s, SelectedDate) =>
                {
                    switch (CurrentReport)
                    {
                        case ReportType.Week:
                            // A date picked in week mode snaps to its week's Monday, counting
                            // Sunday as day 7 just as LoadDataFromServer does.
                            CurrentDate_Week = SelectedDate.AddDays(0 - ((SelectedDate.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)SelectedDate.DayOfWeek) - 1));
                            LoadDataFromServer();
                            break;
                        case ReportType.Date:
                            CurrentDate_Day = SelectedDate;
                            LoadDataFromServer(true);
                            break;
                    }
                }; 
            }

            // The month picker is built the first time the button is pressed in month mode. Its
            // chosen value can be any day, since LoadDataFromServer rebuilds the range from day 1.
            if (monthView == null && CurrentReport == ReportType.Month)
            {
                monthView = new CalendarMonthView();

                monthView.OptionSelectedEvent += (s, SelectedMonth) =>
                {
                    CurrentDate_Month = SelectedMonth;
                    LoadDataFromServer();
                };
            }

            // Preselects the calendar on the period now shown.
            switch (CurrentReport)
            {
                case ReportType.Month:
                    monthView.CurrentDate = CurrentDate_Month;
                    break;
                case ReportType.Week:
                    view.CurrentDate = CurrentDate_Week;
                    view.typeCalendar = CalendarView.CalendarType.WEEK;
                    break;
                case ReportType.Date:
                    view.CurrentDate = CurrentDate_Day;
                    view.typeCalendar = CalendarView.CalendarType.DATE;
                    break;
            }

            if (CurrentReport == ReportType.Month)
            {
                MainPage.Shared.ShowModal(monthView, Rectangle.Zero, MainPage.AnimationType.FaceInFaceOut, true);
                MainPage.Shared.SetEnableInteraction(true);
            }
            else
            {
                MainPage.Shared.ShowModal(view, Rectangle.Zero, MainPage.AnimationType.FaceInFaceOut, true);
                MainPage.Shared.SetEnableInteraction(true);
            }
        }

        /// <summary>
        /// Steps forward one period and reloads. AddMonths clamps the day, so the 31st becomes the
        /// 30th in a 30-day month; week steps of 7 keep a Monday start, and day steps use the daily
        /// request. btnPrevClicked mirrors this backwards.
        /// </summary>
        private void btnNextClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnNextClicked");

            switch (CurrentReport)
            {
                case ReportType.Month:

                    CurrentDate_Month = CurrentDate_Month.AddMonths(1);
                    LoadDataFromServer();

                    break;
                case ReportType.Week:

                    CurrentDate_Week = CurrentDate_Week.AddDays(7);
                    LoadDataFromServer();

                    break;

                case ReportType.Date:

                    CurrentDate_Day = CurrentDate_Day.AddDays(1);
                    LoadDataFromServer(true);
                    break;
            }
        }

        private void btnPrevClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnPrevClicked");

            switch (CurrentReport)
            {
                case ReportType.Month:

                    CurrentDate_Month = CurrentDate_Month.AddMonths(-1);
                    LoadDataFromServer();

                    break;
                case ReportType.Week:

                    CurrentDate_Week = CurrentDate_Week.AddDays(-7);
                    LoadDataFromServer();

                    break;

                case ReportType.Date:

                    CurrentDate_Day = CurrentDate_Day.AddDays(-1);
                    LoadDataFromServer(true);

                    break;

            }
        }
        private void btnMapClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnMapClicked");

            // A machine with both IDO and Keido at 0 gets a no-location message instead of the map
            // page.
            if (Machine.IDO == 0 && Machine.Keido == 0)
            {
                UC.MessageBox.Show("", AppResources.UC_MapView_Machine_No_Location, MessageBox.ButtonType.OK);
                return;
            }

            MainPage.Shared.Show("MapPage", MainPage.AnimationType.FaceInFaceOut, false, Machine);
        }

        private void btnDetailClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnDetailClicked");

            // The detail page opens only when a machine is loaded; otherwise the click does
            // nothing.
            if (Machine != null)
                MainPage.Shared.Show("MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, Machine);
        }

        /// <summary>
        /// True shows the daily no-data label and clears every panel through HideAll; false only
        /// hides the label and shows nothing again. The setter raises no change notice.
        /// </summary>
        bool _noDataDisplay = false;
        public bool NoDataDisplay
        {
            get
            {
                return _noDataDisplay;
            }
            set
            {
                _noDataDisplay = value;
                lblDailyNoData.IsVisible = value;
                if (value)
                {
                    HideAll();
                }
            }
        }

        #endregion Clicked Event
        #endregion Event

    }
}
