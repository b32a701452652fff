/*
 * Sends usage-log requests that carry the current user ID and an operatingStatus of "0" from
 * LogSearchRouter or "1" from LogRouterDirection. Both requests turn off the loading indicator,
 * and errors are never shown. The reply's statusCode is stored as LastErrorCode and returned, and
 * JSONInvalid is recorded when the reply cannot be read.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services
{
    public class GoogleMapApiLog : ServiceBase
    {
        private const String CON_GOOGLE_MAP_API_LOG = "googleMapApiLog";

        public override void OnPostSendRequest(bool showIfError = true)
        {
            // Google API Log ERROR ignore
            base.OnPostSendRequest(false);
        }

        public override object OnParse(string jsonString)
        {
            try
            {
                var obj = JObject.Parse(jsonString);
                var statusCode = obj["statusCode"].Value<int>();
                // Any code, OK or not, is returned as the parse result; null signals an unreadable
                // reply.
                this.LastErrorCode = (ErrorCode)statusCode;
                return this.LastErrorCode;
            }
            catch (Exception ex)
            {
                this.LastErrorCode = ErrorCode.JSONInvalid;
                CyvoBex.Commons.Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        public void LogSearchRouter(ServiceCallback callback)
        {
            this.Path = CON_GOOGLE_MAP_API_LOG;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // The indicator is turned off before Execuse runs.
            this.ShowLoadingIndicator = false;
            parameters.Add("userId", GlobalData.UserID);
            parameters.Add("operatingStatus", "0");
            this.Execuse(parameters, callback, true);
        }

        public void LogRouterDirection(ServiceCallback callback)
        {
            this.Path = CON_GOOGLE_MAP_API_LOG;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            this.ShowLoadingIndicator = false;
            parameters.Add("userId", GlobalData.UserID);
            parameters.Add("operatingStatus", "1");
            this.Execuse(parameters, callback, true);
        }
    }
}
