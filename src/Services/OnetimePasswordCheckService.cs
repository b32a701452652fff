/*
 * Checks a one-time password with the server. The caller sends loginId, oneTimeToken and
 * onetimePass, built by BuildParameter, through GetResult. OnParse returns the mstUserId string on
 * success, and null with LastErrorCode set otherwise.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using CyvoBex.Commons;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services
{
    public class OnetimePasswordCheckService : ServiceBase
    {
        //Path of this service
        private const string SERVICE_PATH = "oneTimeCheck";

        public override void OnPostSendRequest(bool showIfError = true)
        {
            // For a wrong ID or password, or an expired password, the base handler gets false.
            // Every other outcome gets true, and the showIfError argument plays no part in the
            // choice.
            if (LastErrorCode == ErrorCode.UserID_Password_Wrong || LastErrorCode == ErrorCode.Password_Expire)
            {
                base.OnPostSendRequest(false);
            }
            else
            {
                base.OnPostSendRequest(true);
            }
        }

        /// <summary>
        /// Response data From server with json format.
        /// Parse it and return the user id
        /// </summary>
        /// <param name="jsonString">json format string</param>
        /// <returns></returns>
        public override object OnParse(string jsonString)
        {
            try
            {
                //ワンタイムパスワード確認応答
                var jsonResult = JObject.Parse(jsonString);
                var errorCode = (int)jsonResult["statusCode"];

                if (errorCode != (int)ErrorCode.NO_ERROR)
                {
                    LastErrorCode = (ErrorCode)errorCode;
                    return null;
                }

                // Returns null if mstUserId is absent, the same value the error paths return.
                return (string) jsonResult["mstUserId"];

            }
            catch (Exception ex)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }

        }

        /// <summary>
        /// Always exactly three keys. Null arguments are stored as null values, not left out.
        /// </summary>
        public Dictionary<string, string> BuildParameter(string loginId, string oneTimeToken, string onetimePass)
        {

            //Build Params
            var parameters = new Dictionary<string, string>()
            {
                { "loginId", loginId},
                { "oneTimeToken", oneTimeToken},
                {"onetimePass", onetimePass}
            };
            return parameters;
        }

        public void GetResult(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            Path = SERVICE_PATH;

            Execuse(paramenters, callback, true);
        }
    }
}
