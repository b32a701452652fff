/*
 * Builds the sw2UserId and documentNo parameters, sends them under the reportDelete path, and
 * reads the JSON reply's statusCode.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace CyvoBex.Services.Sw2
{
    public class ReportDeleteService : ServiceBase
    {
        private const string CON_PATH = "reportDelete";

        public override object OnParse(string jsonString)
        {
            try
            {
                System.Console.WriteLine(jsonString);
                JObject js = JObject.Parse(jsonString);
                // A missing or non-integer statusCode throws here, so the catch sets JSONInvalid.
                int resultCode = js["statusCode"].Value<int>();

                // Any status other than 1000 is stored as the error code, so 1005 becomes
                // (ErrorCode)1005, and null is returned.
                if (resultCode != 1000)
                {
                    LastErrorCode = (ErrorCode)resultCode;
                    return null;
                }
                // On 1000 LastErrorCode is not reset, so this returns whatever it already held.
                return LastErrorCode;
            }
            catch (Exception df)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                CyvoBex.Commons.Log.WriteError(df.Message, df);
                return null;
            }
        }

        public Dictionary<string, string> BuildParameters(String sw2UserId, String documentNo)
        {
            return new Dictionary<string, string>
            {
                { "sw2UserId",  sw2UserId},
                { "documentNo", documentNo}
            };
        }

        public void GetResult(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            Path = CON_PATH;
            Execuse(parameters, callback, true);
        }
    }
}
