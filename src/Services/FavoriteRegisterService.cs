/*
 * Sends a favorite flag for a machine on behalf of the current user: BuildParameters assembles the
 * serial number, flag and user ID, registerFavorite aims the shared Path at favoriteRegister and
 * calls Execuse, and OnParse reduces the reply to its status.
 */
using CyvoBex.Commons;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace CyvoBex.Services
{
    public class FavoriteRegisterService : ServiceBase
    {
        private const string CON_PATH = "favoriteRegister";

        /// <summary>
        /// On success the boxed OK status code is returned, so any non-null result means success;
        /// failures return null with LastErrorCode set.
        /// </summary>
        public override object OnParse(string jsonString)
        {
            try
            {
                JObject jo = JObject.Parse(jsonString);
                var statusCode = (int)jo["statusCode"];
                if (statusCode != (int)ErrorCode.OK) // 正常
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }
                return statusCode;
            }
            catch (Exception ex)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                CyvoBex.Commons.Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// favoriteFlg is passed through as its decimal string without any range check.
        /// </summary>
        public Dictionary<string, string> BuildParameters(double serialNumber, int favoriteFlg)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "serialNumber", serialNumber.ToString() },
                { "favoriteFlg", favoriteFlg.ToString() },
                { "userId", GlobalData.UserID }
            };
            return parameters;
        }

        public void registerFavorite(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            Path = CON_PATH;
            this.Execuse(parameters, callback, true);
        }
    }
}
