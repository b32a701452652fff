/*
 * Sets up the application shell. At construction it applies the device locale, scales the shared
 * font and size resources for large tablets or a special device class, then creates MainPage.
 * OnStart attaches push notification handlers that update the badge and show incoming messages.
 * For payloads whose mode is "1", they either open a report input page or store the document
 * number and report type in GlobalData so the report can be opened later. App links go through an
 * SSO parameter check that decides between resuming the session and sending the user to LoginPage,
 * and isOpenViaURL links the link handler to OnResume.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Resources;
using CyvoBex.Services;
using CyvoBex.Services.Sw2;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.PushNotification;
using Xamarin.Forms;
using static CyvoBex.MainPage;

namespace CyvoBex
{
    public partial class App : Application
    {
        /// <summary>
        /// True while the message box for a received plain notification is on screen. It is cleared
        /// in that box's callback, so further plain notifications arriving meanwhile are only
        /// written to the debug output instead of stacking more boxes.
        /// </summary>
        bool isOpenMsgNotification = false;
        /// <summary>
        /// Holds the SSO check started by the most recent app link, so a newer link can cancel it
        /// before starting its own.
        /// </summary>
        SSoCheckInputParamService ssoSvc;

        /// <summary>
        /// Set together with GlobalData.IsOpenViaURL when a link passes the initial parse. OnResume
        /// clears it and returns early once while both are set, and a failed SSO check clears both.
        /// </summary>
        bool isOpenViaURL = false;

        UserStatusService svc;

        public App()
        {
            Log.Init();
            // The culture comes from the ILocalize dependency service, which is only asked on iOS
            // and Android; other platforms keep the default resource culture. It is applied before
            // InitializeComponent, so AppResources already uses that culture when the XAML and
            // MainPage are built.
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                var culture = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
                AppResources.Culture = culture;
                DependencyService.Get<ILocalize>().SetLocale(culture);
            }

            // The overrides below come after InitializeComponent, so they replace the values it
            // loads from the XAML resource dictionary; any key a branch does not set keeps its
            // XAML value. The tablet test compares the enum as integers, so it covers MediumTablet
            // and every member with a higher value.
            InitializeComponent();
            // Tablet and iPad with retina display
            if ((int)UIUtils.DetectScreenSizeType() >= (int)ScreenSizeType.MediumTablet)
            {
                //Font
                Application.Current.Resources["FontSize12"] = 15;
                // Tablet values enlarge the defaults, for example FontSize12 becomes 15 and
                // Size100 becomes 150, while Size10 and Size11 stay at 10 and 11.
                Application.Current.Resources["FontSize10"] = 13;

                Application.Current.Resources["FontSize11"] = 14;
                Application.Current.Resources["FontSize14"] = 17;
                Application.Current.Resources["FontSize20"] = 27;
                Application.Current.Resources["FontSize17"] = 22;
                Application.Current.Resources["FontSize16"] = 21;
                Application.Current.Resources["FontSize15"] = 19;
                Application.Current.Resources["FontSize18"] = 25;
                Application.Current.Resources["FontSize25"] = 35;

                //size
                Application.Current.Resources["Size10"] = 10;
                Application.Current.Resources["Size11"] = 11;
                Application.Current.Resources["Size16"] = 21;
                Application.Current.Resources["Size18"] = 25;
                Application.Current.Resources["Size35"] = 50;
                Application.Current.Resources["Size30"] = 40;
                Application.Current.Resources["Size20"] = 30;
                Application.Current.Resources["Size25"] = 35;
                Application.Current.Resources["Size40"] = 60;

                Application.Current.Resources["Size50"] = 80;
                Application.Current.Resources["Size60"] = 95;
                Application.Current.Resources["Size75"] = 110;
                Application.Current.Resources["Size80"] = 120;
                Application.Current.Resources["Size90"] = 135;
                Application.Current.Resources["Size100"] = 150;
                Application.Current.Resources["Size105"] = 155;
                Application.Current.Resources["Size110"] = 160;
                Application.Current.Resources["Size120"] = 170;
                Application.Current.Resources["Size150"] = 250;
                Application.Current.Resources["Size170"] = 270;
                Application.Current.Resources["Size230"] = 340;
                Application.Current.Resources["Size300"] = 500;
                Application.Current.Resources["Size350"] = 550;
                Application.Current.Resources["Size400"] = 600;
                Application.Current.Resources["Size500"] = 900;
                Application.Current.Resources["Size600"] = 1000;

                Application.Current.Resources["Size200"] = 300;

                Application.Current.Resources["SizeChartHeight"] = 300;

                Application.Current.Resources["SizeMapViewListTitleWidth"] = 200;
                Application.Current.Resources["SizeCheckBox22"] = 25;
                Application.Current.Resources["SizeRadio20"] = 23;
                Application.Current.Resources["SizeSurveySubTitleHeight"] = 24;

                Application.Current.Resources["SizeSurveyHeight"] = 390;

                // Only the tablet branch sets the paint width and the three draw sizes; the
                // special-device branch leaves them at their XAML values.
                Application.Current.Resources["SizePaintWidth"] = 420;
                Application.Current.Resources["SizePaintDrawSize1"] = 4.62;
                Application.Current.Resources["SizePaintDrawSize2"] = 7.42;
                Application.Current.Resources["SizePaintDrawSize3"] = 14;

                Application.Current.Resources["SizeImageDetailWidth"] = 500;
                Application.Current.Resources["SizeImageDetailHeight"] = 650;

                Application.Current.Resources["SizeSurveyStatisticsGraphHeight"] = 100;
                Application.Current.Resources["SizeSurveyStatisticsGraphWidth"] = 600;
            }
            else if (UIUtils.DetectScreenSizeType() == ScreenSizeType.SpecialDevice)
            {
                //Font
                Application.Current.Resources["FontSize12"] = 11;
                // This branch mostly shrinks values instead, for example FontSize12 becomes 11,
                // Size100 becomes 90, and both Size10 and Size11 become 7. DetectScreenSizeType is
                // called again here, and this branch runs only when the first check did not match
                // a tablet size.
                Application.Current.Resources["FontSize10"] = 10;

                Application.Current.Resources["FontSize11"] = 11;
                Application.Current.Resources["FontSize14"] = 13;
                Application.Current.Resources["FontSize20"] = 18;
                Application.Current.Resources["FontSize17"] = 16;
                Application.Current.Resources["FontSize16"] = 15;
                Application.Current.Resources["FontSize15"] = 14;
                Application.Current.Resources["FontSize18"] = 17;
                Application.Current.Resources["FontSize25"] = 23;


                //size
                Application.Current.Resources["Size11"] = 7;
                Application.Current.Resources["Size10"] = 7;
                Application.Current.Resources["Size16"] = 15;
                Application.Current.Resources["Size18"] = 17;
                Application.Current.Resources["Size35"] = 28;
                Application.Current.Resources["Size30"] = 27;
                Application.Current.Resources["Size20"] = 20;
                Application.Current.Resources["Size25"] = 23;
                Application.Current.Resources["Size40"] = 30;

                Application.Current.Resources["Size50"] = 35;
                Application.Current.Resources["Size60"] = 50;
                Application.Current.Resources["Size75"] = 60;
                Application.Current.Resources["Size80"] = 70;
                Application.Current.Resources["Size90"] = 80;
                Application.Current.Resources["Size100"] = 90;
                Application.Current.Resources["Size105"] = 95;
                Application.Current.Resources["Size110"] = 100;
                Application.Current.Resources["Size120"] = 110;
                Application.Current.Resources["Size150"] = 135;
                Application.Current.Resources["Size170"] = 150;
                Application.Current.Resources["Size230"] = 200;
                Application.Current.Resources["Size300"] = 270;
                Application.Current.Resources["Size350"] = 280;
                Application.Current.Resources["Size400"] = 300;
                Application.Current.Resources["Size500"] = 400;
                Application.Current.Resources["Size600"] = 500;
                Application.Current.Resources["Size200"] = 180;

                Application.Current.Resources["SizeChartHeight"] = 260;

                Application.Current.Resources["SizeMapViewListTitleWidth"] = 120;
                Application.Current.Resources["SizeCheckBox22"] = 22;
                Application.Current.Resources["SizeRadio20"] = 20;
                Application.Current.Resources["SizeSurveySubTitleHeight"] = 18;

                Application.Current.Resources["SizeSurveyHeight"] = 315;

                Application.Current.Resources["SizeImageDetailWidth"] = 270;
                Application.Current.Resources["SizeImageDetailHeight"] = 300;

                Application.Current.Resources["SizeSurveyStatisticsGraphHeight"] = 30;
                Application.Current.Resources["SizeSurveyStatisticsGraphWidth"] = 200;
            }

            // MainPage is created after the resource overrides, so the pages it builds read the
            // adjusted values.
            MainPage = new MainPage();
        }

        /// <summary>
        /// Attaches four handlers to CrossPushNotification.Current. The action and received
        /// handlers share the same report logic: they prompt the user before opening. The opened
        /// handler only records the report and redirects a logged-out user to login.
        /// </summary>
        protected override void OnStart()
        {
            // A refreshed token is stored first, and for a logged-in user LoadDataFromServer then
            // runs again in Login mode.
            CrossPushNotification.Current.OnTokenRefresh += (s, p) =>
            {
                GlobalData.DeviceToken = p.Token;
                if (GlobalData.IsLogined)
                {
                    LoadDataFromServer(GlobalData.Mode.Login);
                }
            };
            CrossPushNotification.Current.OnNotificationAction += (s, e) =>
            {
                if (e.Data != null)
                {
                    // Title and body sit under different keys per platform, flattened "aps.alert"
                    // keys on iOS and plain "title" and "body" on Android. In this handler they
                    // are only written to the debug output.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        if (e.Data.ContainsKey("aps.alert.title"))
                            System.Diagnostics.Debug.WriteLine($"\t{e.Data["aps.alert.title"]}");
                        if (e.Data.ContainsKey("aps.alert.body"))
                            System.Diagnostics.Debug.WriteLine($"\t{e.Data["aps.alert.body"]}");
                    }
                    else if (Device.RuntimePlatform == Device.Android)
                    {
                        if (e.Data.ContainsKey("title"))
                            System.Diagnostics.Debug.WriteLine($"\t{e.Data["title"]}");
                        if (e.Data.ContainsKey("body"))
                            System.Diagnostics.Debug.WriteLine($"\t{e.Data["body"]}");
                    }
                    // The badge value must be an integer string, since int.Parse throws on
                    // anything else; the parsed number updates the notification count icon.
                    if (e.Data.ContainsKey("dtcbadge"))
                    {
                        UIUtils.UpdateNotificationNumberIcon(int.Parse(e.Data["dtcbadge"].ToString()));
                    }

                    // Only the mode key is checked before documentno and reporttype are read, so a
                    // mode "1" payload must carry both. The pending flag is reset first and set
                    // back to true only when opening has to wait.
                    if (e.Data.ContainsKey("mode") && e.Data["mode"].ToString().Equals("1"))
                    {
                        GlobalData.openSw2ReportInputByPushNoti = false;
                        GlobalData.sw2DocumentNo = e.Data["documentno"].ToString();
                        GlobalData.sw2ReportType = e.Data["reporttype"].ToString();

                        // A null CurrentPage sends control to the else branch, which only marks
                        // the report as pending. A logged-out user is marked pending, sent to
                        // LoginPage, and the handler returns.
                        if (((MainPage)base.MainPage).CurrentPage != null)
                        {
                            if (!GlobalData.IsLogined)
                            {
                                GlobalData.openSw2ReportInputByPushNoti = true;
                                Shared.ShowAsRoot("LoginPage", AnimationType.None, false);
                                return;
                            }

                            // A logged-in user without an Sw2Token gets no prompt, and the pending
                            // flag stays false, so nothing opens. With a token, both buttons close
                            // the modal and only OK opens the report, using whatever document
                            // number and type GlobalData holds at that moment, so a newer
                            // notification arriving before OK replaces them.
                            if (!string.IsNullOrEmpty(GlobalData.Sw2Token))
                            {
                                MessageBox.Show("", AppResources.sw2_push_open_report_input_msg, MessageBox.ButtonType.OkCancel, (ins, result) =>
                                {
                                    if (result == MessageBox.MessageResult.OK)
                                    {
                                        Shared.CloseModal(AnimationType.FaceInFaceOut);
                                        OpenSw2ReportInputByPushNoti(GlobalData.sw2DocumentNo, GlobalData.sw2ReportType);
                                    }
                                    else
                                    {
                                        Shared.CloseModal(AnimationType.FaceInFaceOut);
                                    }
                                });
                            }
                        }
                        else
                        {
                            GlobalData.openSw2ReportInputByPushNoti = true;
                        }
                    }
                }
            };
            // Title and message start empty, so a payload without those keys, or a null payload,
            // still reaches the debug line at the end with blank text.
            CrossPushNotification.Current.OnNotificationReceived += (s, e) =>
            {
                var title = "";
                var message = "";
                if (e.Data != null)
                {
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        if (e.Data.ContainsKey("aps.alert.title"))
                            title = e.Data["aps.alert.title"].ToString();
                        if (e.Data.ContainsKey("aps.alert.body"))
                            message = e.Data["aps.alert.body"].ToString();
                    }
                    else if (Device.RuntimePlatform == Device.Android)
                    {
                        if (e.Data.ContainsKey("title"))
                            title = e.Data["title"].ToString();
                        if (e.Data.ContainsKey("body"))
                            message = e.Data["body"].ToString();
                    }
                    if (e.Data.ContainsKey("dtcbadge"))
                    {
                        UIUtils.UpdateNotificationNumberIcon(int.Parse(e.Data["dtcbadge"].ToString()));
                    }

                    // Same report handling as the action handler; only payloads that are not mode
                    // "1" fall through to the plain message box below.
                    if (e.Data.ContainsKey("mode") && e.Data["mode"].ToString().Equals("1"))
                    {
                        GlobalData.openSw2ReportInputByPushNoti = false;
                        GlobalData.sw2DocumentNo = e.Data["documentno"].ToString();
                        GlobalData.sw2ReportType = e.Data["reporttype"].ToString();

                        if (((MainPage)base.MainPage).CurrentPage != null)
                        {
                            if (!GlobalData.IsLogined)
                            {
                                GlobalData.openSw2ReportInputByPushNoti = true;
                                Shared.ShowAsRoot("LoginPage", AnimationType.None, false);
                                return;
                            }

                            if (!string.IsNullOrEmpty(GlobalData.Sw2Token))
                            {
                                MessageBox.Show("", AppResources.sw2_push_open_report_input_msg, MessageBox.ButtonType.OkCancel, (ins, result) =>
                                {
                                    if (result == MessageBox.MessageResult.OK)
                                    {
                                        Shared.CloseModal(AnimationType.FaceInFaceOut);
                                        OpenSw2ReportInputByPushNoti(GlobalData.sw2DocumentNo, GlobalData.sw2ReportType);
                                    }
                                    else
                                    {
                                        Shared.CloseModal(AnimationType.FaceInFaceOut);
                                    }
                                });
                            }
                        }
                        else
                        {
                            GlobalData.openSw2ReportInputByPushNoti = true;
                        }
                    }
                    else if (!isOpenMsgNotification)
                    {
                        // The guard is set before MessageBox.Show and cleared in its callback
                        // whatever the result, so at most one plain notification box is open at a
                        // time. Only an OK result closes the modal.
                        isOpenMsgNotification = true;
                        MessageBox.Show(title, message, MessageBox.ButtonType.OK, (ins, result) =>
                        {
                            if (result == MessageBox.MessageResult.OK)
                            {
                                    Shared.CloseModal(AnimationType.FaceInFaceOut);
                            }
                            isOpenMsgNotification = false;
                        });
                    }

                }

                // This line runs for every received notification, including those handled as
                // reports or suppressed by the guard.
                System.Diagnostics.Debug.WriteLine($"Received: {title} {message}");
            };
            // Handles a notification the user opened, without asking anything. A logged-out user
            // with a current page is sent to LoginPage with the report marked pending. A logged-in
            // user leaves the flag false, and nothing is opened here.
            CrossPushNotification.Current.OnNotificationOpened += (s, p) =>
            {
                // p.Data is enumerated only when present, so a null payload is skipped here.
                if (p.Data != null)
                foreach (var data in p.Data)
                {
                    System.Diagnostics.Debug.WriteLine($"\t{data.Key} : {data.Value}");
                }

                if (p.Data != null)
                {
                    if (p.Data.ContainsKey("mode") && p.Data["mode"].ToString().Equals("1"))
                    {
                        GlobalData.openSw2ReportInputByPushNoti = false;

                        GlobalData.sw2DocumentNo = p.Data["documentno"].ToString();
                        GlobalData.sw2ReportType = p.Data["reporttype"].ToString();
                        if (((MainPage)base.MainPage).CurrentPage != null)
                        {
                            if (!GlobalData.IsLogined)
                            {
                                GlobalData.openSw2ReportInputByPushNoti = true;
                                Shared.ShowAsRoot("LoginPage", AnimationType.None, false);
                            }
                        }
                        else
                        {
                            GlobalData.openSw2ReportInputByPushNoti = true;
                        }
                    }
                    // Unlike the other handlers, the login redirect above does not return, so the
                    // badge update still runs for a logged-out user.
                    if (p.Data.ContainsKey("dtcbadge"))
                    {
                        UIUtils.UpdateNotificationNumberIcon(int.Parse(p.Data["dtcbadge"].ToString()));
                    }
                }
            };
        }

        /// <summary>
        /// Fetches the report named by documentNo and reportType for the current SW2 user and opens
        /// its input page. The result arrives through the GetResult callback; any error code, or a
        /// null or empty list, leaves the screen unchanged.
        /// </summary>
        public static void OpenSw2ReportInputByPushNoti(string documentNo, string reportType)
        {
            int checkFlg = 1;
            ReportWorkListService svc = new ReportWorkListService();
            string link = "0,1";
            // checkFlg, the literal 1 and link "0,1" are passed as they stand, alongside the SW2
            // user number, device language, token, report type and document number.
            Dictionary<string, string> param = svc.BuildParameters(GlobalData.Sw2UserNumber, checkFlg, 1, (int)GlobalData.DeviceLanguage, null, GlobalData.Sw2Token, link, reportType, null, documentNo);

            // The request is queued with BeginInvokeOnMainThread, so this method returns before
            // the request is even started.
            Device.BeginInvokeOnMainThread(() =>
                      {
                          svc.GetResult((sender, errorCode, Data) =>
                          {
                              if (errorCode == ErrorCode.OK)
                              {
                                  List<Sw2ReportResultModel> List = (List<Sw2ReportResultModel>)Data;
                                  // For users without sw2UserAuthority, reportEditFlg is cleared
                                  // on every returned record. ReportEditFlg below is also ANDed
                                  // with the authority, so such users get false either way.
                                  if (!GlobalData.sw2UserAuthority)
                                  {
                                      if (List != null && List.Count > 0)
                                      {
                                          foreach (var m in List)
                                          {
                                              m.reportEditFlg = false;

                                          }
                                      }
                                  }
                                  if (List != null && List.Count > 0)
                                  {
                                      // Only the first record is used; if two records come back,
                                      // the input page opens for List[0] and the second is
                                      // ignored.
                                      var firstRecord = List[0];
                                      Sw2RegisterReportInputParam inputParam = new Sw2RegisterReportInputParam()
                                      {
                                          MachineID = firstRecord.machineId,
                                          ScmMachineNumber = firstRecord.scmMachineNumber,
                                          MachineNumber = firstRecord.machineNumber,
                                          ReportType = firstRecord.reportType,
                                          ReportName = firstRecord.reportName,
                                          DocumentNo = firstRecord.documentNo,
                                          ReportEditFlg = firstRecord.reportEditFlg && GlobalData.sw2UserAuthority,
                                          CampaignFlg = firstRecord.campaignFlg,
                                          systemTargetFlg = firstRecord.systemTargetFlg
                                      };
                                      Shared.Show("Sw2ReportInputPage", AnimationType.FaceInFaceOut, true, inputParam);
                                  }

                              }
                          }, param);
                      });

        }

        /// <summary>
        /// SSOに実装
        /// </summary>
        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            base.OnAppLinkRequestReceived(uri);
            // Only scheme, host and path are logged, because GetLeftPart(UriPartial.Path) drops
            // the query and fragment.
            Log.WriteAction(Log.ActionName.Method, "Open App Via URL" + uri.GetLeftPart(UriPartial.Path));

            OpenAppURL obj = new OpenAppURL(uri.OriginalString);
            // A link whose code or appName is empty is ignored and leaves every flag and field
            // unchanged.
            if (obj == null || string.IsNullOrEmpty(obj.code) || string.IsNullOrEmpty(obj.appName))
                return;

            // OpenUrl is cleared before the check and set again only in the success branch, so
            // after a failed check it stays null.
            GlobalData.OpenUrl = null;

            GlobalData.IsOpenViaURL = true;
            isOpenViaURL = true;

            // Any check still held from an earlier link is cancelled before the new service
            // replaces it in ssoSvc.
            if (ssoSvc != null)
                ssoSvc.Cancel();

            ssoSvc = new SSoCheckInputParamService();

            Dictionary<string, string> param = ssoSvc.BuildParameter(obj.code, obj.appName);

            ssoSvc.checkParam((sender, errorCode, Data) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    // On success, Data is taken as the account name returned by the check and
                    // compared with the logged-in user below.
                    GlobalData.OpenUrl = obj;

                    //SSO
                    var bo_account_name = Data.ToString();

                    if (GlobalData.IsLogined)
                    {
                        // Resume the current session only when the account returned by the check
                        // matches the logged-in user of the application named in the link. The
                        // application name is compared case-insensitively, so "cyvobex" and "CYVOBEX"
                        // both match. Any other account forces a fresh login.
                        if ((bo_account_name.Equals(GlobalData.CyvobexUserId) && obj.appName.ToUpper().Equals("CYVOBEX"))
                            ||
                            (bo_account_name.Equals(GlobalData.Sw2UserId) && obj.appName.ToUpper().Equals("SW2")))
                        {
                            resume();
                        }
                        else
                        {
                            // For a different account, NotCheckAppVersion is set to true and the
                            // returned account name goes to LoginPage through OpenUrl.loginID
                            // before LoginPage replaces the current root.
                            GlobalData.NotCheckAppVersion = true;
                            GlobalData.OpenUrl.loginID = bo_account_name;
                            Shared.ShowAsRoot("LoginPage", AnimationType.None, false);
                        }
                    }
                    else
                    {

                        // Logged out: the account name is stored in OpenUrl.loginID in both
                        // branches. With no current page, nothing else happens here. A page other
                        // than LoginPage is replaced by LoginPage, and an already shown LoginPage
                        // reloads its data through OnLoadData.
                        if (((MainPage)base.MainPage).CurrentPage == null)
                        {
                            GlobalData.OpenUrl.loginID = bo_account_name;
                        }
                        else
                        {
                            GlobalData.OpenUrl.loginID = bo_account_name;
                            if (((MainPage)base.MainPage).CurrentPage.GetType().Name != "LoginPage")
                            {
                                Shared.ShowAsRoot("LoginPage", AnimationType.None, false);
                            }
                            else
                                ((MainPage)base.MainPage).CurrentPage.OnLoadData();
                        }
                    }
                }
                else
                {
                    // On failure, both link flags are cleared so the next OnResume runs resume()
                    // normally. The error message, then LoginPage, appear only when a page is
                    // already on screen.
                    GlobalData.IsOpenViaURL = false;
                    isOpenViaURL = false;
                    if (((MainPage)base.MainPage).CurrentPage != null)
                    {
                        MessageBox.Show("", ssoSvc.GetErrorMessage(errorCode), MessageBox.ButtonType.OK, (ins, er) =>
                        {
                            Shared.ShowAsRoot("LoginPage", AnimationType.None, false);
                        });
                    }
                }
            }, param);
        }
        protected override void OnSleep()
        {
            // 休眠時はアプリサーバーにアクセスしないので、ユーザんサービスは不要
            ((MainPage)base.MainPage).OnSleep();
        }

        /// <summary>
        /// Called from OnResume and from a matching SSO link. Nothing runs unless
        /// Utility.CheckGoogleMapInitialized returns true. Then the log stream is reopened and
        /// MainPage resumes before any server load. A logged-in user also gets a Firebase login
        /// event and a reload: SSO mode when opened by a link, Active mode otherwise.
        /// </summary>
        private void resume()
        {
            if (Utility.CheckGoogleMapInitialized())
            {
                Log.OpenStream();
                ((MainPage)base.MainPage).OnResume();

                if (GlobalData.IsLogined)
                {
                    // The login_time value is the login ID, a space, then the current time
                    // formatted with FIREBASE_LOGIN_TIME_FORMAT.
                    Firebase.LogEvent("login",
                        new Dictionary<string, string>() { { "login_time", GlobalData.LoginID + " " + Utility.FormatDateTime(DateTime.Now, AppResources.FIREBASE_LOGIN_TIME_FORMAT) } });

                    if (GlobalData.IsOpenViaURL)
                    {
                        LoadDataFromServer(GlobalData.Mode.SSO);
                    }
                    else
                    {
                        LoadDataFromServer(GlobalData.Mode.Active);
                    }

                }
            }
        }
        /// <summary>
        /// When a link has set both flags, the first OnResume after it clears the local flag and
        /// returns, leaving resume() to the SSO callback. GlobalData.IsOpenViaURL stays true on the
        /// success path, so a later resume() still loads in SSO mode.
        /// </summary>
        protected override void OnResume()
        {
            if (GlobalData.IsOpenViaURL && isOpenViaURL)
            {
                isOpenViaURL = false;
                return;
            }
            resume();
        }
    }

}
