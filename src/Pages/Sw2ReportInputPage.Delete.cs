/*
 * Deletes the report on the page after the user confirms. The button is disabled first, and a Yes
 * answer sends the current document's delete request through a new ReportDeleteService, going back
 * a page on success. A No answer or a failed request turns the button back on.
 */
namespace CyvoBex.Pages
{
    using CyvoBex.Pages.UC;
    using CyvoBex.Resources;
    using CyvoBex.Services;
    using CyvoBex.Services.Sw2;
    using Zenvilix.Libs.Controllers;
    using System;
    using System.Net.Http;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class Sw2ReportInputPage : PageBase
    {
        /// <summary>
        /// 삭제버튼 클릭 이벤트
        /// </summary>
        private void btnDeleteReport_Clicked(object sender, EventArgs e)
        {
            // Disabling first keeps a second tap from opening another dialog while one is pending.
            btnDeleteReport.IsEnabled = false;

            MessageBox.Show("", AppResources.Sw2_report_delete_confirm_msg, MessageBox.ButtonType.YesNo,
                (MessageBox ms, MessageBox.MessageResult mr) =>
                {
                    // The dialog is closed before either answer is handled.
                    MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, null);

                    if (mr == MessageBox.MessageResult.Yes)
                    {
                        if(reportDeleteService != null)
                        {
                            // Any service kept from an earlier attempt is cancelled before the
                            // field is replaced.
                            reportDeleteService.Cancel();
                        }

                        reportDeleteService = new ReportDeleteService();

                        // The request pairs the global user number with this input's document
                        // number.
                        var param = reportDeleteService.BuildParameters(GlobalData.Sw2UserNumber, inputData.DocumentNo);

                        reportDeleteService.GetResult((ServiceBase s, ErrorCode status, object data) =>
                        {
                            if (status == ErrorCode.OK)
                            {
                                // The navigation back is posted to the main thread.
                                Device.BeginInvokeOnMainThread(() => { MainPage.Shared.GoBack();});
                            }
                            else
                            {
                                // Turning the button back on lets the user retry after a failed
                                // deletion.
                                btnDeleteReport.IsEnabled = true;
                            }

                        }, param);
                    }
                    else
                    {
                        btnDeleteReport.IsEnabled = true;
                    }
                }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
        }

    }
}
