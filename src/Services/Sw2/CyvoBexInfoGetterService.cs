/*
 * Fetches one record for a machine and date from the cyvobexInfoGetter endpoint and maps the
 * top-level JSON fields straight onto a single CyvobexInfoModel. BuildParameters formats machine,
 * date and language into the query. GetResult sets the inherited Path and passes the query and
 * callback to Execuse, and OnParse overrides the base parse step. Errors surface as a null result,
 * with LastErrorCode holding either the server's statusCode or JSONInvalid.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace CyvoBex.Services.Sw2
{
    /// <summary>
    /// Fetches the location and hour-meter data of one machine on one date from the cyvobexInfoGetter
    /// endpoint.
    /// </summary>
    public class CyvoBexInfoGetterService : ServiceBase
    {
        private const string CON_PATH = "cyvobexInfoGetter";

        /**
         * データ取得
         * @param string jsonString
         * @return CyvobexInfoModel : データ
         */
        public override object OnParse(string jsonString)
        {
            try
            {
                JObject jo = JObject.Parse(jsonString);
                // A reply without statusCode throws on this cast and is reported as JSONInvalid.
                var errCode = (int)jo["statusCode"];
                if (errCode != (int)ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode)errCode;
                    return null;
                }

                // Unlike the list services, an OK reply that parses always yields a model here.
                // Every field is optional, so a reply carrying only statusCode gives a model whose
                // fields are all null.
                return new CyvobexInfoModel
                {
                    date = jo["date"] == null ? null : (string)jo["date"],
                    hourMeter = jo["hourMeter"] == null ? null : (double?)jo["hourMeter"],
                    countryCd = jo["countryCd"] == null ? null : (string)jo["countryCd"],
                    countryName = jo["countryName"] == null ? null : (string)jo["countryName"],
                    prefectureCd = jo["prefectureCd"] == null ? null : (string)jo["prefectureCd"],
                    prefectureName = jo["prefectureName"] == null ? null : (string)jo["prefectureName"],
                    county = jo["county"] == null ? null : (string)jo["county"],
                    city = jo["city"] == null ? null : (string)jo["city"],
                    address = jo["address"] == null ? null : (string)jo["address"],
                    deviationDays1 = jo["deviationDays1"] == null ? null : (string)jo["deviationDays1"],
                    deviationDays2 = jo["deviationDays2"] == null ? null : (string)jo["deviationDays2"],
                };
            }
            catch (Exception exc)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(exc.Message, exc);
                return null;
            }
        }

        /**
         * サービスに渡すパラメータ
         * @param machineId 車台番号
         * @param date 日付
         * @param deviceLanguage デバイス言語
         * @return Dictionary<string, string> パラメータ
         */
        public Dictionary<string, string> BuildParameters(long machineId, DateTime date, int deviceLanguage)
        {
            return new Dictionary<string, string> {
                {"machineId", machineId.ToString()},
                {"date", date.ToString(DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture)},
                {"deviceLanguage", deviceLanguage.ToString()}
            };
        }

        /**
        * キー検索
        * @param callback : 呼び出し元コールバック
        * @param parameters : パラメータ
        */
        public void GetResult(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            Path = CON_PATH;
            Execuse(parameters, callback, true);
        }
    }
}
