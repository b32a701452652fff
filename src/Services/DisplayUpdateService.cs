/*
 * Sends display settings to the displayUpdate endpoint and reports only whether the reply carried
 * an OK status. BuildParameters assembles the request, and updateDisplay sets Path and passes it
 * to the inherited Execuse.
 */
using CyvoBex.Commons;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace CyvoBex.Services
{
    public class DisplayUpdateService : ServiceBase
    {
        private const string CON_PATH_DISPLAY = "displayUpdate";

        public override object OnParse(string jsonString)
        {
            try
            {
                //Parse text to Json object
                JObject json = JObject.Parse(jsonString);
                int statusCode = (int)json["statusCode"].Value<int>();
                // On success the boxed OK status code is returned instead of a payload. Any other
                // status gives null with that code in LastErrorCode, and text that cannot be
                // parsed gives null with JSONInvalid.
                if (statusCode != (int)ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }
                return statusCode;
            }
            catch (Exception ex)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        public Dictionary<string, string> BuildParameters(string kibanSelect = null, bool customerNamePriority = false, string searchRangeDistance = null, string autoSearchFlg = "1")
        {
            Dictionary<string, string> parameter = new Dictionary<string, string>();
            // userId and unitSelect are always sent, with unitSelect fixed at "0".
            // customerNamePriority is always sent as "1" or "0". With all defaults, the result
            // holds userId, unitSelect "0", customerNamePriority "0" and autoSearchFlg "1".
            parameter.Add("userId", GlobalData.UserID);
            parameter.Add("unitSelect", "0");
            if (!string.IsNullOrEmpty(kibanSelect))
            {
                parameter.Add("kibanSelect", kibanSelect); // Dont send if null
            }

            if (customerNamePriority)
            {
                parameter.Add("customerNamePriority", "1");
            }
            else
            {
                parameter.Add("customerNamePriority", "0");
            }

            if (!string.IsNullOrEmpty(searchRangeDistance))
            {
                parameter.Add("searchRangeDistance", searchRangeDistance); // Dont send if null
            }
            parameter.Add("autoSearchFlg", autoSearchFlg);
            return parameter;
        }

        public void updateDisplay(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            Path = CON_PATH_DISPLAY;
            Execuse(parameters, callback, true);
        }
    }
}
