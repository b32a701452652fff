/*
 * Shows one survey statistics chart at a time in row 1 of grdRoot, chosen by graphType, and lets
 * the user switch charts from a slide-down submenu or change the filters in a slide-down search
 * box. OnLoadData reads a SurveyDetail from InputParameter to set the chart type and survey id,
 * builds the chart, and then passes the id to SearchBox and initializes it. ShowGraphContent
 * removes the previous chart, builds a new view for the current type from SearchBox's filter
 * values, inserts it, and has it load its data from the server. Opening the submenu hides the
 * search box, and opening the search box hides the submenu.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Resources;

using Zenvilix.Libs.Controllers;

namespace CyvoBex.Pages
{
    public partial class SurveyStatisticsGraphPage : PageBase
    {
        public int surveyId = 0;

        private GlobalData.GraphType _graphType;

        private CyvoBex.Pages.UC.Survey.HorizontalBarChartScreenView _HorizontalBarView;
        private CyvoBex.Pages.UC.Survey.EvaluationItemView _EvaluationItemView;
        private CyvoBex.Pages.UC.Survey.ServiceCoverHrChartScreenView _ServiceCoverHrChartView;
        private CyvoBex.Pages.UC.Survey.ServiceEvaluationPriorityView _ServiceEvaluationPriorityView;
        private CyvoBex.Pages.UC.Survey.PeriodicInspectionScreenView _PeriodicInspectionScreenView;

        /// <summary>
        /// The chart view now in grdRoot. ShowGraphContent removes it before adding the next one,
        /// so the page tracks only one chart at a time.
        /// </summary>
        private View curView;
        #region Properties
        /// <summary>
        /// Set from SurveyDetail.SurveyId in OnLoadData. Handed to SearchBox and to every chart
        /// view that ShowGraphContent builds.
        /// </summary>
        public int SurveyId = 0;
        /// <summary>
        /// Besides storing the type, the setter enables SearchBox search only for EvaluationItem.
        /// Because BindingContext is the page itself, the change notification refreshes the XAML
        /// bindings to graphType.
        /// </summary>
        public GlobalData.GraphType graphType
        {
            get { return _graphType; }
            set 
            { 
                _graphType = value;
                if (value == GlobalData.GraphType.EvaluationItem)
                {
                    SearchBox.isEnableSearch = true;
                }
                else
                {
                    SearchBox.isEnableSearch = false;
                }
                OnPropertyChanged("graphType");
            }
        }
        /// <summary>
        /// These lazy getters create a view only if it is read before being set. ShowGraphContent
        /// always assigns a new instance through the setter first, so each display gets a fresh
        /// view.
        /// </summary>
        public CyvoBex.Pages.UC.Survey.HorizontalBarChartScreenView HorizontalBarView
        {
            get
            {
                if (_HorizontalBarView == null)
                    _HorizontalBarView = new CyvoBex.Pages.UC.Survey.HorizontalBarChartScreenView();
                return _HorizontalBarView;
            }
            set { _HorizontalBarView = value; }
        }
        public CyvoBex.Pages.UC.Survey.EvaluationItemView EvaluationItemView
        {
            get
            {
                if (_EvaluationItemView == null)
                    _EvaluationItemView = new CyvoBex.Pages.UC.Survey.EvaluationItemView();
                return _EvaluationItemView;
            }
            set { _EvaluationItemView = value; }
        }
        public CyvoBex.Pages.UC.Survey.ServiceCoverHrChartScreenView ServiceCoverHrChartView
        {
            get
            {
                if (_ServiceCoverHrChartView == null)
                    _ServiceCoverHrChartView = new CyvoBex.Pages.UC.Survey.ServiceCoverHrChartScreenView();
                return _ServiceCoverHrChartView;
            }
            set { _ServiceCoverHrChartView = value; }
        }
        public CyvoBex.Pages.UC.Survey.ServiceEvaluationPriorityView ServiceEvaluationPriorityView
        {
            get
            {
                if (_ServiceEvaluationPriorityView == null)
                    _ServiceEvaluationPriorityView = new CyvoBex.Pages.UC.Survey.ServiceEvaluationPriorityView();
                return _ServiceEvaluationPriorityView;
            }
            set { _ServiceEvaluationPriorityView = value; }
        }
        public CyvoBex.Pages.UC.Survey.PeriodicInspectionScreenView PeriodicInspectionScreenView
        {
            get
            {
                if (_PeriodicInspectionScreenView == null)
                    _PeriodicInspectionScreenView = new CyvoBex.Pages.UC.Survey.PeriodicInspectionScreenView();
                return _PeriodicInspectionScreenView;
            }
            set { _PeriodicInspectionScreenView = value; }
        }


        #endregion

        /// <summary>
        /// When InputParameter is null, no chart is built and graphType keeps its default.
        /// SearchBox is still initialized, with SurveyId left at 0.
        /// </summary>
        public override void OnLoadData()
        {
            base.OnLoadData();
            if (InputParameter != null) {
                var probram = InputParameter as SurveyDetail;
                graphType =probram.CurrentGraphType;
                SurveyId = (int)probram.SurveyId.Value;
                // The chart is built before SearchBox.InitData runs. The first chart therefore
                // reads whatever year and filter values SearchBox holds before initialization.
                ShowGraphContent();
            }
            SearchBox.SurveyId = this.SurveyId;
            SearchBox.InitData();
        }
        /// <summary>
        /// Caps the height at 400. For example, a width of 320 gives 320, and a width of 768 gives
        /// 400.
        /// </summary>
        private double RadarChartHeight
        {
            get {
                if (Bounds.Width > 400d)
                    return 400;
                else
                    return Bounds.Width;
            }
        }


        #region Public Method

        /// <summary>
        /// Called on load, after a submenu choice and after a search. Each call rebuilds the chart
        /// from scratch and reloads its data, even when the type is unchanged.
        /// </summary>
        private void ShowGraphContent()
        {
            // Only the previous chart is removed from the grid. Its backing field is replaced
            // below when the same kind of view is built again.
            if (curView != null)
                grdRoot.Children.Remove(curView);
            curView = null;
            // A type that matches no case leaves curView null, so the grid shows no chart.
            switch (graphType)
            {
                case GlobalData.GraphType.ServiceCoverHrChart:
                    // This case and ServiceBestBland use the same view class. They differ only in
                    // the WindowInfoType passed and in ServiceBestBland also receiving the
                    // SurveyDetail.
                    ServiceCoverHrChartView = new CyvoBex.Pages.UC.Survey.ServiceCoverHrChartScreenView();
                    curView = this.ServiceCoverHrChartView;
                    // The row is set before insertion, so the chart lays out in row 1. Index 0
                    // places it first in the grid's child order.
                    Grid.SetRow(curView, 1);
                    grdRoot.Children.Insert(0, curView);

                    // The info type, id and year are assigned before LoadDataFromServer so that
                    // the load uses them.
                    this.ServiceCoverHrChartView.SetWindowInfoType(CyvoBex.Pages.UC.Survey.Chart.WindowInfoTypes.Hr);
                    this.ServiceCoverHrChartView.SurveyId = this.SurveyId;
                    this.ServiceCoverHrChartView.Year = SearchBox.selectedYearDisplay;
                    ServiceCoverHrChartView.LoadDataFromServer();
                    break;
                case GlobalData.GraphType.ServiceBestBland:
                    ServiceCoverHrChartView = new CyvoBex.Pages.UC.Survey.ServiceCoverHrChartScreenView() { SurveyDetail = base.InputParameter as SurveyDetail };
                    curView = this.ServiceCoverHrChartView;
                    Grid.SetRow(curView, 1);
                    grdRoot.Children.Insert(0, curView);

                    this.ServiceCoverHrChartView.SetWindowInfoType(CyvoBex.Pages.UC.Survey.Chart.WindowInfoTypes.Bland);
                    this.ServiceCoverHrChartView.SurveyId = this.SurveyId;
                    this.ServiceCoverHrChartView.Year = SearchBox.selectedYearDisplay;
                    ServiceCoverHrChartView.LoadDataFromServer();
                    break;
                case GlobalData.GraphType.EvaluationItem:
                    // This is the only chart that receives SearchBox's dealer, machine type, model
                    // and uses filters. It matches the graphType setter, which enables search only
                    // for this type.
                    EvaluationItemView = new CyvoBex.Pages.UC.Survey.EvaluationItemView()
                    {
                        SurveyId=this.SurveyId,
                        DealerCd=this.SearchBox.dealer,
                        ModelType=this.SearchBox.machineType,
                        ScmModel=this.SearchBox.selectedModel,
                        ApplicableUsesCd=this.SearchBox.applivableUses,
                        Year=this.SearchBox.selectedYearDisplay
                    };
                    curView = this.EvaluationItemView;
                    Grid.SetRow(curView, 1);
                    grdRoot.Children.Insert(0, curView);

                    this.EvaluationItemView.LoadDataFromServer();
                    break;
                case GlobalData.GraphType.ImportanceInPurchasing:
                    // The three horizontal bar cases differ only in InfoType and in the resource
                    // string used for graphName.
                    HorizontalBarView = new CyvoBex.Pages.UC.Survey.HorizontalBarChartScreenView()
                    {
                        SurveyDetail = base.InputParameter as SurveyDetail,
                        SurveyId = this.SurveyId,
                        Year= this.SearchBox.selectedYearDisplay,
                        InfoType = CyvoBex.Pages.UC.Survey.Chart.WindowInfoTypes.ImportanceInPurchasing,
                        graphName = AppResources.Survey_Statistics_Graph_ImportanceInPurchasing
                    };
                    curView = this.HorizontalBarView;
                    Grid.SetRow(curView, 1);
                    grdRoot.Children.Insert(0, curView);

                    HorizontalBarView.LoadDataFromServer();
                    break;
                case GlobalData.GraphType.MaintenanceReason:
                    HorizontalBarView = new CyvoBex.Pages.UC.Survey.HorizontalBarChartScreenView()
                    {
                        SurveyDetail = base.InputParameter as SurveyDetail,
                        SurveyId = this.SurveyId,
                        Year = this.SearchBox.selectedYearDisplay,
                        InfoType = CyvoBex.Pages.UC.Survey.Chart.WindowInfoTypes.MaintenanceReason,
                        graphName = AppResources.Survey_Statistics_Graph_MaintenanceReason
                    };
                    curView = this.HorizontalBarView;
                    Grid.SetRow(curView, 1);
                    grdRoot.Children.Insert(0, curView);

                    HorizontalBarView.LoadDataFromServer();
                    break;
                case GlobalData.GraphType.ExpectedService:
                    HorizontalBarView = new CyvoBex.Pages.UC.Survey.HorizontalBarChartScreenView()
                    {
                        SurveyDetail = base.InputParameter as SurveyDetail,
                        SurveyId = this.SurveyId,
                        Year = this.SearchBox.selectedYearDisplay,
                        InfoType = CyvoBex.Pages.UC.Survey.Chart.WindowInfoTypes.ExpectedService,
                        graphName = AppResources.Survey_Statistics_Graph_ExpectedService
                    };
                    curView = this.HorizontalBarView;
                    Grid.SetRow(curView, 1);
                    grdRoot.Children.Insert(0, curView);

                    HorizontalBarView.LoadDataFromServer();
                    break;
                case GlobalData.GraphType.ServiceEvaluationPriority:
                    // This view receives only the survey id and the selected year.
                    ServiceEvaluationPriorityView = new CyvoBex.Pages.UC.Survey.ServiceEvaluationPriorityView()
                    {
                        SurveyId=this.SurveyId,
                        Year=this.SearchBox.selectedYearDisplay
                    };
                    curView = this.ServiceEvaluationPriorityView;
                    Grid.SetRow(curView, 1);
                    grdRoot.Children.Insert(0, curView);

                    this.ServiceEvaluationPriorityView.LoadDataFromServer();
                    break;
                case GlobalData.GraphType.PeriodicInspection:
                    // This view gets the SurveyDetail together with the id and year.
                    PeriodicInspectionScreenView = new CyvoBex.Pages.UC.Survey.PeriodicInspectionScreenView()
                    {
                        SurveyDetail=base.InputParameter as SurveyDetail,
                        SurveyId = this.SurveyId,
                        Year = this.SearchBox.selectedYearDisplay
                    };
                    curView = this.PeriodicInspectionScreenView;
                    Grid.SetRow(curView, 1);
                    grdRoot.Children.Insert(0, curView);

                    this.PeriodicInspectionScreenView.LoadDataFromServer();
                    break;
            }
        }
        #endregion
        /// <summary>
        /// BindingContext is set to the page before InitializeComponent, so XAML bindings resolve
        /// against its properties. Both top bar states then start as Closed.
        /// </summary>
        public SurveyStatisticsGraphPage()
        {
            PlatformCulture.SetAppLocateBySw2(true);
            BindingContext = this;
            SupportDeviceOrientation = DeviceOrientation.All;
            InitializeComponent();

            // for disable menu
            topBar.SurveySubMenuState = UC.TopBar.SurveySubMenuStateValues.Closed;
            topBar.SearchState = UC.TopBar.SearchStateValues.Closed;
        }
        #region SubMenu Event
        /// <summary>
        /// Reads the chosen type from SubMenu and writes it back to the shared SurveyDetail, so a
        /// later OnLoadData restores this chart. The submenu is then hidden at once, without the
        /// slide animation.
        /// </summary>
        private void SubMenu_GraphTypeClicked(object sender, EventArgs e)
        {
            CyvoBex.Commons.Log.WriteAction(Log.ActionName.Method, "SubMenu_GraphTypeClicked");

            graphType = SubMenu.GraphType;
            (InputParameter as SurveyDetail).CurrentGraphType = graphType;
            ShowGraphContent();
            grdSubMenu.IsVisible = false;
            topBar.SurveySubMenuState = UC.TopBar.SurveySubMenuStateValues.Closed;
        }
        #endregion

        #region TopBar Event
        /// <summary>
        /// The search box is closed before the submenu slides, so the two panels are never shown
        /// together.
        /// </summary>
        private async void TopBar_SurveySubMenuClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "TopBar_SurveySubMenuClicked"); 
            grdSearchBox.IsVisible = false;
            topBar.SearchState = UC.TopBar.SearchStateValues.Closed;
            await SlideSubMenuAsync();
        }
        /// <summary>
        /// Branches on the top bar's submenu state. When the state is Openning, the menu becomes
        /// visible but transparent and is placed one full height above its row, then made opaque
        /// and animated down to Y 0. Otherwise it is animated back up and only hidden after the
        /// animation ends.
        /// </summary>
        private async Task SlideSubMenuAsync()
        {
            grdSubMenu.IsClippedToBounds = true;
            if (topBar.SurveySubMenuState == UC.TopBar.SurveySubMenuStateValues.Openning)
            {
                SubMenu.Opacity = 0;
                grdSubMenu.IsVisible = true;
                // The short delay lets layout size the now-visible menu before its Bounds are read
                // for the start position.
                await Task.Delay(50);
                SubMenu.Layout(new Rectangle(SubMenu.Bounds.X, -SubMenu.Bounds.Height, SubMenu.Bounds.Width, SubMenu.Bounds.Height));
                SubMenu.Opacity = 1;
                await SubMenu.LayoutTo(new Rectangle(SubMenu.Bounds.X, 0, SubMenu.Bounds.Width, SubMenu.Bounds.Height));
            }
            else
            {
                await SubMenu.LayoutTo(new Rectangle(SubMenu.Bounds.X, -SubMenu.Bounds.Height, SubMenu.Bounds.Width, SubMenu.Bounds.Height));
                grdSubMenu.IsVisible = false;
            }
        }
        /// <summary>
        /// Closes the submenu first, then slides the search box according to the top bar's search
        /// state.
        /// </summary>
        private async void TopBar_SearchClicked(object sender, EventArgs e)
        {
            CyvoBex.Commons.Log.WriteAction(Log.ActionName.Method, "TopBar_SearchClicked"); 
            grdSubMenu.IsVisible = false;
            topBar.SurveySubMenuState = UC.TopBar.SurveySubMenuStateValues.Closed;
            await SlideSearchBoxAsync();
        }
        /// <summary>
        /// Uses the same open and close sequence as SlideSubMenuAsync, applied to SearchBox inside
        /// grdSearchBox.
        /// </summary>
        private async Task SlideSearchBoxAsync()
        {
            grdSearchBox.IsClippedToBounds = true;
            if (topBar.SearchState == UC.TopBar.SearchStateValues.Openning)
            {
                SearchBox.Opacity = 0;
                grdSearchBox.IsVisible = true;
                // Waits so SearchBox has laid-out Bounds before it is moved above the visible
                // area.
                await Task.Delay(50);
                SearchBox.Layout(new Rectangle(SearchBox.Bounds.X, -SearchBox.Bounds.Height, SearchBox.Bounds.Width, SearchBox.Bounds.Height));
                SearchBox.Opacity = 1;
                await SearchBox.LayoutTo(new Rectangle(SearchBox.Bounds.X, 0, SearchBox.Bounds.Width, SearchBox.Bounds.Height));
            }
            else
            {
                await SearchBox.LayoutTo(new Rectangle(SearchBox.Bounds.X, -SearchBox.Bounds.Height, SearchBox.Bounds.Width, SearchBox.Bounds.Height));
                grdSearchBox.IsVisible = false;
            }
        }
        #endregion
        /// <summary>
        /// Rebuilds the current chart with the filter values now in SearchBox. The box is then
        /// hidden without animation and the top bar's search state is reset to Closed.
        /// </summary>
        private void SearchBox_SearchClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "SearchBox_SearchClicked");
            ShowGraphContent();
            grdSearchBox.IsVisible = false;
            topBar.SearchState = UC.TopBar.SearchStateValues.Closed;
        }
        /// <summary>
        /// Adds nothing beyond the base class behaviour, so the chart is not reloaded on resume.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
        }
    }
}
