/*
 * Fetches periodic inspection statistics for one survey and year, exposes them as bindable
 * properties, and draws them as a circle chart with a list of items whose answer rate is 10 or
 * less. LoadDataFromServer starts a request whose callback copies the name, figures and no-data
 * flag from the service. When data exists, it assigns DataList, whose setter rebuilds the low-item
 * slots, and then calls ShowReport to size and fill the chart. HideAll clears the chart whenever
 * there is no data or the request fails. A button handler forwards SurveyDetail with a choice id
 * and Year to the free-input page.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvoBex.Models;
using CyvoBex.Resources;
using CyvoBex.Services;
using CyvoBex.Services.SurveyStatistics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zenvilix.Libs.Controllers;

namespace CyvoBex.Pages.UC.Survey
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeriodicInspectionScreenView : UCBase
    {
        public int surveyId = 0;
        private string _surveyName;
        private int _achievementFigures = 0;
        /// <summary>
        /// Assigning this field directly skips InitDescription and change notification, so code
        /// that needs the low-item slots refreshed must assign DataList.
        /// </summary>
        public List<SurveyStatisticModel> _DataList;
        private bool _noDataDisplay;
        /// <summary>
        /// Built on the first ShowReport call and then reused; only its data is replaced on later
        /// loads.
        /// </summary>
        private CircleChart circleChart = null;
        /// <summary>
        /// While this stays null, OnOrientationChanged stops after the base call and does not
        /// redraw.
        /// </summary>
        private VerticalChart.VerticalChartDefine chartDefine = null;
        /// <summary>
        /// SurveyId and Year must be set before LoadDataFromServer, which sends both; Year is also
        /// copied into the detail passed by the free-input button.
        /// </summary>
        public int SurveyId;
        public string Year;
        /// <summary>
        /// Holds the most recent request so a new load can cancel it before replacing it.
        /// </summary>
        private PeriodicInspectionService service;
        private SurveyDetail _SurveyDetail;

        public string graphName => AppResources.Survey_Statistics_Graph_PeriodicInspection;

        public string surveyName
        {
            set
            {
                _surveyName = value;
                OnPropertyChanged("surveyName");
            }
            get
            {
                return _surveyName;
            }
        }

        public int achievementFigures
        {
            set
            {
                _achievementFigures = value;
                OnPropertyChanged("achievementFigures");
            }
            get
            {
                return _achievementFigures;
            }
        }

        /// <summary>
        /// InitDescription runs before OnPropertyChanged, so the titles and stack visibility are
        /// already updated when bindings to DataList refresh.
        /// </summary>
        public List<SurveyStatisticModel> DataList
        {
            set
            {
                _DataList = value;
                InitDescription();
                OnPropertyChanged("DataList");
            }
            get
            {
                return _DataList;
            }
        }

        public bool NoDataDisplay
        {
            set
            {
                _noDataDisplay = value;
                // The label is set directly rather than through notification. True also hides the
                // chart and description, but false does not show them again; ShowReport does that.
                lblNoData.IsVisible = value;
                if (value)
                {
                    HideAll();
                }
            }
            get
            {
                return _noDataDisplay;
            }
        }

        public SurveyDetail SurveyDetail
        {
            set
            {
                _SurveyDetail = value;
                OnPropertyChanged("SurveyDetail");
            }
            get
            {
                return _SurveyDetail;
            }
        }

        private string _title1;
        public string title1
        {
            set
            {
                _title1 = value;
                OnPropertyChanged("title1");
            }
            get
            {
                return _title1;
            }
        }

        private string _title2;
        public string title2
        {
            set
            {
                _title2 = value;
                OnPropertyChanged("title2");
            }
            get
            {
                return _title2;
            }
        }

        private string _title3;
        public string title3
        {
            set
            {
                _title3 = value;
                OnPropertyChanged("title3");
            }
            get
            {
                return _title3;
            }
        }

        private string _title4;
        public string title4
        {
            set
            {
                _title4 = value;
                OnPropertyChanged("title4");
            }
            get
            {
                return _title4;
            }
        }

        private string _title5;
        public string title5
        {
            set
            {
                _title5 = value;
                OnPropertyChanged("title5");
            }
            get
            {
                return _title5;
            }
        }

        private string _title6;
        public string title6
        {
            set
            {
                _title6 = value;
                OnPropertyChanged("title6");
            }
            get
            {
                return _title6;
            }
        }

        public PeriodicInspectionScreenView()
        {
            // Set before InitializeComponent so the XAML bindings resolve against this view's own
            // properties.
            this.BindingContext = this;
            InitializeComponent();
            // Must follow InitializeComponent because the setter touches lblNoData.
            NoDataDisplay = false;

            HideAll();
        }

        /// <summary>
        /// Marks items with an answer rate of 10 or less. Only the first six positions in DataList
        /// have a slot, so a low item at index 6 or later is never shown, and the slot number
        /// follows the item's position, not its rank among low items. Titles and stacks set by an
        /// earlier load are cleared first.
        /// </summary>
        private void InitDescription()
        {
            grdDescrip.IsVisible = false;
            title1 = title2 = title3 = title4 = title5 = title6 = null;
            stack1.IsVisible = stack2.IsVisible = stack3.IsVisible = false;
            stack4.IsVisible = stack5.IsVisible = stack6.IsVisible = false;
            if (DataList == null || DataList.Count == 0)
            {
                return;
            }

            // For example, with eight items where index 2 is at 8% and index 7 at 5%, title3 and
            // stack3 are set and index 7 gets no slot; an item at exactly 10% still counts.
            int maxIndex = DataList.Count;

            for (int i = 0; i < maxIndex; i++)
            {
                SurveyStatisticModel model = DataList[i];
                if (model.answerPercentage <= 10)
                {
                    if (!grdDescrip.IsVisible)
                    {
                        grdDescrip.IsVisible = true;
                    }
                    // For example, itemNo 3 and item "Brakes" give "3. Brakes".
                    string title = model.itemNo + ". " + model.item;
                    if (i == 0)
                    {
                        title1 = title;
                        stack1.IsVisible = true;
                    }
                    else if (i == 1)
                    {
                        title2 = title;
                        stack2.IsVisible = true;
                    }
                    else if (i == 2)
                    {
                        title3 = title;
                        stack3.IsVisible = true;
                    }
                    else if (i == 3)
                    {
                        title4 = title;
                        stack4.IsVisible = true;
                    }
                    else if (i == 4)
                    {
                        title5 = title;
                        stack5.IsVisible = true;
                    }
                    else if (i == 5)
                    {
                        title6 = title;
                        stack6.IsVisible = true;
                    }
                }
            }
        }

        public void LoadDataFromServer()
        {
            if (service != null)
            {
                // Cancels the previous request so two loads do not both deliver results.
                service.Cancel();
            }
            service = new PeriodicInspectionService();
            // The request is keyed by the global user id plus SurveyId and Year.
            Dictionary<string, string> parameters = service.BuildParameters(GlobalData.Sw2UserId, SurveyId, Year);
            service.getData((ServiceBase sender, ErrorCode errorCode, object data) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    this.surveyName = service.surveyName;
                    this.achievementFigures = service.achievementFigures;
                    // Setting this before DataList matters: when true, the setter hides the chart,
                    // the message box is shown, and DataList keeps its earlier list.
                    this.NoDataDisplay = service.NoDataDisplay;
                    if (!this.NoDataDisplay)
                    {
                        // A new list is built from the service's items, so the view holds its own
                        // list instance.
                        this.DataList = new List<SurveyStatisticModel>(service.surveyServices);
                        // Called after DataList is assigned because ShowReport reads
                        // DataList.Count.
                        this.ShowReport();
                    }
                    else
                    {
                        MessageBox.Show("", AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                    }
                }
                else
                {
                    // On failure only the chart and description are hidden; lblNoData and
                    // NoDataDisplay keep their earlier values.
                    HideAll();
                }
            }, parameters);
        }

        public override void OnOrientationChanged(RContentPage.DeviceOrientation orientation)
        {
            base.OnOrientationChanged(orientation);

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
                // Redraws at the new size without the delayed animation.
                ShowReport(false);
            }
        }

        private void HideAll()
        {
            chartView.IsVisible = false;
            grdDescrip.IsVisible = false;
            // Reset after hiding so a later ShowReport starts from an empty chart.
            chartView.Reset();
        }

        private void ShowReport(bool runAnimation = true)
        {
            // The chart is square up to 400: a width of 360 gives a height of 360, and a width of
            // 600 gives 400.
            if (this.Bounds.Width >= 400)
            {
                chartView.HeightRequest = 400;
            }
            else
            {
                chartView.HeightRequest = this.Bounds.Width;
            }
            // Sizes the list to show every row without scrolling; a row height of 40 with 6 items
            // gives 240.
            lvdata.HeightRequest = lvdata.RowHeight * DataList.Count;
            chartView.WidthRequest = Bounds.Width;
            chartView.IsVisible = true;
            // Cleared before new data is set so that an earlier draw does not remain.
            chartView.Reset();

            if (circleChart == null)
            {
                circleChart = new CircleChart()
                {
                    InnerChart = new Thickness(30, 30, 30, 30),
                    windowInfoType = Chart.WindowInfoTypes.PeriodicInspection
                };
            }
            // Both the chart and the view receive the current DataList on every call, whether or
            // not the chart object is new.
            circleChart.SetData(DataList);
            chartView.SetData(circleChart);
            if (runAnimation)
            {
                // With animation, Ready(true) runs on a background task after a 400 ms delay, so
                // this method returns before the chart is ready.
                Task.Factory.StartNew(async () =>
                {
                    await Task.Delay(400);
                    chartView.Ready(true);
                });
            }
            else
            {
                // Without animation, for example after rotation, the chart is readied at once.
                chartView.Ready(false);
            }
        }

        private void btnFreeInputListClicked(object sender, EventArgs e)
        {
            // The sender must be an RButton with a non-null Tag, or the cast or ToString throws.
            RButton button = (RButton)sender;
            int choiceId;
            SurveyDetail detail = this.SurveyDetail;
            // If the Tag is not an integer, detail keeps whatever choiceId it already had.
            if (Int32.TryParse(button.Tag.ToString(), out choiceId))
                detail.choiceId = choiceId;
            detail.year = Year;
            // The page name is looked up by string, and detail is passed as the navigation
            // argument.
            MainPage.Shared.Show("SurveyStatisticsFreeInputPage", MainPage.AnimationType.FaceInFaceOut, true, detail);
        }
    }
}
