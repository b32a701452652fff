/*
 * Sends a machine's new management state and reports whether the server accepted it.
 * BuildParameters writes lastUpdateDate in the same format Sw2MachineDetailService parses it, so
 * the value read from a detail reply can be sent back unchanged. RegisterMachineState sets Path
 * and passes the parameters and callback to Execuse. OnParse gives a non-null result on success
 * and null with LastErrorCode set on failure.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Commons;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services.Sw2
{
    /// <summary>
    /// スワロー②　管理状態更新API
    /// </summary>
    public class Sw2ManagementStateRegisterService : ServiceBase
    {
        /// <summary>
        /// Webサービス呼び出しパス
        /// </summary>
        const string CON_PATH = "managementStateRegister";

        /// <summary>
        /// Jsonチェックして、Modelに変換します
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        public override object OnParse(string jsonString)
        {
            try
            {
                JObject data = JObject.Parse(jsonString);
                // Only the status is read. The reply carries no other data this parser uses.
                int statusCode = data["statusCode"].Value<int>();
                if (statusCode != (int)ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }
                else
                {
                    // On success, the current LastErrorCode is returned boxed. It is not
                    // reassigned here, and the result is never null, which is what marks success.
                    return LastErrorCode;
                }
            }
            catch (Exception ex)
            {
                // Malformed JSON or a missing statusCode is logged and reported as JSONInvalid.
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// パラメータ作成します
        /// </summary>
        /// <param name="machineId">機械ID</param>
        /// <param name="managementStateCode">管理状態コード</param>
        /// <param name="lastUpdateDate">更新時の最終更新日時</param>
        /// <param name="deviceLanguage">デバイスの言語種別</param>
        /// <param name="sw2Token">スワロー認証トークン</param>
        /// <returns>パラメータ</returns>
        public Dictionary<string, string> BuildParameters(long machineId, string managementStateCode, DateTime lastUpdateDate, int deviceLanguage, string sw2Token)
        {
            // lastUpdateDate is formatted with the invariant culture and
            // SW2_DATETIME_SECOND_FORMAT_FFFFFF, so device culture settings cannot change the text
            // sent.
            Dictionary<string, string> builder = new Dictionary<string, string>();
            // SWALLOWログインID
            builder.Add("sw2UserId", GlobalData.UserID);
            // 機械ID
            builder.Add("machineId", machineId.ToString());
            // 管理状態コード
            builder.Add("managementStateCode", managementStateCode);
            // 更新時の最終更新日時
            builder.Add("lastUpdateDate", lastUpdateDate.ToString(SW2_DATETIME_SECOND_FORMAT_FFFFFF, System.Globalization.CultureInfo.InvariantCulture));
            // デバイスの言語種別
            builder.Add("deviceLanguage", deviceLanguage.ToString());
            // スワロー認証トークン
            builder.Add("sw2Token", sw2Token);
            return builder;
        }

        /// <summary>
        /// 機械管理状態更新サービス API
        /// </summary>
        /// <param name="callback">サービス共通</param>
        /// <param name="parameters">パラメータ</param>
        public void RegisterMachineState(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            // The path is assigned before Execuse sends the update.
            Path = CON_PATH;
            Execuse(parameters, callback, true);
        }
    }
}
