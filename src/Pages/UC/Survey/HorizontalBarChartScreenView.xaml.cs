/*
 * Shows survey statistics as a horizontal bar chart with a list, for one of three statistic kinds
 * chosen by InfoType. A caller sets SurveyId, Year and InfoType, then calls LoadDataFromServer,
 * which starts the matching service request. Its callback copies the survey name and figures, then
 * either builds the chart definition and reveals the list, or reports that there is no data.
 * BuildChartDefine turns the returned items into axes, bar values and list rows, and ShowReport
 * sizes the chart's viewport to the current width. Orientation changes redraw a built chart
 * without animation, and a free-input button opens a detail page for the tapped choice.
 */
using CyvoBex.Models;
using CyvoBex.Resources;
using CyvoBex.Services;
using CyvoBex.Services.SurveyStatistics;
using static CyvoBex.Pages.UC.Survey.HorizontalChart;
using Zenvilix.Libs.Controllers;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace CyvoBex.Pages.UC.Survey
{
    public partial class HorizontalBarChartScreenView : UCBase
    {
        /// <summary>
        /// Bar thickness passed to the chart as the stroke width; chartHeight in BuildChartDefine
        /// uses its own literal 25, so changing this value does not change the row spacing.
        /// </summary>
        private int BarWidth = 25;
        public int surveyId;
        private string _graphName;
        private string _surveyName;
        private int _achievementFigures;
        private SurveyDetail _SurveyDetail;
        public List<SurveyStatisticModel> _DataList;
        private bool _noDataDisplay;
        private HorizontalChartDefine _chartDefine;
        private int _chartHeight = 0;
        private bool _animationEnabled = false;
        /// <summary>
        /// Each of these holds the latest request of its kind, so that a new load of the same kind
        /// can cancel the earlier one before starting again.
        /// </summary>
        private MaintenanceReasonService maintenanceService;
        private ImportanceInPurchasingService purchasingService;
        private ExpectedService expectedService;
        /// <summary>
        /// SurveyId, Year and InfoType are the inputs that LoadDataFromServer reads, so they must
        /// be set before it is called; Year is also passed on by the free-input button.
        /// </summary>
        public int SurveyId;
        public string Year;
        public Chart.WindowInfoTypes InfoType;

        public string graphName
        {
            get
            {
                return _graphName;
            }
            set
            {
                _graphName = value;
                OnPropertyChanged("graphName");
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

        public SurveyDetail SurveyDetail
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

        public List<SurveyStatisticModel> DataList
        {
            get
            {
                return _DataList;
            }

            set
            {
                // The chartHeight notification is raised here too, so bindings on the height are
                // refreshed whenever the row list is replaced.
                _DataList = value;
                OnPropertyChanged("DataList");
                OnPropertyChanged("chartHeight");
            }
        }

        public bool NoDataDisplay
        {
            get
            {
                return _noDataDisplay;
            }
            // Unlike the other properties this raises no change notification; it drives the
            // no-data label directly and, when true, also hides the list.
            set
            {
                _noDataDisplay = value;
                lblNoData.IsVisible = value;
                if (value)
                {
                    HideAll();
                }
            }
        }

        public HorizontalChartDefine chartDefine
        {
            get
            {
                return _chartDefine;
            }

            set
            {
                _chartDefine = value;
                OnPropertyChanged("chartDefine");
            }
        }

        public int chartHeight
        {
            get
            {
                return _chartHeight;
            }

            set
            {
                _chartHeight = value;
                OnPropertyChanged("chartHeight");
            }
        }

        public bool animationEnabled
        {
            get
            {
                return _animationEnabled;
            }

            set
            {
                _animationEnabled = value;
                OnPropertyChanged("animationEnabled");
            }
        }

        public HorizontalBarChartScreenView()
        {
            // The binding context is set before the XAML loads so that its bindings resolve
            // against this control's own properties.
            BindingContext = this;
            InitializeComponent();
            // This must run after InitializeComponent because the setter touches lblNoData;
            // together with HideAll it starts with neither the label nor the list visible.
            NoDataDisplay = false;
            HideAll();
        }

        void btnFreeInputListClicked(object sender, EventArgs e)
        {
            // The button's Tag carries the choice id; when it does not parse as an int, choiceId
            // on the survey detail keeps whatever value it already had.
            RButton btn = (sender as RButton);
            SurveyDetail param = SurveyDetail;

            int choiceId;
            if (int.TryParse(btn.Tag.ToString(), out choiceId))
            {
                param.choiceId = choiceId;
            }

            param.year = Year;
            // Navigates to the free-input page, handing over the survey detail with the chosen
            // choice id and the current year.
            MainPage.Shared.Show("SurveyStatisticsFreeInputPage", MainPage.AnimationType.FaceInFaceOut, true, param);
        }

        /// <summary>
        /// Only one of the three branches runs, chosen by InfoType; any other value starts no
        /// request and changes nothing on screen.
        /// </summary>
        public void LoadDataFromServer()
        {
            if (InfoType == Chart.WindowInfoTypes.ExpectedService)
            {
                // Cancelling the earlier request of the same kind before replacing the field means
                // a repeated load starts a fresh request instead of running two side by side.
                if (expectedService != null)
                {
                    expectedService.Cancel();
                }
                expectedService = new CyvoBex.Services.SurveyStatistics.ExpectedService();
                var parameters = expectedService.BuildParameters(CyvoBex.GlobalData.Sw2UserId, SurveyId, Year);

                expectedService.getData((ServiceBase sender, ErrorCode errorCode, object data) =>
                {
                    if (errorCode == ErrorCode.OK)
                    {
                        this.surveyName = expectedService.surveyName;
                        this.achievementFigures = expectedService.achievementFigures;

                        // The service's own no-data flag decides the outcome: if there is data,
                        // the chart is built and shown only when BuildChartDefine found at least
                        // one item; otherwise the no-data label appears and a message box is
                        // shown.
                        this.NoDataDisplay = expectedService.NoDataDisplay;
                        if (!this.NoDataDisplay)
                        {
                            if (this.BuildChartDefine(expectedService))
                                ShowReport();
                        }
                        else
                        {
                            MessageBox.Show("", AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                        }
                    }
                    else
                    {
                        // On any error code the list is hidden, while the survey name, figures and
                        // any earlier chart definition stay as they were.
                        HideAll();
                    }
                }, parameters);

            }
            else if (InfoType == Chart.WindowInfoTypes.MaintenanceReason)
            {
                // Same flow as the ExpectedService branch, using the maintenance-reason service,
                // whose items can also mark bars as touchable.
                if (maintenanceService != null)
                {
                    maintenanceService.Cancel();
                }

                maintenanceService = new CyvoBex.Services.SurveyStatistics.MaintenanceReasonService();
                var parameters = maintenanceService.BuildParameters(CyvoBex.GlobalData.Sw2UserId, SurveyId, Year);

                maintenanceService.getData((ServiceBase sender, ErrorCode errorCode, object data) =>
                {
                    if (errorCode == ErrorCode.OK)
                    {
                        this.surveyName = maintenanceService.surveyName;
                        this.achievementFigures = maintenanceService.achievementFigures;
                        this.NoDataDisplay = maintenanceService.NoDataDisplay;

                        if (!this.NoDataDisplay)
                        {
                            if (this.BuildChartDefine(maintenanceService))
                                ShowReport();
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
                }, parameters);

            }
            else if (InfoType == Chart.WindowInfoTypes.ImportanceInPurchasing)
            {
                // Same flow again for the importance-in-purchasing service.
                if (purchasingService != null)
                {
                    purchasingService.Cancel();
                }

                purchasingService = new CyvoBex.Services.SurveyStatistics.ImportanceInPurchasingService();
                var parameters = purchasingService.BuildParameters(CyvoBex.GlobalData.Sw2UserId, SurveyId, Year);

                purchasingService.getData((ServiceBase sender, ErrorCode errorCode, object data) =>
                {
                    if (errorCode == ErrorCode.OK)
                    {
                        this.surveyName = purchasingService.surveyName;
                        this.achievementFigures = purchasingService.achievementFigures;
                        this.NoDataDisplay = purchasingService.NoDataDisplay;

                        if (!this.NoDataDisplay)
                        {
                            if (this.BuildChartDefine(purchasingService))
                                ShowReport();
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
                }, parameters);
            }
        }

        public override void OnOrientationChanged(RContentPage.DeviceOrientation orientation)
        {
            base.OnOrientationChanged(orientation);

            // Nothing is redrawn until a chart definition has been built by a successful load.
            if (chartDefine == null)
            {
                return;
            }

            if (NoDataDisplay)
            {
                HideAll();
            }
            else
            {
                // Redrawing without animation only recomputes the viewport from the new width
                // after rotation.
                ShowReport(false);
            }
        }

        void HideAll()
        {
            lvdata.IsVisible = false;
        }

        void ShowReport(bool runAnimation = true)
        {
            // animationEnabled is set before the viewport is replaced, so the chart drawn for the
            // new viewport knows whether to animate.
            if (!lvdata.IsVisible)
                lvdata.IsVisible = true;
            animationEnabled = runAnimation;
            // The viewport width comes from the control's current Bounds, which is why an
            // orientation change calls this again.
            chartDefine.ViewPort = new Rectangle(0, 0, Bounds.Width, chartHeight);
        }

        bool BuildChartDefine(object service)
        {
            List<SurveyStatisticModel> serviceList = null;
            if (InfoType == Chart.WindowInfoTypes.ImportanceInPurchasing)
            {
                serviceList = (service as ImportanceInPurchasingService).surveyServices;
            }
            else if (InfoType == Chart.WindowInfoTypes.MaintenanceReason)
            {
                serviceList = (service as MaintenanceReasonService).surveyServices;
            }
            else if (InfoType == Chart.WindowInfoTypes.ExpectedService)
            {
                serviceList = (service as ExpectedService).surveyServices;
            }

            // An empty or missing list returns false, so the caller does not call ShowReport and
            // the previous chart definition and rows stay in place.
            if (serviceList == null || serviceList.Count == 0)
                return false;

            // グラフのX軸の最大値設定
            float maxAnswerCount = 0;
            int maxLength = 0;
            List<string> xValues = new List<string>();
            List<double> yValues = new List<double>();
            List<bool> ShowTouchAbles = new List<bool>();
            for (int i = 0; i < serviceList.Count; i++)
            {
                xValues.Add(serviceList[i].itemNo);
                // A null answer count is plotted as a zero-length bar and never raises the
                // maximum.
                yValues.Add(serviceList[i].itemAnswerCount ?? 0);
                if (serviceList[i].itemAnswerCount != null && serviceList[i].itemAnswerCount > maxAnswerCount)
                {
                    maxAnswerCount = serviceList[i].itemAnswerCount ?? 0;

                }

                // Touchable flags are filled only for maintenance reasons, true when the item has
                // at least one competitor; for the other kinds the list stays empty.
                if (InfoType == Chart.WindowInfoTypes.MaintenanceReason)
                {
                    ShowTouchAbles.Add(serviceList[i].surveyCompetitors != null && serviceList[i].surveyCompetitors.Count > 0);
                }
            }

            // The axis maximum is the next multiple of ten above the largest count: 23 gives 24
            // and then 30, 19 gives exactly 20, 20 gives 30, and all-zero counts give 10.
            maxLength = (int)Math.Floor(maxAnswerCount) + 1;

            if (maxLength % 10 == 0)
                maxAnswerCount = maxLength;
            else
                maxAnswerCount = ((maxLength / 10) + 1) * 10;

            List<HorizontalChart.Axis> axises = new List<HorizontalChart.Axis>();
            HorizontalChart.Axis axis = new HorizontalChart.Axis();
            axis.Display = Chart.DisplayPos.Bottom;
            axis.MaxValue = maxAnswerCount;
            axis.Name = AppResources.Survey_Statistics_PeopleNumber;
            axis.Unit = "";
            axis.Labels = new List<string>();
            axises.Add(axis);

            // Eleven evenly spaced labels from 0 to the maximum; with a maximum of 30 they read 0,
            // 3, 6 up to 30.
            for (int i = 0; i <= 10; i++)
            {
                axis.Labels.Add(((i * maxAnswerCount) / 10).ToString());
            }

            axis = new HorizontalChart.Axis();
            axis.Display = Chart.DisplayPos.Left;
            // The left axis lists the item numbers as category labels instead of a numeric scale.
            axis.MaxValue = -1;
            axis.Name = AppResources.Survey_Statistics_Answer;
            axis.Unit = "";
            axis.Labels = xValues;
            axises.Add(axis);

            List<HorizontalChart.HorizontalChartData> horizontalChartDatas = new List<HorizontalChartData>();
            HorizontalChartData data = new HorizontalChartData();
            // The bottom people-count axis is the chart's X axis and the item axis its Y axis, so
            // bars run horizontally.
            data.XAxis = axises[0];
            data.YAxis = axises[1];
            data.Type = Chart.ChartType.Bar;
            data.StrockColor = new SKColor(75, 100, 214);
            data.StrockWidth = BarWidth;
            data.Values = yValues;
            data.EnableWindowInfo = true;
            data.ShowTouchAbles = ShowTouchAbles;

            horizontalChartDatas.Add(data);

            // Each item gets 50 units of height plus 50 units overall; four items give 4 * 25 * 2
            // + 50 = 250.
            chartHeight = serviceList.Count * 25 * 2 + 50;

            // The rows are a copy of the items with a header entry, its ShowChart set, inserted at
            // index 0, so the list has one more row than there are items.
            DataList = new List<SurveyStatisticModel>(serviceList);
            
            DataList.Insert(0, new SurveyStatisticModel { ShowChart = true });

            lvdata.DataItemsSource = new ObservableCollection<object>(DataList);

            // SurveyStatistics gets the original items without the header entry, and the inner
            // margins leave room for the axis labels.
            chartDefine = new HorizontalChartDefine()
            {
                Axises = axises,
                HorizontalChartData = horizontalChartDatas,
                WindownInfoType = InfoType,
                SurveyStatistics = serviceList,
                InnerChart = new Thickness(40, 20, 20, 40),
                ViewPort = new Rectangle(0, 0, Bounds.Width, chartHeight)
            };

            return true;
        }

    }
}
