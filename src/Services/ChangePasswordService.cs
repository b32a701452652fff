/*
 * Requests a password change from the changePassword endpoint. BuildParameter gathers only the
 * supplied fields into a request dictionary. GetInfoChangePassword sets the path and passes that
 * dictionary to Execuse. OnParse stores the response's statusCode in LastErrorCode.
 * OnPostSendRequest picks the flag that ServiceBase receives for error display.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Commons;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services
{
    public class ChangePasswordService : ServiceBase
    {
        private const string CON_PATH_CHANGEPASSWORD = "changePassword";

        public override void OnPostSendRequest(bool showIfError = true)
        {
            // The base method gets false for these three codes and true for every other code. The
            // showIfError argument passed in is ignored.
            if (this.LastErrorCode == ErrorCode.UserID_Password_Wrong || this.LastErrorCode == ErrorCode.Selected_Server_Error || this.LastErrorCode == ErrorCode.Password_Valid_Error)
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
                int errorCode = JObject.Parse(jsonString)["statusCode"].Value<int>();
                // Any status is cast and returned as an ErrorCode, OK or not, so the result is the
                // code itself rather than null. Only unparsable JSON gives null, with
                // LastErrorCode set to JSONInvalid.
                this.LastErrorCode = (ErrorCode)errorCode;
                return this.LastErrorCode;
            }
            catch (Exception ex)
            {
                this.LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }
        /// <summary>
        /// Every argument is optional. A field is added only when it is non-null, so callers send
        /// just the fields a request needs. For example, systemFlg 1 is sent as the string "1".
        /// </summary>
        public Dictionary<string, string> BuildParameter(string loginId = null, string passwordOld = null, string passwordNew = null, int? systemFlg = null, string mstUserId = null)
        {
            Dictionary<string, string> arrParameters = new Dictionary<string, string>();

            if (loginId != null)
            {
                arrParameters.Add("loginId", loginId);
            }

            if (passwordOld != null)
            {
                arrParameters.Add("passwordOld", passwordOld);
            }

            if (passwordNew != null)
            {
                arrParameters.Add("passwordNew", passwordNew);
            }

            if (systemFlg != null)
            {
                arrParameters.Add("systemFlg", systemFlg.ToString());
            }

            // mstUserId is left out when it is empty as well as when it is null. The other string
            // fields are added even when empty.
            if (!string.IsNullOrEmpty(mstUserId))
            {
                arrParameters.Add("mstUserId", mstUserId);
            }

            return arrParameters;
        }

        public void GetInfoChangePassword(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            this.Path = CON_PATH_CHANGEPASSWORD;
            this.Execuse(paramenters, callback, true);
        }
    }
}
