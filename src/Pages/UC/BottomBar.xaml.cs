/*
 * Drives a bottom navigation bar whose buttons switch the app between its top-level pages. Each
 * click handler checks the type name of the page MainPage.Shared is showing. Only when that name
 * differs does it reset every button image, store the chosen function in the shared CurrentFuction
 * value, light that button and show the page as root without animation. Because CurrentFuction
 * lives in GlobalData, a bar built later reads it in its constructor and lights the same button.
 * ResetButton picks the column widths and images of the CyvoBex or Sw2 button set from SystemFlg,
 * and SetActivedButton must run after it to mark one button active.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoBex.Pages;
using static CyvoBex.GlobalData;

namespace CyvoBex.Pages.UC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BottomBar : UC.UCBase
    {
        public BottomBar()
        {
            // Set before InitializeComponent so that bindings declared in the XAML resolve against
            // this control's own properties.
            BindingContext = this;
            InitializeComponent();
            // Runs after InitializeComponent because the named buttons and columns are only
            // assigned there. Calling ResetButton and then SetActivedButton gives each button its
            // plain image before the current one is lit.
            ResetButton();
            SetActivedButton(CurrentFuction);
        }

        /// <summary>
        /// Exposes the global SystemFlg as an int so that a binding against this control can read
        /// it. The value is re-read on each get, and no change notification is raised when it
        /// changes.
        /// </summary>
        public int systemFlg
        {
            get { return (int)GlobalData.SystemFlg; }
        }

        private void btnHomeClicked(object sender, EventArgs e)
        {
            // Comparing against the current page's type name makes a tap on the tab that is
            // already showing do nothing, so the page is not shown again and the images stay as
            // they are.
            if (MainPage.Shared.CurrentPage.GetType().Name != "TopPage")
            {
                // ResetButton must come before SetActivedButton. SetActivedButton changes only one
                // image, so skipping the reset would leave the previously active button lit as
                // well.
                ResetButton();
                // CurrentFuction is shared global state, so the bar on the page shown next reads
                // it in its constructor and lights Home there too.
                CurrentFuction = Functions.Home;
                SetActivedButton(CurrentFuction);
                MainPage.Shared.ShowAsRoot("TopPage", MainPage.AnimationType.None, false);
            }
        }

        private void btnSearchClicked(object sender, EventArgs e)
        {
            if (MainPage.Shared.CurrentPage.GetType().Name != "MachineSearch")
            {
                ResetButton();
                CurrentFuction = Functions.Search;
                SetActivedButton(CurrentFuction);
                MainPage.Shared.ShowAsRoot("MachineSearch", MainPage.AnimationType.None, false);
            }
        }

        private void btnDTCClicked(object sender, EventArgs e)
        {
            if (MainPage.Shared.CurrentPage.GetType().Name != "DTCPage")
            {
                ResetButton();
                CurrentFuction = Functions.DTC;
                SetActivedButton(CurrentFuction);
                MainPage.Shared.ShowAsRoot("DTCPage", MainPage.AnimationType.None, false);
            }
        }

        private void btnReportClicked(object sender, EventArgs e)
        {
            if (MainPage.Shared.CurrentPage.GetType().Name != "ReportPage")
            {
                ResetButton();
                CurrentFuction = Functions.Report;
                SetActivedButton(CurrentFuction);
                MainPage.Shared.ShowAsRoot("ReportPage", MainPage.AnimationType.None, false);

            }
        }

        private void btnPeriodicClicked(object sender, EventArgs e)
        {
            if (MainPage.Shared.CurrentPage.GetType().Name != "PeriodicServicePage")
            {
                ResetButton();
                CurrentFuction = Functions.Periodic;
                SetActivedButton(CurrentFuction);
                MainPage.Shared.ShowAsRoot("PeriodicServicePage", MainPage.AnimationType.None, false);

            }
        }

        // 作業実績分析機能 2022.10.12 add start
        private void btnSurveySummary_Clicked(object sender, EventArgs e)
        {
            if (MainPage.Shared.CurrentPage.GetType().Name != "SurveyStatisticsPage")
            {
                ResetButton();
                CurrentFuction = Functions.SurveySummary;
                SetActivedButton(CurrentFuction);
                MainPage.Shared.ShowAsRoot("SurveyStatisticsPage", MainPage.AnimationType.None, false);

            }
        }

        private void btnSurveyInput_Clicked(object sender, EventArgs e)
        {
            if (MainPage.Shared.CurrentPage.GetType().Name != "SurveyMachineSearchPage")
            {
                ResetButton();
                CurrentFuction = Functions.SurveyInput;
                SetActivedButton(CurrentFuction);
                MainPage.Shared.ShowAsRoot("SurveyMachineSearchPage", MainPage.AnimationType.None, false);
            }
        }
        // 作業実績分析機能 2022.10.12 add end

        // 出荷点検実績報告書 2022.08.22 start
        private void btnSw2ReportInput_Clicked(object sender, EventArgs e)
        {
            // Follows the same pattern as the other handlers. This button sets
            // Functions.ReportInput, which SetActivedButton maps to the Machine active image.
            if (MainPage.Shared.CurrentPage.GetType().Name != "Sw2ReportSearchPage")
            {
                ResetButton();
                CurrentFuction = Functions.ReportInput;
                SetActivedButton(CurrentFuction);
                MainPage.Shared.ShowAsRoot("Sw2ReportSearchPage", MainPage.AnimationType.None, false);
            }
        }

        private void btnSw2WorkList_Clicked(object sender, EventArgs e)
        {
            if (MainPage.Shared.CurrentPage.GetType().Name != "Sw2WorkListPage")
            {
                ResetButton();
                CurrentFuction = Functions.WorkList;
                SetActivedButton(CurrentFuction);
                MainPage.Shared.ShowAsRoot("Sw2WorkListPage", MainPage.AnimationType.None, false);
            }
        }
        // 出荷点検実績報告書 2022.08.22 end

        // ボタン状態のリセット、または初期化
        private void ResetButton()
        {
            btnHome.ImageSource = CyvoBex.Resources.AppResources.img_bottomBar_Home_Button;
            // Only the selected system's buttons get their plain images here; the images of the
            // other set's buttons are left untouched.
            if (SystemFlg == SystemFlgs.CyvoBex)
            {
                // All four columns are given a star width so that home plus the four CyvoBex buttons
                // share the bar equally; the XAML starts columns 1–4 at zero width.
                col1.Width = GridLength.Star;
                col2.Width = GridLength.Star;
                col3.Width = GridLength.Star;
                col4.Width = GridLength.Star;

                btnSearch.ImageSource = CyvoBex.Resources.AppResources.img_bottomBar_Machine_Button;
                btnDTC.ImageSource = CyvoBex.Resources.AppResources.img_bottomBar_Dtc_Button;
                btnReport.ImageSource = CyvoBex.Resources.AppResources.img_bottomBar_Report_Button;
                btnPeriodic.ImageSource = CyvoBex.Resources.AppResources.img_bottomBar_Periodic_Button;
            }

            // Sw2
            else
            {
                // In the Sw2 set column 1 holds only the CyvoBex Search button, so it is collapsed to
                // zero; otherwise that hidden slot would still take a share of the width.
                col1.Width = new GridLength(0);
                col3.Width = GridLength.Star;
                // Columns 2 and 4 appear only when their feature flags are on. For example, with
                // Sw2ReportFlg true and Sw2SurveyStatisticsFlg false, columns 2 and 3 are Star
                // while 1 and 4 are zero. Only the buttons in columns 2 and 3 then share that part
                // of the bar, each taking an equal star share.
                col2.Width = GlobalData.Sw2ReportFlg ? GridLength.Star : new GridLength(0);
                col4.Width = GlobalData.Sw2SurveyStatisticsFlg ? GridLength.Star : new GridLength(0);

                btnSurveyInput.ImageSource = CyvoBex.Resources.AppResources.img_bottomBar_survey_input_Button;
                btnSw2WorkList.ImageSource = CyvoBex.Resources.AppResources.img_bottomBar_worklist_Button;
                btnSurveySummary.ImageSource = CyvoBex.Resources.AppResources.img_bottomBar_survey_summary_Button;
                // This Sw2 button reuses the Machine image that the CyvoBex Search button shows.
                btnSw2ReportInput.ImageSource = CyvoBex.Resources.AppResources.img_bottomBar_Machine_Button;
            }
        }

        // ボタンの表示状態をアクティブにする
        private void SetActivedButton(Functions func)
        {
            // Each call sets exactly one button to its active image and never clears the others,
            // which is why every caller runs ResetButton first.
            switch(func)
            {
                case Functions.Home:
                    btnHome.ImageSource = CyvoBex.Resources.AppResources.img_bottomBar_Home_Active_Button;
                    break;
                case Functions.Search:
                    btnSearch.ImageSource = CyvoBex.Resources.AppResources.img_bottomBar_Machine_Active_Button;
                    break;
                case Functions.DTC:
                    btnDTC.ImageSource = CyvoBex.Resources.AppResources.img_bottomBar_Dtc_Active_Button;
                    break;
                case Functions.Report:
                    btnReport.ImageSource = CyvoBex.Resources.AppResources.img_bottomBar_Report_Active_Button;
                    break;
                case Functions.Periodic:
                    btnPeriodic.ImageSource = CyvoBex.Resources.AppResources.img_bottomBar_periodic_Active_Button;
                    break;
                // 作業実績分析機能 start
                case Functions.SurveyInput:
                    btnSurveyInput.ImageSource = CyvoBex.Resources.AppResources.img_bottomBar_survey_input_active_Button;
                    break;
                // 出荷点検実績 start
                case Functions.WorkList:
                    btnSw2WorkList.ImageSource = CyvoBex.Resources.AppResources.img_bottomBar_worklist_active_Button;
                    break;
                case Functions.SurveySummary:
                    btnSurveySummary.ImageSource = CyvoBex.Resources.AppResources.img_bottomBar_survey_summary_Active_Button;
                    break;
                case Functions.ReportInput:
                    btnSw2ReportInput.ImageSource = CyvoBex.Resources.AppResources.img_bottomBar_Machine_Active_Button;
                    break;

                // Any Functions value not listed above falls back to lighting Home, the same as
                // Functions.Home.
                default:
                    btnHome.ImageSource = CyvoBex.Resources.AppResources.img_bottomBar_Home_Active_Button;
                    break;
            }
        }

        // システム切り替え時にボタンの表示状態を初期化する
        public void ResetButtons()
        {
            // Repeats the constructor's sequence, so after a switch the column widths and images
            // follow the current SystemFlg and the stored CurrentFuction.
            ResetButton();
            SetActivedButton(CurrentFuction);
        }
    }

}
