/*
 * Signs the stored user in with the server and turns the reply code into dialogs and page changes.
 * LoadDataFromServer replaces the shared svc field with a fresh UserStatusService, builds the
 * request from GlobalData (login ID, password, device token, language and a system flag), then
 * sends it with a callback. The callback only acts on password-expiry, wrong-credential and
 * version errors; every other code falls through silently. Each dialog callback closes the modal
 * overlay first through MainPage.Shared, then picks the next root page.
 */
using System;

using Plugin.PushNotification;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;

using GlobalData = CyvoBex.GlobalData;
using CyvoBex.Resources;

using CyvoBex.Services;

using CyvoBex.Pages.UC;
using Plugin.Geolocator;

namespace CyvoBex
{
    public partial class App : Application
    {
        // The app's own page; inside App the name MainPage then also reaches MainPage.Shared
        private new MainPage MainPage { get { return (MainPage)base.MainPage; } set { base.MainPage = value; } }

        private void LoadDataFromServer(GlobalData.Mode mode = GlobalData.Mode.Active)
        {
            // The previous service object is asked to cancel before svc is replaced, so an earlier
            // login request is not left tied to the field.
            if (svc != null)
                svc.Cancel();

            svc = new UserStatusService();

            int? flag = (int?)GlobalData.SystemFlg;
            // SSO mode overrides the stored system flag only when an open-URL request is present.
            // Without one it keeps GlobalData.SystemFlg.
            if (mode == GlobalData.Mode.SSO && GlobalData.OpenUrl != null)
            {
                // The app name is compared after upper-casing, so "CyvoBex" or "cyvobex" both give
                // SSO_To_CyvoBex. Any other name, such as "Other", gives SSO_To_CyvoBex2.
                flag = GlobalData.OpenUrl.appName.ToUpper().Equals("CYVOBEX") ? (int?)GlobalData.SystemFlgs.SSO_To_CyvoBex : (int?)GlobalData.SystemFlgs.SSO_To_CyvoBex2;
            }

            // The mode enum is sent as its integer value. The hard-coded version string and the
            // true argument go to the server unchanged with each request.
            var param = svc.BuildParameter((int)mode, GlobalData.LoginID, GlobalData.PassWord, GlobalData.DeviceToken, "1.8.6", true, (int)GlobalData.DeviceLanguage,
                flag
                );
            svc.GetInfoUserLogin(
                (ServiceBase sender, ErrorCode errorCode, object Data) =>
                {
                    switch (errorCode)
                    {
                        // Password expires within three days: a two-button dialog lets the user
                        // change it now. Any other answer just closes the dialog and leaves the
                        // current page in place.
                        case ErrorCode.Succeed_Expire_3:
                            MessageBox.Show(AppResources.Login_ChangePassword_Title, AppResources.Login_Change_Password_3Days_Message, MessageBox.ButtonType.OkCancel, (instance, result) =>
                            {
                                MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                                if (result == MessageBox.MessageResult.OK)
                                    MainPage.Shared.ShowAsRoot("ChangePasswordPage", MainPage.AnimationType.None, false);
                            }, AppResources.Login_ChangePassword_Button, AppResources.Common_Ok);
                            break;

                        // Same flow as the three-day case, with the seven-day message.
                        case ErrorCode.Succeed_Expire_7:
                            MessageBox.Show(AppResources.Login_ChangePassword_Title, AppResources.Login_Change_Password_7Days_Message, MessageBox.ButtonType.OkCancel, (instance, result) =>
                            {
                                MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                                if (result == MessageBox.MessageResult.OK)
                                    MainPage.Shared.ShowAsRoot("ChangePasswordPage", MainPage.AnimationType.None, false);
                            }, AppResources.Login_ChangePassword_Button, AppResources.Common_Ok);
                            break;

						// The password has already expired, so the dialog shows a single button.
						// The OK check then routes the user to ChangePasswordPage.
						case ErrorCode.Password_Expire:
							MessageBox.Show(AppResources.Login_Password_Expire_Notice, AppResources.Login_Password_Expire_NoticeMessage, MessageBox.ButtonType.OK,
									   (instance, result) =>
									   {
										   MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
										   if (result == MessageBox.MessageResult.OK)
											   MainPage.Shared.ShowAsRoot("ChangePasswordPage", MainPage.AnimationType.None, false);
									   }, AppResources.Common_Yes);
							break;
						
						// The user is sent back to LoginPage whatever the dialog result, because
						// the stored credentials cannot sign in.
						case ErrorCode.UserID_Password_Wrong:
                            MessageBox.Show("", AppResources.Login_ID_Password_WrongMessage, MessageBox.ButtonType.OK,
                                       (instance, result) =>
                                       {
                                           MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                                           MainPage.Shared.ShowAsRoot("LoginPage", MainPage.AnimationType.None, false);
                                       });
                            break;

                        case ErrorCode.Application_Version_Error:
                            // A newer app version is required. On OK, the store page for the
                            // running platform is opened.
                            MessageBox.Show("", AppResources.Login_New_Version_AvailableMessage, MessageBox.ButtonType.OK,
                                       (instance, result) =>
                                       {
                                           MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                                           if (result == MessageBox.MessageResult.OK)
                                           {
                                               switch (Device.RuntimePlatform)
                                               {
                                                   case Device.iOS:
                                                       // OpenAsync is not awaited, so the code below runs
                                                       // at once, while the store is still opening.
                                                       Launcher.OpenAsync(new Uri("https://itunes.apple.com/us/app/g@nav-app/id1438592702?mt=8"));
                                                       break;

                                                   case Device.Android:
                                                       Launcher.OpenAsync(new Uri("https://play.google.com/store/apps/details?id=jp.co.seldenix.CyvoBexApp"));
                                                       break;
                                               }
                                           }
                                           // The flag is set on both answers before LoginPage is
                                           // shown. It is in place whether or not the store was
                                           // opened.
                                           GlobalData.NotCheckAppVersion = true;
                                           MainPage.Shared.ShowAsRoot("LoginPage", MainPage.AnimationType.None, false);

                                       });
                            break;

                        // Plain success and any unlisted error code need no UI action from this
                        // callback.
                        default:
                            break;
                    }

                },
                param);
        }
    }
}
