/*
 * Calls the forgotPassword endpoint for a login ID and returns the mail address from the reply.
 * BuildParameter assembles the query, GetInfoForgotPassword sets the shared Path and calls
 * Execuse, and OnParse extracts the address while storing any one-time token in GlobalData.
 * OnPostSendRequest picks the flag it passes to the base class from the current error code.
 */
using CyvoBex.Commons;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace CyvoBex.Services
{
    public class ForgotPasswordService : ServiceBase
    {
        private const string CON_PATH_FORGOTPASSWORD = "forgotPassword";

        /// <summary>
        /// The incoming showIfError is ignored: false is passed for a wrong user ID or password or
        /// a selected-server error, and true for every other code, including OK.
        /// </summary>
        public override void OnPostSendRequest(bool showIfError = true)
        {
            if (LastErrorCode == ErrorCode.UserID_Password_Wrong || LastErrorCode == ErrorCode.Selected_Server_Error)
            {
                base.OnPostSendRequest(false);
            }
            else
            {
                base.OnPostSendRequest(true);
            }
        }
        public override object OnParse(string jsonString)
        {
            try
            {
                // Stays empty when mailAddress is absent, so success yields an empty string rather
                // than null.
                string resulttMess = "";
                JObject jo = JObject.Parse(jsonString);
                var statusCode = (int)jo["statusCode"];
                if (statusCode != (int)ErrorCode.OK) // 正常
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }

                if (jo["mailAddress"] != null)
                {
                    resulttMess = (string)jo["mailAddress"];
                }

                // Overwrites the global token on every successful reply and clears it to null when
                // absent; a failed reply leaves it untouched.
                GlobalData.OneTimeToken = jo["oneTimeToken"] != null ? (string)jo["oneTimeToken"] : null;

                return resulttMess;
            }
            catch (Exception ex)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                CyvoBex.Commons.Log.WriteError(ex.Message, ex);
                return null;
            }
        }
        /// <summary>
        /// loginId and systemFlg are omitted when null; deviceLanguage and mode are always sent and
        /// default to "0".
        /// </summary>
        public Dictionary<string, string> BuildParameter(string loginId = null, int deviceLanguage = 0, int mode = 0, int? systemFlg = null)
        {
            Dictionary<string, string> params0 = new Dictionary<string, string>();

            if (loginId != null)
            {
                params0.Add("loginId", loginId);
            }
            params0.Add("deviceLanguage", deviceLanguage.ToString());
            params0.Add("mode", mode.ToString());

            if (systemFlg != null)
            {
                params0.Add("systemFlg", systemFlg.ToString());
            }

            return params0;
        }
        public void GetInfoForgotPassword(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            Path = CON_PATH_FORGOTPASSWORD;
            this.Execuse(paramenters, callback, true);
        }
    }
}
