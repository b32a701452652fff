/*
 * Sends the userStatus request used for login, app-version checks and SSO, and applies the reply.
 * Session settings go to instance properties and icon lists, while identity, tokens and feature
 * flags go to shared GlobalData fields. BuildParameter assembles the request from the mode and
 * optional credentials, and GetInfoUserLogin sets the path and calls Execuse. OnParse then reads
 * the reply, using the same request parameters to decide how much to apply. It returns the status
 * as an ErrorCode, or null when the reply cannot be parsed, and OnPostSendRequest decides whether
 * the base shows an error.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace CyvoBex.Services
{
    public class UserStatusService : ServiceBase
    {
        /// <summary>
        ///     Gets or sets the default search in app settings.
        /// </summary>
        /// <value>The search option.</value>
        public GlobalData.SearchSettings InitSearchSetting { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether the customer name priority is displayed in search list.
        /// </summary>
        /// <value><c>true</c> if customer name priority; otherwise, <c>false</c>.</value>
        public Boolean InitCustomerNamePrioritySetting { get; set; }

        /// <summary>
        /// Set to ISO on every accepted login reply; no server field feeds it.
        /// </summary>
        public GlobalData.Unit InitMapUnit { get; set; }

        public Boolean InitPDFFlag { get; set; }

        /// <summary>
        /// Together with IsDebugMode this encodes appLogFlg: 0 clears both, 1 sets only this one,
        /// and 2 sets only IsDebugMode.
        /// </summary>
        public Boolean InitDisplayLog { get; set; }

        public Boolean IsDebugMode { get; set; }

        /// <summary>
        /// Held as text produced by double.ToString, which follows the current culture, so 1.5 may
        /// become "1,5" on some devices.
        /// </summary>
        public String InitSearchRangeDistance { get; set; }

        /// <summary>
        /// Filled from machineIconList only in mode 0 or SSO; OnParse only adds to these lists, so
        /// parsing twice on one instance appends a second set.
        /// </summary>
        public List<ImageModel> MachineIconList = new List<ImageModel>();

        public List<ImageModel> AlertLevelMIconList = new List<ImageModel>();


        /// <summary>
        ///     Request modes; the numbers are those of GlobalData.Mode.
        /// </summary>
        public enum GetInfoType
        {
            Login = (int)GlobalData.Mode.Login,
            /// <summary>
            /// Same value as GlobalData.Mode.Start, the mode in which OnParse applies no settings.
            /// </summary>
            CheckAppVersion = (int)GlobalData.Mode.Start,
            GetInfoForLogin = (int)GlobalData.Mode.SSO
        }

        private const string CON_PATH_USERSTATUS = "userStatus";
        /// <summary>
        /// Read from routeGuidanceLockSpeed on an accepted reply; it keeps its previous value when
        /// the key is absent.
        /// </summary>
        public int routeGuidanceLockSpeed;
        public override void OnPostSendRequest(bool showIfError = true)
        {
            // The six listed codes call the base with false. Every other code calls it without an
            // argument, so the base method's own default applies and the caller's showIfError is
            // not passed on.
            if (LastErrorCode != ErrorCode.Succeed_Expire_3
                && LastErrorCode != ErrorCode.Succeed_Expire_7
                && LastErrorCode != ErrorCode.Password_Expire
                && LastErrorCode != ErrorCode.UserID_Password_Wrong
                && LastErrorCode != ErrorCode.Application_Version_Error
                && LastErrorCode != ErrorCode.Selected_Server_Error)
            {
                base.OnPostSendRequest();
                return;
            }
            base.OnPostSendRequest(false);
            
        }

        public override object OnParse(string jsonstring)
        {
            try
            {
                var jsonResponse = JObject.Parse(jsonstring);
                var statusCode = jsonResponse["statusCode"].Value<Int32>();
                // Every status, OK included, is stored in LastErrorCode, and that value is also
                // what OnParse returns on the normal paths.
                LastErrorCode = (ErrorCode) statusCode;
                // An expired SW2 key that comes with a new sw2Token returns ErrorCode.OK at once,
                // while LastErrorCode stays SW2_Key_Expire and no other field is read.
                if (LastErrorCode == ErrorCode.SW2_Key_Expire && jsonResponse["sw2Token"] != null)
                {
                    GlobalData.Sw2Token = jsonResponse["sw2Token"].Value<string>();
                    return ErrorCode.OK;
                }
                if (jsonResponse["sw2StopFlg"] != null)
                {
                    // This runs for every status, before the mode check, and the flag is true only
                    // when the value's text is "1".
                    GlobalData.Sw2DisableFlg = jsonResponse["sw2StopFlg"].Value<string>().Equals("1");
                }

                // parameters holds the request parameters; for Selected_Server_Error or a request
                // without a "mode" entry, nothing more is applied and only the status is returned.
                if (LastErrorCode != ErrorCode.Selected_Server_Error && parameters.ContainsKey("mode"))
                {
                    // The mode is read back from the text BuildParameter stored; a non-numeric
                    // value throws and ends as JSONInvalid.
                    var _mode = (GlobalData.Mode) Convert.ToInt16((string) parameters["mode"]);
                    // In Start mode only the status matters, so no settings, identity fields or
                    // icons are touched.
                    if (_mode != GlobalData.Mode.Start)
                    {
                        //Success or password will expire in 3 or 7 days
                        if ((LastErrorCode == ErrorCode.OK || LastErrorCode == ErrorCode.Succeed_Expire_3 || LastErrorCode == ErrorCode.Succeed_Expire_7))
                        {
                            InitMapUnit = GlobalData.Unit.ISO;
                            if (jsonResponse["kibanSelect"] != null)
                            {
                                // The integer is cast straight to SearchSettings without a range
                                // check; an absent key keeps the previous setting.
                                InitSearchSetting =
                                    (GlobalData.SearchSettings) jsonResponse["kibanSelect"].Value<Int32>();
                            }

                            // These flags are true only when the key exists and equals 1; a
                            // missing key resets them to false rather than keeping the old value.
                            InitCustomerNamePrioritySetting = jsonResponse["customerNamePriority"] != null &&
                                                              jsonResponse["customerNamePriority"].Value<Int32>() == 1;

                            InitPDFFlag = jsonResponse["pdfFlg"] != null && jsonResponse["pdfFlg"].Value<Int32>() == 1;
                            if (jsonResponse["searchRangeDistance"] != null)
                            {
                                InitSearchRangeDistance =
                                    jsonResponse["searchRangeDistance"].Value<double>().ToString();
                            }

                            if (jsonResponse["appLogFlg"] != null)
                            {
                                var appLogType = jsonResponse["appLogFlg"].Value<Int32>();
                                // Values other than 0, 1 or 2 leave both InitDisplayLog and
                                // IsDebugMode as they were.
                                switch (appLogType)
                                {
                                    //No output log
                                    case 0:
                                        InitDisplayLog = false;
                                        IsDebugMode = false;
                                        break;
                                    case 1:
                                        InitDisplayLog = true;
                                        IsDebugMode = false;
                                        break;
                                    //Output by log switch
                                    case 2:
                                        InitDisplayLog = false;
                                        IsDebugMode = true;
                                        break;
                                }
                            }

                            if (jsonResponse["returnMachineFlg"] != null)
                            {
                                GlobalData.returnMachineFlg = jsonResponse["returnMachineFlg"].Value<int>() == 1;
                            }

                            if (jsonResponse["surveyFlg"] != null)
                            {
                                GlobalData.surveyFlg = jsonResponse["surveyFlg"].Value<int>() == 1;
                            }

                            if (jsonResponse["constructionFlg"] != null)
                            {
                                GlobalData.constructionFlg = jsonResponse["constructionFlg"].Value<int>() == 1;
                            }

                            if (jsonResponse["routeGuidanceLockSpeed"] != null)
                            {
                                routeGuidanceLockSpeed = jsonResponse["routeGuidanceLockSpeed"].Value<int>();
                            }
                            
                            GlobalData.AutoSearchFlg = jsonResponse["autoSearchFlg"] != null && jsonResponse["autoSearchFlg"].Value<int>() == 1;
                            // This flag has the inverse sense: it is true when the server sends 0,
                            // and false when it sends 1 or omits the key.
                            GlobalData.Sw2ReportHistorySearchFlg = jsonResponse["sw2ReportHistorySearchFlg"] != null && jsonResponse["sw2ReportHistorySearchFlg"].Value<int>() == 0;

                            if (jsonResponse["cyvobexUserNumber"] != null)
                            {
                                GlobalData.CyvobexUserNumber = jsonResponse["cyvobexUserNumber"].Value<String>();
                            }

                            if (jsonResponse["cyvobexUserId"] != null)
                            {
                                GlobalData.CyvobexUserId = jsonResponse["cyvobexUserId"].Value<String>();
                            }

                            if (jsonResponse["sw2UserNumber"] != null)
                            {
                                GlobalData.Sw2UserNumber = jsonResponse["sw2UserNumber"].Value<String>();
                            }

                            if (jsonResponse["sw2UserId"] != null)
                            {
                                GlobalData.Sw2UserId = jsonResponse["sw2UserId"].Value<String>();
                            }

                            if (jsonResponse["sw2UserAuthority"] != null)
                            {
                                // Also inverted: 0 gives true and any other number gives false; an
                                // absent key keeps the previous value.
                                GlobalData.sw2UserAuthority = jsonResponse["sw2UserAuthority"].Value<int>() == 0;
                            }

                            if (jsonResponse["sw2AppLogFlg"] != null)
                            {
                                // As with sw2UserAuthority, 0 maps to true and any other number to
                                // false.
                                GlobalData.Sw2AppLogFlg = jsonResponse["sw2AppLogFlg"].Value<int>() == 0;
                            }

                            //sw2Token
                            if (jsonResponse["sw2Token"] != null)
                            {
                                GlobalData.Sw2Token = jsonResponse["sw2Token"].Value<string>();
                            }

                            if (jsonResponse["sw2ReportFlg"] != null)
                            {
                                // Compared as text, so only a value whose text is "1" gives true.
                                GlobalData.Sw2ReportFlg =
                                    jsonResponse["sw2ReportFlg"].Value<string>() == "1";
                            }

                            if (jsonResponse["sw2SurveyStatisticsFlg"] != null)
                            {
                                GlobalData.Sw2SurveyStatisticsFlg =
                                    jsonResponse["sw2SurveyStatisticsFlg"].Value<string>() == "1";
                            }

                            // Unlike the other fields, a missing cyvobexToken clears the stored token
                            // to null.
                            GlobalData.CyvobexToken = jsonResponse["cyvobexToken"]?.Value<string>();

                            // default(GlobalData.Mode) is the mode whose underlying value is 0;
                            // the icon lists are read only in that mode or in SSO.
                            if (_mode == default(GlobalData.Mode) || _mode == GlobalData.Mode.SSO)
                            {
                                if (jsonResponse["machineIconList"] != null)
                                {
                                    var _machineIconList = (JArray) jsonResponse["machineIconList"];
                                    if (_machineIconList != null)
                                        foreach (JToken obj in _machineIconList)
                                        {
                                            // A missing iconImage passes null to FromBase64String,
                                            // which throws. The catch then returns null even
                                            // though the GlobalData fields above were already
                                            // written.
                                            MachineIconList.Add(new ImageModel()
                                            {
                                                IconType = obj["iconType"]?.Value<string>(),
                                                Bytes = Convert.FromBase64String(obj["iconImage"]?.Value<string>())
                                            });
                                        }
                                }

                                if (jsonResponse["alertLevelIconList"] != null)
                                {
                                    var jAlertLevelIconList = (JArray) jsonResponse["alertLevelIconList"];
                                    if (jAlertLevelIconList != null)
                                        foreach (JToken obj in jAlertLevelIconList)
                                        {
                                            // The alert level text goes into IconType, so both
                                            // icon lists share the ImageModel shape.
                                            AlertLevelMIconList.Add(new ImageModel()
                                            {
                                                IconType = obj["alertLevel"]?.Value<string>(),
                                                Bytes = Convert.FromBase64String(obj["alertImage"]?.Value<string>())
                                            });
                                        }
                                }
                            }

                            // The accepted status is returned as is, so a Succeed_Expire_3 or
                            // Succeed_Expire_7 reply differs from OK only by this value.
                            return LastErrorCode;
                        }
                    }
                }

                // Reached for statuses that were not accepted, for Start mode and for requests
                // without a mode; the value is the status stored above.
                return LastErrorCode;
            }
            catch (Exception ex)
            {
                // A null result signals a reply that could not be read, as opposed to the
                // ErrorCode values returned above.
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        ///     Build request paramenter
        /// </summary>
        /// <returns>The parameter.</returns>
        public Dictionary<string, string> BuildParameter(int mode, string loginId = null, string password = null,
            string deviceToken = null, string appVersion = null, bool sendDeviceType = false, int deviceLanguage = 0, int? systemFlg = null, string sw2Token = null)
        {
            // Credentials, device token and version are added only when non-null, so a call that
            // passes only mode sends just mode and deviceLanguage.
            var paraemters = new Dictionary<string, string>();
            if (loginId != null)
            {
                paraemters.Add("loginId", loginId);
            }

            if (password != null)
            {
                paraemters.Add("password", password);
            }

            if (deviceToken != null)
            {
                paraemters.Add("deviceToken", deviceToken);
            }

            if (appVersion != null)
            {
                paraemters.Add("appVersion", appVersion);
            }

            paraemters.Add("mode", mode.ToString());
            if (!string.IsNullOrEmpty(sw2Token))
                paraemters.Add("sw2Token", sw2Token);

            // systemFlg is added for SSO, or when it is given while GlobalData lacks either user
            // id. For SSO with systemFlg null, ToString on the empty int? yields "", so the key is
            // sent with an empty value.
            if (mode == (int) GlobalData.Mode.SSO ||
                (systemFlg != null && (string.IsNullOrEmpty(GlobalData.Sw2UserId) ||
                                      string.IsNullOrEmpty(GlobalData.CyvobexUserId))))
            {
                paraemters.Add("systemFlg", systemFlg.ToString());
            }

            // deviceType is "1" on iOS and "2" on Android; any other platform leaves it out even
            // when sendDeviceType is true.
            if (sendDeviceType && (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android))
            {
                paraemters.Add("deviceType", Device.RuntimePlatform == Device.iOS ? "1" : "2");
            }

            paraemters.Add("deviceLanguage", deviceLanguage.ToString());

            return paraemters;
        }

        /// <summary>
        ///     Performs user management on the login authentication processing.
        /// </summary>
        /// <param name="paramenters">User Login Parameters.</param>
        public void GetInfoUserLogin(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            // Path is instance state, so it must be set before Execuse runs.
            Path = CON_PATH_USERSTATUS;
            Execuse(paramenters, callback, false);
        }
    }
}
