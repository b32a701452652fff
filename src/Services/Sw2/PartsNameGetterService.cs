/*
 * Looks up a part's name for a machine through the partsNameGetter endpoint. The name is returned
 * as the result, while the price is recorded on the instance and any refreshed token is stored
 * globally. BuildParameters assembles the query including the caller's token, and GetResult sets
 * the inherited Path and hands the query and callback to Execuse. OnParse overrides the base parse
 * step and returns null with LastErrorCode set on a non-OK status or unreadable JSON.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace CyvoBex.Services.Sw2
{
    public class PartsNameGetterService : ServiceBase
    {
        private const String CON_PATH = "partsNameGetter";
        /// <summary>
        /// Written only by OnParse and only when the reply carries a price, so a reused instance
        /// otherwise keeps the previous call's value.
        /// </summary>
        public int? price;

        /// <summary>
        /// リクエスト電文を作成する
        /// </summary>
        /// <param name="sw2UserId">ユーザID</param>
        /// <param name="sw2Token">ticket</param>
        /// <param name="machineId">車台番号</param>
        /// <param name="partsNo">部品番号</param>
        /// <param name="failureOccurDate">発生日時</param>
        /// <param name="deviceLanguage">UI言語</param>
        /// <returns>電文文字列</returns>
        public Dictionary<string, string> BuildParameters(string sw2UserId, string sw2Token, long machineId, string partsNo,
                                                            DateTime? failureOccurDate, int deviceLanguage)
        {
            return new Dictionary<string, string> {
                {"sw2UserId", sw2UserId},
                {"sw2Token", sw2Token},
                {"machineId", machineId.ToString()},
                {"partsNo", partsNo},
                {"failureOccurDate", failureOccurDate.Value.ToString(SW2_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture)},
                {"deviceLanguage", deviceLanguage.ToString()}
            };
        }

        /// <summary>
        /// 部品名の取得
        /// </summary>
        /// <param name="callback">呼び出し元コールバック</param>
        /// <param name="parameters">パラメータ</param>
        public void GetResult(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            Path = CON_PATH;
            Execuse(parameters, callback, true);
        }

        /**
         * データ取得
         * @param string jsonString
         * @return String : データ
         */
        public override Object OnParse(string jsonString)
        {
            try
            {
                JObject jo = JObject.Parse(jsonString);
                int errCode = (int)jo["statusCode"];
                if (errCode != (int)ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode)errCode;
                    return null;
                }

                // An OK reply without partsName yields an empty string, which stays distinct from
                // the null returned on errors.
                string result = "";
                if (jo["partsName"] != null)
                {
                    result = (string)jo["partsName"];
                }

                if (jo["price"] != null)
                {
                    // A price that cannot convert to int throws after the name is read. The call
                    // then returns null with JSONInvalid, and the token update below is skipped.
                    price = (int?)jo["price"];
                }

                if (jo["newSw2Token"] != null)
                {
                    // アクセストークンの更新
                    GlobalData.Sw2Token = (string)jo["newSw2Token"];
                }
                return result;
            }
            catch (Exception exc)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(exc.Message, exc);
                return null;
            }
        }
    }
}
