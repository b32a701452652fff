/*
 * Backs a survey statistics submenu page. On load it takes the survey detail passed in as the
 * page's input parameter and exposes it through a bindable property. Choosing a graph type records
 * that type on the same object and opens the graph page with it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zenvilix.Libs.Controllers;
using CyvoBex.Models;
using CyvoBex.Commons;
using CyvoBex.Resources;

namespace CyvoBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SurveyStatisticsSubMenuPage : PageBase
    {
        private SurveyDetail _SurveyDetail;

        public SurveyStatisticsSubMenuPage()
        {
            CyvoBex.Commons.PlatformCulture.SetAppLocateBySw2(true);      // Label 가로 크기 문제
            // The page is its own binding context, so XAML bindings resolve against properties
            // such as SurveyDetail.
            BindingContext = this;

            InitializeComponent();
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
                // Raising the change notification refreshes bindings when OnLoadData assigns the
                // detail after construction.
                OnPropertyChanged(nameof(SurveyDetail));
            }
        }

        public override void OnLoadData()
        {
            base.OnLoadData();

            // The as cast yields null instead of throwing when the input is another type.
            SurveyDetail = InputParameter as SurveyDetail;
            this.topBar.ScreenTitle = AppResources.Survey_Statistics_ScreenTitle;
        }

        private void SubMenu_GraphTypeClicked(object sender, EventArgs e)
        {
            CyvoBex.Commons.Log.WriteAction(CyvoBex.Commons.Log.ActionName.Method, "SubMenu_GraphTypeClicked");
            // The selected type travels on the shared detail object, which is the parameter handed
            // to the graph page.
            SurveyDetail.CurrentGraphType = SubMenu.GraphType;
            MainPage.Shared.Show("SurveyStatisticsGraphPage", MainPage.AnimationType.FaceInFaceOut, true, SurveyDetail);
        }
    }
}
