/*
 * Sends a login info check to the "ssoParameterCheck" path and reads back a login id. A caller
 * builds the map with BuildParameter and passes it with a callback to checkParam. ServiceBase
 * sends it in the background, runs OnParse, and hands the callback the id string or null together
 * with LastErrorCode. Errors reach only the log and the callback, never a dialog.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Models;
using CyvoBex.Commons;
using Newtonsoft.Json.Linq;
using CyvoBex.Resources;

namespace CyvoBex.Services
{
    public class SSoCheckInputParamService : ServiceBase
    {
        #region Parameters
        private const string CON_PATH_SURVEY_SERVICES_DETAIL = "ssoParameterCheck";

        #endregion

        public override void OnPostSendRequest(bool showIfError = true)
        {
            // Passing false stops the base from showing an error dialog; it still closes the
            // loading indicator and logs the error.
            base.OnPostSendRequest(false);
        }
        public override object OnParse(string jsonString)
        {
            try
            {
                JObject jsonObject = JObject.Parse(jsonString);
                int statusCode = jsonObject["statusCode"].Value<int>();
                LastErrorCode = ErrorCode.OK;
                // Any nonzero statusCode is cast straight to ErrorCode, and the login id is not
                // read.
                if (statusCode != (int)ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }             
                string loginId = jsonObject["loginId"].Value<string>(); // login id for sw2 app
                return loginId;
            }
            catch (Exception e)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(e.Message, e);
                return null;
            }
        }

        public Dictionary<string, string> BuildParameter(string loginInfo, string apName = null)
        {
            Dictionary<string, string> parameter = new Dictionary<string, string>
            {
                {"loginInfo", loginInfo},
                {"apName", apName}
            };
            return parameter;
        }

        public void checkParam(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            this.Path = CON_PATH_SURVEY_SERVICES_DETAIL;
            // The SW2 API is switched off for this call, so it always goes to the CyvoBex base URL.
            Execuse(paramenters, callback, false);
        }
    }
}
