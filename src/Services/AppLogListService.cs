/*
 * Sends the app's operating and error logs to the appLogList endpoint. BuildParameters flattens
 * both logs and the user ID into a string dictionary. sendLog sets the path and hands that
 * dictionary to Execuse with the callback. OnParse reads the response's statusCode.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Commons;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services
{
    public class AppLogListService : ServiceBase
    {
        private const string CON_PATH = "appLogList";
        public override object OnParse(string jsonString)
        {
            try
            {
                // A non-OK statusCode is stored in LastErrorCode and yields null. Malformed JSON
                // throws, and is logged and recorded as JSONInvalid.
                int errorCode = JObject.Parse(jsonString)["statusCode"].Value<int>();
                if (errorCode != (int)ErrorCode.OK)
                {
                    this.LastErrorCode = (ErrorCode)errorCode;
                    return null;
                }
                else { return errorCode; }
            }
            catch (Exception ex)
            {
                this.LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }
        public Dictionary<string, string> BuildParameters(string operatingLog,string errorLog)
        {
            var arrParameters = new Dictionary<string, string>();
            if (operatingLog != null)
            {
                // Platform newlines become single quotes, so each log is sent as one line. A null
                // log is sent as an empty value rather than left out, so both log keys are always
                // present.
                string appOperatingLog = operatingLog.Replace(System.Environment.NewLine, "'");
                arrParameters.Add("appOperatingLog", appOperatingLog);
            }
            else
            {
                arrParameters.Add("appOperatingLog", string.Empty);
            }
            if (errorLog != null)
            {
                string appErrorLog = errorLog.Replace(System.Environment.NewLine, "'");
                arrParameters.Add("appErrorLog", appErrorLog);
            }
            else
            {
                arrParameters.Add("appErrorLog", string.Empty);
            }

            // userId is always added from GlobalData, even when neither log has content.
            arrParameters.Add("userId", GlobalData.UserID);

            return arrParameters;
        }
        public void sendLog(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            this.Path = CON_PATH;
            this.Execuse(parameters, callback, true);
        }
    }
}
