/*
 * Loads survey statistics from one of two services, chosen by infoType (Hr or Bland), turns them
 * into a single-series vertical bar chart and shows it with a scrollable chart area and a row
 * list. Callers set the type with SetWindowInfoType and then call LoadDataFromServer. Its callback
 * copies the summary values, then runs BuildChartDefine, CalculateChartSize and ShowReport in that
 * order. chartDefine, BarWidth, ChartWidth and fontSize are shared between those steps, and
 * orientation changes reuse them to redraw without fetching again.
 */
using static CyvoBex.Pages.UC.Survey.Chart;
using CyvoBex.Resources;
using CyvoBex.Services;
using CyvoBex.Services.SurveyStatistics;
using Zenvilix.Libs.Controllers;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static CyvoBex.Pages.UC.Survey.VerticalChart;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Survey
{
    public partial class ServiceCoverHrChartScreenView : UCBase
    {
        #region define
        public int surveyId;

        string _surveyName;
        int _achievementFigures;
        /// <summary>
        /// Only Hr gives the service-cover text; every other infoType value falls through to the
        /// best-brand text, and chartTitle follows the same rule.
        /// </summary>
        public string graphName
        {
            get
            {
                return infoType == WindowInfoTypes.Hr ? AppResources.Survey_Statistics_Graph_ServiceCoverHrChart : AppResources.Survey_Statistics_Graph_ServiceBestBland;
            }
        }
        public string surveyName
        {
            get
            {
                return _surveyName;
            }
            set
            {
                _surveyName = value;
                OnPropertyChanged("surveyName");
            }
        }
        public int achievementFigures
        {
            get
            {
                return _achievementFigures;
            }
            set
            {
                _achievementFigures = value;
                OnPropertyChanged("achievementFigures");
            }
        }
        public string chartTitle
        {
            get
            {
                return infoType == WindowInfoTypes.Hr ? AppResources.Survey_Statistics_HourMeter : AppResources.Survey_Statistics_ServicesBlandChartTitle;
            }
        }
        public List<CyvoBex.Models.SurveyStatisticModel> _DataList;
        public List<CyvoBex.Models.SurveyStatisticModel> DataList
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
        bool _noDataDisplay;
        /// <summary>
        /// Unlike the other properties this setter raises no change notification and drives
        /// lblNoData directly; setting true also hides the charts, but setting false does not show
        /// them again.
        /// </summary>
        public bool NoDataDisplay
        {
            get
            {
                return _noDataDisplay;
            }
            set
            {
                _noDataDisplay = value;
                lblNoData.IsVisible = value;
                if (value) HideAll();
            }
        }
        /// <summary>
        /// Stays null until BuildChartDefine first succeeds; OnOrientationChanged checks it and
        /// returns early while it is null.
        /// </summary>
        VerticalChart.VerticalChartDefine chartDefine;
        double ChartWidth;
        double BarWidth;
        /// <summary>
        /// Null until CalculateChartSize runs; ShowReport copies it into the x axis as the column
        /// text size.
        /// </summary>
        double? fontSize;
        /// <summary>
        /// The id sent in the request parameters built by LoadDataFromServer, together with Year.
        /// </summary>
        public int SurveyId;
        public string Year;
        public WindowInfoTypes infoType = WindowInfoTypes.Hr;
        ServiceCoverHrChartService ServiceCoverHr;
        ServiceBestBlandService ServiceBestBland;
        CyvoBex.Models.SurveyDetail _SurveyDetail;
        public CyvoBex.Models.SurveyDetail SurveyDetail
        {
            get
            {
                return _SurveyDetail;
            }
            set
            {
                _SurveyDetail = value;
                OnPropertyChanged("SurveyDetail");
            }
        }
        #endregion //define

        #region Initialize
        public ServiceCoverHrChartScreenView()
        {
            // Set before InitializeComponent, so bindings created while the XAML loads resolve
            // against this view's own properties.
            BindingContext = this;
            InitializeComponent();
            // Setting false only hides lblNoData, so HideAll is called separately to hide the
            // chart containers and reset both chart views.
            NoDataDisplay = false;
            HideAll();
        }
        #endregion//Initialize

        #region Method
        /// <summary>
        /// Raises notifications so bound titles depending on infoType refresh; it does not reload,
        /// so LoadDataFromServer must be called afterwards for the new type's data.
        /// </summary>
        public void SetWindowInfoType(WindowInfoTypes Type)
        {
            infoType = Type;
            OnPropertyChanged("chartTitle");
            OnPropertyChanged("gridTitle1");
            OnPropertyChanged("gridTitle2");
            OnPropertyChanged("graphName");
        }
        /// <summary>
        /// Each call cancels any earlier service object of the same kind and replaces it. The
        /// callback reads its results from the field, which then holds the newest instance. If
        /// infoType is neither Hr nor Bland, nothing is requested.
        /// </summary>
        public void LoadDataFromServer()
        {
            if (infoType == WindowInfoTypes.Hr)
            {
                if (ServiceCoverHr != null)
                    ServiceCoverHr.Cancel();
                ServiceCoverHr = new ServiceCoverHrChartService();
                Dictionary<string, string> parameters = ServiceCoverHr.BuildParameters(GlobalData.Sw2UserId, SurveyId, Year);
                ServiceCoverHr.getServiceCoverHrData(new ServiceCallback(
                    (SercicesSender, errorCode, data) =>
                    {
                        if (errorCode == ErrorCode.OK)
                        {
                            surveyName = ServiceCoverHr.surveyName;
                            achievementFigures = ServiceCoverHr.achievementFigures;
                            // Assigning this shows or hides the no-data label and, when true,
                            // hides the charts before the dialog below appears.
                            NoDataDisplay = ServiceCoverHr.NoDataDisplay;
                            if (!NoDataDisplay)
                            {
                                // Returns false when the service's list is null or empty; then no
                                // sizing or drawing happens and the chart is left as it was.
                                if (BuildChartDefine(ServiceCoverHr))
                                {
                                    CalculateChartSize();
                                    ShowReport();
                                }
                            }
                            else
                            {
                                MessageBox.Show("", AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                            }
                        }
                        else
                        {
                            // On any error code the charts are hidden without a message, and the
                            // no-data label keeps its previous state.
                            HideAll();
                        }
                    }), parameters
                );
            }
            else if (infoType == WindowInfoTypes.Bland)
            {
                if (ServiceBestBland != null)
                    ServiceBestBland.Cancel();
                ServiceBestBland = new ServiceBestBlandService();
                Dictionary<string, string> parameters = ServiceBestBland.BuildParameters(GlobalData.Sw2UserId, SurveyId, Year);
                ServiceBestBland.getServiceCoverHrData(new ServiceCallback(
                    (SercicesSender, errorCode, data) =>
                    {
                        if (errorCode == ErrorCode.OK)
                        {
                            surveyName = ServiceBestBland.surveyName;
                            achievementFigures = ServiceBestBland.achievementFigures;
                            NoDataDisplay = ServiceBestBland.NoDataDisplay;
                            if (!NoDataDisplay)
                            {
                                if (BuildChartDefine(ServiceBestBland))
                                {
                                    CalculateChartSize();
                                    ShowReport();
                                }
                            }
                            else
                            {
                                MessageBox.Show("", AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                            }
                        }
                        else
                        {
                            HideAll();
                        }
                    }), parameters
                );
            }
        }
        /// <summary>
        /// A new orientation changes the available width, so sizes are recalculated and the chart
        /// is redrawn without animation from the existing chartDefine.
        /// </summary>
        public override void OnOrientationChanged(RContentPage.DeviceOrientation orientation)
        {
            base.OnOrientationChanged(orientation);
            if (chartDefine == null)
                return;
            if (NoDataDisplay)
            {
                HideAll();
                return;
            }
            CalculateChartSize();
            ShowReport(false);
        }
        void HideAll()
        {
            ContentChart.IsVisible = false;
            ContentChart2.IsVisible = false;
            ContentChart3.IsVisible = false;
            ChartBackground.Reset();
            Chart_View.Reset();
        }
        /// <summary>
        /// Keeps the chart view's viewport at listChart's current horizontal scroll offset, using
        /// the scroll view's full visible size.
        /// </summary>
        void Chart_Scrolled(object sender, ScrolledEventArgs e)
        {
            Chart_View.SetViewPort(new Rectangle(listChart.ScrollX, 0, listChart.Bounds.Width, listChart.Bounds.Height));
        }
        /// <summary>
        /// Needs chartDefine and DataList to be set and CalculateChartSize to have run.
        /// BuildChartDefine copies BarWidth before sizing, so the first series' width and font size
        /// are overwritten here with the values just calculated.
        /// </summary>
        void ShowReport(bool runAnimation = true)
        {
            ChartBackground.Reset();
            Chart_View.Reset();
            Chart_View.WidthRequest = ChartWidth;
            chartDefine.VerticalChartData[0].StrockWidth = (int)BarWidth;
            chartDefine.VerticalChartData[0].XAxis.ColTextSize = fontSize;

            OnPropertyChanged("ShowDEF");
            OnPropertyChanged("DEFConsumpitonColWidth");

            ContentChart.IsVisible = true;
            if (infoType == WindowInfoTypes.Hr)
            {
                ContentChart2.IsVisible = true;
            }
            else if (infoType == WindowInfoTypes.Bland)
            {
                ContentChart3.IsVisible = true;
            }
            double ChartScreenWidth = listChart.Bounds.Width;
            double ChartScreenHeight = listChart.Bounds.Height;
            // A width of -1 means listChart has no layout yet. The width then comes from this view
            // minus listChart's side margins, and the height from the SizeChartHeight application
            // resource.
            if (listChart.Bounds.Width == -1)
            {
                ChartScreenWidth = this.Bounds.Width - listChart.Margin.Left - listChart.Margin.Right;
                ChartScreenHeight = double.Parse(Application.Current.Resources["SizeChartHeight"].ToString());
            }
            ChartBackground.SetData(chartDefine);

            listChart.ScrollToAsync(0, 0, false);


            Chart_View.SetData(chartDefine);
            Chart_View.SetViewPort(new Rectangle(listChart.ScrollX, 0, ChartScreenWidth, ChartScreenHeight));

            if (infoType == WindowInfoTypes.Hr)
            {
                // The list height is row height times row count, so every row is given space; for
                // example 12 rows of 40 give 480.
                lvData.HeightRequest = lvData.RowHeight * DataList.Count;
            }
            else if (infoType == WindowInfoTypes.Bland)
            {
                lvData2.HeightRequest = lvData2.RowHeight * DataList.Count;
            }
            if (runAnimation)
            {

                // When animating, both views are made ready after a 400 ms delay on a separate
                // task, and only the chart view receives true; otherwise both are made ready at
                // once with false.
                Task.Factory.StartNew(
                    async () =>
                    {
                        await Task.Delay(400);
                        ChartBackground.Ready(false);
                        Chart_View.Ready(true);
                    }
                );
            }
            else
            {
                ChartBackground.Ready(false);
                Chart_View.Ready(false);
            }
            return;

        }
        /// <summary>
        /// Below 400 units of width, a bar is three fifths of a seventh of the width: 350 gives
        /// 350/7/5*3 = 30. Font size is 10 for Bland in Japanese, 8 for other Bland and 11 for Hr.
        /// Wider screens use a fixed bar of 40 and font 11. Each bar then takes one and a half bar
        /// widths, so 8 values at 30 give a chart width of 360.
        /// </summary>
        void CalculateChartSize()
        {
            if (chartDefine == null || chartDefine.VerticalChartData == null || chartDefine.VerticalChartData[0].Values == null)
                return;
            double ChartScreenWidth = this.Bounds.Width - listChart.Margin.Left - listChart.Margin.Right;
            if (ChartScreenWidth < 400)
            {
                BarWidth = ChartScreenWidth / 7 / 5 * 3;
                fontSize = infoType == WindowInfoTypes.Bland ? GlobalData.DeviceLanguage == GlobalData.DeviceLanguages.ja ? 10 : 8 : 11;
            }
            else
            {
                BarWidth = 40;
                fontSize = 11;
            }
            ChartWidth = (BarWidth * chartDefine.VerticalChartData[0].Values.Count * 3) / 2;
        }
        /// <summary>
        /// Casts srv according to infoType, so callers must pass the service object that matches
        /// the current type. It fills chartDefine and DataList and returns true only when there was
        /// at least one row.
        /// </summary>
        private bool BuildChartDefine(object srv)
        {
            List<CyvoBex.Models.SurveyStatisticModel> surveyStatistic = new List<CyvoBex.Models.SurveyStatisticModel>();
            string axixSubName = "";
            if (infoType == WindowInfoTypes.Hr)
            {
                surveyStatistic = (srv as ServiceCoverHrChartService).surveyStatistic;
                axixSubName = AppResources.Survey_Statistics_Number;
            }
            else if (infoType == WindowInfoTypes.Bland)
            {
                surveyStatistic = (srv as ServiceBestBlandService).surveyStatistic;
                axixSubName = AppResources.Survey_Statistics_PeopleNumber;
            }
            if (surveyStatistic == null || surveyStatistic.Count == 0)
                return false;
            double MaxValue = 0;
            List<string> ChartViewAxisLabels = new List<string>();
            List<double> ChartViewValues = new List<double>();

            if (infoType == WindowInfoTypes.Hr)
            {
                int cnt = surveyStatistic.Count;
                for (int i = 0; i < cnt; i++)
                {
                    ChartViewAxisLabels.Add(surveyStatistic[i].summaryName.ToString());
                    // A null summaryCount never raises MaxValue, because the lifted comparison is
                    // false, and it is charted as 0.
                    var d = (double?)surveyStatistic[i].summaryCount;
                    if (d > MaxValue) MaxValue = surveyStatistic[i].summaryCount.GetValueOrDefault();
                    ChartViewValues.Add(surveyStatistic[i].summaryCount.GetValueOrDefault());
                }
                if (cnt > 0)
                {
                    // Adds one label beyond the last value, built from the last item's summaryName
                    // plus 500, so the Hr axis always has one more label than bars.
                    CyvoBex.Models.SurveyStatisticModel lastItem = surveyStatistic[cnt - 1];
                    ChartViewAxisLabels.Add((lastItem.summaryName + 500).ToString());
                }
            }
            else if (infoType == WindowInfoTypes.Bland)
            {
                for (int i = 0; i < surveyStatistic.Count; i++)
                {
                    ChartViewAxisLabels.Add(surveyStatistic[i].item);
                    var d = (double?)surveyStatistic[i].summaryCount;
                    if (d > MaxValue) MaxValue = surveyStatistic[i].summaryCount.GetValueOrDefault();
                    ChartViewValues.Add(surveyStatistic[i].summaryCount.GetValueOrDefault());
                }

            }
            // Rounds the axis top above the largest value: 37 gives Maxi 38 and then 40; 29 gives
            // 30, kept as is; 30 gives 31 and then 40; 0 gives 10. The top is therefore always
            // strictly greater than the data maximum.
            int Maxi = (int)Math.Floor(MaxValue) + 1;
            if (Maxi % 10 == 0)
                MaxValue = Maxi;
            else
                MaxValue = (Maxi / 10 + 1) * 10;
            List<Axis> axises = new List<Axis>();
            Axis y = new Axis();
            y.Display = DisplayPos.Left;
            y.MaxValue = MaxValue;
            y.Name = axixSubName;
            y.Unit = "";
            y.Labels = new List<string>();
            axises.Add(y);
            // Adds eleven evenly spaced labels from 0 to MaxValue; with a top of 40 they are 0, 4,
            // 8 up to 40.
            for (int i = 0; i <= 10; i++)
            {
                y.Labels.Add(((double)(i * MaxValue / 10)).ToString());
            }
            Axis x = new Axis();
            x.Display = DisplayPos.Bottom;
            x.MaxValue = -1;
            x.Name = chartTitle;
            x.Unit = "";
            x.Labels = ChartViewAxisLabels;
            axises.Add(x);
            List<VerticalChartData> VCD = new List<VerticalChartData>();
            VerticalChartData cols = new VerticalChartData();
            cols.XAxis = axises[1];
            cols.YAxis = axises[0];
            cols.Type = ChartType.Bar;
            cols.StrockColor = new SKColor(75, 100, 214);
            // This copies whatever BarWidth held before sizing, which is 0 on the first load;
            // ShowReport replaces it after CalculateChartSize.
            cols.StrockWidth = (int)BarWidth;
            cols.Values = ChartViewValues;
            cols.EnableWindowInfo = true;
            VCD.Add(cols);
            // Replaces any earlier definition completely and carries infoType and the raw
            // statistics along with the axes and series.
            chartDefine = new VerticalChartDefine()
            {
                Axises = axises,
                VerticalChartData = VCD,
                WindownInfoType = infoType,
                SurveyStatistics = surveyStatistic
            };
            // Gives the list a new List holding the same items, and setting the property raises
            // DataList's change notification; ShowReport sizes the list from its Count.
            DataList = new List<CyvoBex.Models.SurveyStatisticModel>(surveyStatistic);
            return true;
        }
        /// <summary>
        /// Fills in the current SurveyDetail with the tapped button's choice id and Year, then
        /// opens the free-input statistics page with it.
        /// </summary>
        void btnFreeInputListClicked(object sender, EventArgs e)
        {
            RButton btn = (RButton)sender;
            CyvoBex.Models.SurveyDetail Param = SurveyDetail;
            int SelectedChoiceId;
            // If the button's Tag does not parse as an int, choiceId keeps whatever value it
            // already held.
            if (int.TryParse(btn.Tag.ToString(), out SelectedChoiceId))
            {
                Param.choiceId = SelectedChoiceId;
            }

            Param.year = Year;

            MainPage.Shared.Show("SurveyStatisticsFreeInputPage", MainPage.AnimationType.FaceInFaceOut, true, Param);
        }
        #endregion //Method

    }
}
