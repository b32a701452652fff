/*
 * Runs the login screen. The page is its own binding context. It restores the remembered ID,
 * password and map type from Settings, then sends credentials to UserStatusService. On load it
 * clears the session values in GlobalData and, once the map library is ready, checks the app
 * version first; when the app was opened from a URL, it also logs in with the URL's ID and system.
 * Both the version check and the login go through the one svc field, and Cancel is called on the
 * previous instance before a new one is made and on dispose. The result code of a login chooses
 * the path: save settings, fill GlobalData and open TopPage, or show one of several dialogs.
 */
using System;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Resources;
using CyvoBex.Services;
using Xamarin.Essentials;
using CyvoBex.Pages.UC;

namespace CyvoBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : PageBase
    {
        // ------------------------------------------------------------------
        // [ Private Fileds ]
        private string _loginId;
        /// <summary>
        /// Backing field for the password entry. SaveSetting copies it to Settings only when the
        /// remember flag is set.
        /// </summary>
        private string _password;
        /// <summary>
        /// System chosen for the current login request. When null, InitSettingGlobalData infers the
        /// system from CyvobexUserId after a successful login.
        /// </summary>
        private int? SystemFlg;
        /// <summary>
        /// The single service instance in use. It is replaced on every request, and
        /// InitSettingGlobalData reads the login results from it.
        /// </summary>
        private UserStatusService svc;

        // ------------------------------------------------------------------
        // [ Public Properties ]
        public string loginId { get { return this._loginId; } set { this._loginId = value; OnPropertyChanged("loginId"); } }
        /// <summary>
        /// Raises a change notification so the bound entry shows the value when the constructor
        /// restores the password or a URL login clears it.
        /// </summary>
        public string password { get { return this._password; } set { this._password = value; OnPropertyChanged("password"); } }
        /// <summary>
        /// Bound to the remember option. It decides whether SaveSetting stores the password or
        /// blanks it.
        /// </summary>
        public bool IsSelected { get { return _IsSelected; } set { _IsSelected = value; OnPropertyChanged(nameof(IsSelected)); } }
        /// <summary>
        /// Label text. The same version literal is sent to the server in both BuildParameter calls.
        /// </summary>
        public string AppVersion { get { return AppResources.Login_AppVersion + " 1.8.6"; } }
        /// <summary>
        /// The device language enum's name as text.
        /// </summary>
        public string CurrentLanguge { get { return GlobalData.DeviceLanguage.ToString(); } }

        // ------------------------------------------------------------------
        // [ Private Fcileds ]
        private bool _IsSelected = true;

        // ------------------------------------------------------------------
        // [ Constructors and Destructors ]
        public LoginPage()
        {
            //--- VS2017 adding binding context ---
            BindingContext = this;

            // Locks the page to portrait.
            SupportDeviceOrientation = DeviceOrientation.Portrait;

            // The remember flag is restored first, because the password restore below depends on
            // it.
            this.IsSelected = Settings.IsRememberLoginID;

            // The login ID is restored whether or not the remember flag is set.
            this.loginId = Settings.RememberUserID;
            // The map type is parsed only when a name was stored. Otherwise GlobalData.MapType
            // keeps its current value.
            if (!string.IsNullOrEmpty(Settings.RememberMaptype))
            {
                // TryParse writes directly into the shared GlobalData.MapType field.
                try
                {
                    // save or load Maptype
                    Enum.TryParse(Settings.RememberMaptype, out GlobalData.MapType);
                }
                catch
                {
                    // Falls back to the street map.
                    GlobalData.MapType = Xamarin.Forms.GoogleMaps.MapType.Street;
                }
            }

            // The saved password is put back only when the user chose to be remembered.
            if (this.IsSelected)
            {
                this.password = Settings.RememberPassword;
            }

            // NOTE: before InitializeComponent
            InitializeComponent();

            // Pressing Enter in the ID field moves focus to the password field.
            UserEntry.Completed += (sender, e) =>
            {
                PasswordEntry.Focus();
            };
            // Pressing Enter in the password field runs the same handler as the login button, so
            // the empty-field check applies there too.
            PasswordEntry.Completed += btnLoginClicked;
        }

        // ------------------------------------------------------------------
        // [ Overloaded Methods ]
        public override void OnAppeared()
        {
            base.OnAppeared();
        }

        /// <summary>
        /// Three cases. Version check enabled and opened via URL: check the version, then log in
        /// with the URL ID. Version check disabled and opened via URL: log in directly. Not opened
        /// via URL: only the version check runs, or nothing if it is disabled.
        /// </summary>
        public override void OnLoadData()
        {
            base.OnLoadData();

            // Reset User's information
            ResetUserInfo();

            // Until the map library reports it is initialized, neither the version check nor the
            // URL login runs.
            if (Utility.CheckGoogleMapInitialized())
            {
                if (GlobalData.NotCheckAppVersion == false)
                {
                    if (GlobalData.IsOpenViaURL)
                    {
                        // The URL login runs only inside the callback, which fires for every
                        // result except Application_Version_Error.
                        this.CheckAppVersion(() =>
                        {
                            //Get Data from Server
                            loginId = GlobalData.OpenUrl.loginID;
                            // A URL login sends no password, only the ID taken from the URL.
                            password = null;
                            // The app name is compared after ToUpper, so "sw2" or "Sw2" selects
                            // SW2 and any other name selects CyvoBex. The request uses
                            // GetInfoForLogin mode instead of the default Login mode.
                            LoadDataFromServer(GlobalData.OpenUrl.appName.ToUpper().Equals("SW2") ? (int?)GlobalData.SystemFlgs.SW2 : (int?)GlobalData.SystemFlgs.CyvoBex, (int)UserStatusService.GetInfoType.GetInfoForLogin);
                        });
                    }
                    else
                    {
                        // A plain version check with no follow-up action.
                        this.CheckAppVersion();
                    }
                }
                else if (GlobalData.IsOpenViaURL)
                {
                    //Get Data from Server
                    loginId = GlobalData.OpenUrl.loginID;
                    password = null;
                    // The same URL login as above, without a version check first because the flag
                    // says to skip it.
                    LoadDataFromServer(GlobalData.OpenUrl.appName.ToUpper().Equals("SW2") ? (int?)GlobalData.SystemFlgs.SW2 : (int?)GlobalData.SystemFlgs.CyvoBex, (int)UserStatusService.GetInfoType.GetInfoForLogin);
                }
            }
        }

        public override void OnDisposeData()
        {
            base.OnDisposeData();
            // Cancels and drops the pending request so the page holds no service after it is
            // disposed.
            if (this.svc != null)
            {
                this.svc.Cancel();
                this.svc = null;
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            // NOTE: this code cannot call off-line of iOS 14.5 at first time, then Check app version after never shown popup
            // Check to show popup always at resume onlly first time.
            if (GlobalData.NotCheckAppVersion == false)
            {
                this.CheckAppVersion();

                // Once set, later resumes skip the check, and OnLoadData goes straight to the URL
                // login. SaveSetting sets it back to false after a successful login.
                GlobalData.NotCheckAppVersion = true;
            }
        }

        // ------------------------------------------------------------------
        // [ Private Methodss ]

        private void ResetUserInfo()
        {
            // Clears the previous session's identity and feature flags each time the page loads
            // data, so no values from an earlier login remain.
            GlobalData.IsLogined = false;
            // With this null, CheckAppVersion sends a null system flag until a login sets one.
            GlobalData.SystemFlg = null;
            GlobalData.CyvobexUserId = null;
            GlobalData.Sw2UserNumber = null;
            GlobalData.Sw2UserId = null;
            GlobalData.Sw2AppLogFlg = false;
            GlobalData.Sw2Token = null;
            GlobalData.Sw2ReportFlg = false;

            GlobalData.surveyFlg = false;

            GlobalData.Sw2SurveyStatisticsFlg = false;
            GlobalData.Sw2DisableFlg = false;
        }

        /// <summary>
        /// Sends CheckAppVersion mode with no ID, password or token. Only Application_Version_Error
        /// is handled here. Every other code, failures included, just runs the optional callback.
        /// </summary>
        private void CheckAppVersion(CheckAppVersionCallback callback = null)
        {
            // Stops any earlier request before svc is replaced.
            if (this.svc != null)
            {
                this.svc.Cancel();
            }

            this.svc = new UserStatusService();
            Dictionary<string, string> param = svc.BuildParameter((int)UserStatusService.GetInfoType.CheckAppVersion, null, null, null, "1.8.6", false, (int)GlobalData.DeviceLanguage, (int?)GlobalData.SystemFlg);
            this.svc.GetInfoUserLogin((ServiceBase sender, ErrorCode errorCode, object Data) =>
            {
                if (errorCode == ErrorCode.Application_Version_Error)
                {
                    // Any button closes the modal. Only OK leads on to the store.
                    MessageBox.Show("", AppResources.Login_New_Version_AvailableMessage, MessageBox.ButtonType.OK, (MessageBox instance, MessageBox.MessageResult result) =>
                    {
                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                        if (result == MessageBox.MessageResult.OK)
                        {
                            // Opens the platform's store page. Platforms other than iOS and
                            // Android open nothing.
                            switch (Device.RuntimePlatform)
                            {
                                case Device.iOS:
                                    Launcher.OpenAsync(new System.Uri("https://itunes.apple.com/us/app/g@nav-app/id1438592702?mt=8"));
                                    break;
                                case Device.Android:
                                    Launcher.OpenAsync(new System.Uri("https://play.google.com/store/apps/details?id=jp.co.seldenix.CyvoBexApp"));
                                    break;
                            }
                        }
                    },
                    null, null, null, null,
                    MessageBox.MessageTypes.QuestionDialog);
                }
                else
                {
                    // Continues with the caller's follow-up step, such as the URL login in
                    // OnLoadData.
                    if (callback != null)
                        callback();
                }
            }, param);

        }

        /// <summary>
        /// With the defaults (null system, Login mode) it is the plain button login. It sends the
        /// ID, password and device token, and the switch below routes the result code.
        /// </summary>
        private void LoadDataFromServer(int? _systemFlg = null, int mode = (int)UserStatusService.GetInfoType.Login)
        {
            // Stored before the request so InitSettingGlobalData can use it after an OK result.
            SystemFlg = _systemFlg;
            if (this.svc != null)
            {
                this.svc.Cancel();
            }

            this.svc = new UserStatusService();
            Dictionary<string, string> param = svc.BuildParameter(mode, loginId, password, GlobalData.DeviceToken, "1.8.6", true, (int)GlobalData.DeviceLanguage, SystemFlg);
            // Analytics are logged for the four success-like codes before the switch. A
            // Password_Expire result therefore counts as a login event even though it only leads
            // to the password page.
            this.svc.GetInfoUserLogin((ServiceBase sender, ErrorCode errorCode, object Data) =>
            {
                // Firebase
                if (errorCode == ErrorCode.OK ||
                   errorCode == ErrorCode.Succeed_Expire_3 ||
                   errorCode == ErrorCode.Succeed_Expire_7 ||
                   errorCode == ErrorCode.Password_Expire)
                {
                    // The user property is keyed by login ID and records language, platform and OS
                    // version.
                    Firebase.LogUserProperty(loginId, new Dictionary<string, string>
                    {
                        { "language", PlatformCulture.getCurrentLanguageCode().TwoLetterISOLanguageName },
                        { "os_name", Device.RuntimePlatform },
                        { "os_version",  UIUtils.OSVersion() }
                    });
                    // The login_time value is the login ID followed by the current time, formatted
                    // with the resource format string.
                    Firebase.LogEvent("login", new Dictionary<string, string>
                    {
                        { "user_id", loginId },
                        { "language", PlatformCulture.getCurrentLanguageCode().TwoLetterISOLanguageName },
                        { "os_version", UIUtils.OSVersion() },
                        { "login_time", loginId + " " + Utility.FormatDateTime(DateTime.Now, AppResources.FIREBASE_LOGIN_TIME_FORMAT) }
                    });
                }

                // Codes not listed fall to default, and nothing is shown.
                switch (errorCode)
                {
                    case ErrorCode.OK:
                        // SaveSetting runs first, setting IsLogined. InitSettingGlobalData then
                        // copies this request's results before TopPage opens.
                        this.SaveSetting();
                        //Initial Global Data
                        this.InitSettingGlobalData();
                        MainPage.Shared.ShowAsRoot("TopPage", MainPage.AnimationType.None);
                        break;
                    // The OK result comes from the change-password button. The Cancel result comes
                    // from the OK-labelled button and finishes the login as normal.
                    case ErrorCode.Succeed_Expire_3:
                        MessageBox.Show(AppResources.Login_ChangePassword_Title, AppResources.Login_Change_Password_3Days_Message, MessageBox.ButtonType.OkCancel, (MessageBox instance, MessageBox.MessageResult result) =>
                        {
                            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                            if (result == MessageBox.MessageResult.OK)
                            {
                                // This path saves no settings and leaves IsLogined false.
                                MainPage.Shared.ShowAsRoot("ChangePasswordPage", MainPage.AnimationType.None);
                            }
                            else
                            {
                                this.SaveSetting();
                                //Initial Global Data
                                this.InitSettingGlobalData();
                                MainPage.Shared.ShowAsRoot("TopPage", MainPage.AnimationType.None);
                            }
                        }, AppResources.Login_ChangePassword_Button, AppResources.Common_Ok, null, null,
                        MessageBox.MessageTypes.QuestionDialog);
                        break;
                    // Same handling as the 3-day notice, with the 7-day message.
                    case ErrorCode.Succeed_Expire_7:
                        MessageBox.Show(AppResources.Login_ChangePassword_Title, AppResources.Login_Change_Password_7Days_Message, MessageBox.ButtonType.OkCancel, (MessageBox instance, MessageBox.MessageResult result) =>
                        {
                            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                            if (result == MessageBox.MessageResult.OK)
                            {
                                MainPage.Shared.ShowAsRoot("ChangePasswordPage", MainPage.AnimationType.None);
                            }
                            else
                            {
                                this.SaveSetting();
                                //Initial Global Data
                                this.InitSettingGlobalData();
                                MainPage.Shared.ShowAsRoot("TopPage", MainPage.AnimationType.None);
                            }
                        },
                        AppResources.Login_ChangePassword_Button, AppResources.Common_Ok, null, null,
                        MessageBox.MessageTypes.QuestionDialog);
                        break;
                    // The password has expired. The login is never completed, and the only way on
                    // is the change-password page.
                    case ErrorCode.Password_Expire:
                        MessageBox.Show(AppResources.Login_Password_Expire_Notice, AppResources.Login_Password_Expire_NoticeMessage, MessageBox.ButtonType.OK, (MessageBox instance, MessageBox.MessageResult result) =>
                        {
                            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                            if (result == MessageBox.MessageResult.OK)
                            {
                                MainPage.Shared.ShowAsRoot("ChangePasswordPage", MainPage.AnimationType.None);
                            }
                        },
                        AppResources.Common_Yes, null, null, null,
                        MessageBox.MessageTypes.QuestionDialog);
                        break;
                    // Wrong credentials. The dialog only closes, and the entries keep what was
                    // typed.
                    case ErrorCode.UserID_Password_Wrong:
                        MessageBox.Show("", AppResources.Login_ID_Password_WrongMessage, MessageBox.ButtonType.OK, (MessageBox instance, MessageBox.MessageResult result) =>
                        {
                            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                        },
                        null, null, null, null,
                        MessageBox.MessageTypes.QuestionDialog);
                        break;
                    // The same store-redirect dialog as in CheckAppVersion.
                    case ErrorCode.Application_Version_Error:
                        MessageBox.Show("", AppResources.Login_New_Version_AvailableMessage, MessageBox.ButtonType.OK, (MessageBox instance, MessageBox.MessageResult result) =>
                        {
                            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                            if (result == MessageBox.MessageResult.OK)
                            {
                                switch (Device.RuntimePlatform)
                                {
                                    case Device.iOS:
                                        Launcher.OpenAsync(new System.Uri("https://itunes.apple.com/us/app/g@nav-app/id1438592702?mt=8"));
                                        break;
                                    case Device.Android:
                                        Launcher.OpenAsync(new System.Uri("https://play.google.com/store/apps/details?id=jp.co.seldenix.CyvoBexApp"));
                                        break;
                                }
                            }
                        },
                        null, null, null, null,
                        MessageBox.MessageTypes.QuestionDialog);
                        break;
                    // The two options appear as "G@Nav" (Yes) and "SW2" (No). Each retries with an
                    // explicit system, the current ID and password, and the default Login mode,
                    // even if the first request came from a URL login.
                    case ErrorCode.Selected_Server_Error:
                        MessageBox.Show(null, AppResources.Common_Error_SelectedServer, MessageBox.ButtonType.YesNo, (MessageBox instance, MessageBox.MessageResult result) =>
                        {
                            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                            if (result == MessageBox.MessageResult.Yes)
                            {
                                LoadDataFromServer((int)GlobalData.SystemFlgs.CyvoBex);
                            }
                            else if (result == MessageBox.MessageResult.No)
                            {
                                LoadDataFromServer((int)GlobalData.SystemFlgs.SW2);
                            }
                        }, "G@Nav", "SW2", null, null,
                        MessageBox.MessageTypes.OptionSelecter);
                        break;
                    default:
                        break;
                }
            }, param);
        }

        /// <summary>
        /// The remember flag and ID are always stored. The password is stored only when remembered;
        /// otherwise it is blanked.
        /// </summary>
        private void SaveSetting()
        {
            Settings.IsRememberLoginID = IsSelected;
            Settings.RememberUserID = loginId;

            GlobalData.IsLogined = true;
            // Resetting this makes the next resume or load check the app version again.
            GlobalData.NotCheckAppVersion = false;

            if (IsSelected)
            {
                Settings.RememberPassword = password;
            }
            else
            {
                Settings.RememberPassword = string.Empty;
            }
        }

        // Initial global data
        private void InitSettingGlobalData()
        {
            // The credentials go into GlobalData whatever the remember flag is.
            GlobalData.LoginID = loginId;
            GlobalData.PassWord = password;

            if (this.svc != null)
            {
                // An explicit choice wins. For example, a button login sends null, so an empty
                // CyvobexUserId at this point gives SW2, and any value gives CyvoBex.
                if (this.SystemFlg != null)
                {
                    GlobalData.SystemFlg = (GlobalData.SystemFlgs)this.SystemFlg;
                }
                else
                {
                    GlobalData.SystemFlg = string.IsNullOrEmpty(GlobalData.CyvobexUserId) ? GlobalData.SystemFlgs.SW2 : GlobalData.SystemFlgs.CyvoBex;
                }
                // Copies the settings returned by the login request into the shared global state.
                GlobalData.SearchSetting = this.svc.InitSearchSetting;
                GlobalData.CustomerNamePrioritySetting = this.svc.InitCustomerNamePrioritySetting;
                GlobalData.PDFFlag = this.svc.InitPDFFlag;
                GlobalData.DisplayLog = this.svc.InitDisplayLog;
                GlobalData.IsDebugMode = this.svc.IsDebugMode;
                GlobalData.routeGuidanceLockSpeed = this.svc.routeGuidanceLockSpeed;

                // Finding nearby machine default setting with masked by GC-LSG-026 G@Nav機能仕様_機種種別マスタ表示判定
                GlobalData.DefaultRangeSearchingDistance = this.svc.InitSearchRangeDistance;

                // Icons are resized in place. The same list objects are then stored in GlobalData.
                foreach (ImageModel model in this.svc.MachineIconList)
                {
                    model.Bytes = UIUtils.ResizeIconForDisplayAtMap(model.Bytes);
                }
                GlobalData.MachineTypeImage = this.svc.MachineIconList;

                // The alert-level icons get the same in-place resize before being stored.
                foreach (ImageModel model in this.svc.AlertLevelMIconList)
                {
                    model.Bytes = UIUtils.ResizeIconForDisplayAtMap(model.Bytes);
                }
                GlobalData.AlertLevelMIconList = this.svc.AlertLevelMIconList;
            }
        }
        // ------------------------------------------------------------------
        // [ Events of Xamrain ]
        private void btnLoginClicked(object sender, EventArgs e)
        {
            // Logs the action before validating.
            Log.WriteAction(Log.ActionName.Method, "btnLoginClicked");

            // Check null or empty
            if (string.IsNullOrEmpty(loginId) || string.IsNullOrEmpty(password))
            {
                // No request is sent while either field is empty.
                MessageBox.Show("", AppResources.Login_UserId_Password_NullMessage, MessageBox.ButtonType.OK, null,
                    null, null, null, null,
                    MessageBox.MessageTypes.QuestionDialog);
                return;
            }

            // Clears the URL state so a later OnLoadData does not repeat a URL login with the old
            // ID.
            GlobalData.IsOpenViaURL = false;
            GlobalData.OpenUrl = null;

            // Login with Token
            LoadDataFromServer();
        }

        /// <summary>
        /// Replaces the root page with the change-password page.
        /// </summary>
        private void btnChangePasswordClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnChangePasswordClicked");

            MainPage.Shared.ShowAsRoot("ChangePasswordPage", MainPage.AnimationType.None);
        }

        /// <summary>
        /// Replaces the root page with the forgot-password page.
        /// </summary>
        private void btnForgotPasswordClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnForgotPasswordClicked");

            MainPage.Shared.ShowAsRoot("ForgotPassword", MainPage.AnimationType.None);
        }

        /// <summary>
        /// Replaces the root page with the terms page.
        /// </summary>
        private void TermAndConditionClicked(object sender, EventArgs e)
        {
            // 利用規約を追加
            MainPage.Shared.ShowAsRoot("TermsAndConditionsPage", MainPage.AnimationType.None);
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }

        // ------------------------------------------------------------------
        // [ Delegates ]
        private delegate void CheckAppVersionCallback();
    }
}
