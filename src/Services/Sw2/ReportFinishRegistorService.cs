/*
 * Sends a report's completion registration to the service and checks its reply. BuildParameters
 * packs the user id, report id and save flag into a string dictionary. GetResult sets this
 * service's path and passes those parameters with the callback to Execuse. OnParse reads the reply
 * and returns null whenever the status is not OK or the reply cannot be read, recording the cause
 * in LastErrorCode.
 */
using CyvoBex.Commons;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace CyvoBex.Services.Sw2
{
    /// <summary>
    /// 作業完了情報登録サービス
    /// </summary>
    public class ReportFinishRegistorService : ServiceBase
    {
        // 機能アクセスパス
        private const string CON_PATH = "reportFinishRegistor";

        /// <summary>
        /// サービスレスポンス文字列を解析する
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>解析結果</returns>
        public override object OnParse(string jsonString)
        {
            try
            {
                var jObject = JObject.Parse(jsonString);
                // A missing statusCode key or a value that is not numeric throws here and is
                // handled by the catch below.
                var statusCode = jObject["statusCode"].Value<int>();
                if (statusCode != (int)ErrorCode.OK)
                {
                    this.LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }
                // On success the result is the LastErrorCode value as it already stands, because
                // this path does not assign it.
                return LastErrorCode;

            }
            catch (Exception ex)
            {
                // Any failure while parsing, including malformed JSON, is reported as JSONInvalid
                // and logged rather than rethrown.
                this.LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// パラメータ識別子取得
        /// </summary>
        /// <param name="sw2UserId"></param>
        /// <param name="reportId"></param>
        /// <param name="saveFlg"></param>
        public Dictionary<string, string> BuildParameters(string sw2UserId,
                                              string reportId,
                                              string saveFlg)
        {
            return new System.Collections.Generic.Dictionary<string, string>()
            {
                {"sw2UserId", sw2UserId },
                {"reportId", reportId },
                {"saveFlg", saveFlg }
            };
        }

        /// <summary>
        /// サービスにてデータ登録する
        /// </summary>
        /// <param name="callback">コールバッククラス</param>
        /// <param name="parameters">パラメータ</param>
        public void GetResult(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            // パス取得
            this.Path = CON_PATH;

            // サービス利用
            Execuse(parameters, callback, true);
        }
    }
}
