/*
 * Requests the action history for one serial number from the applyDateInformation endpoint and
 * turns the JSON reply into a list of ActionModel entries. A caller builds the query with
 * BuildParameters, then passes it with a callback to GetResult, which sets the inherited Path and
 * hands both to the inherited Execuse. OnParse overrides the base parse step. Failures return
 * null, with LastErrorCode set either to the server's statusCode or to JSONInvalid.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CyvoBex.Services.Sw2
{
    public class ApplyDateInformationService : ServiceBase
    {
        private const String CON_PATH = "applyDateInformation";

        /**
        * データ取得
        * @param string jsonString
        * @return List<ActionModel> : データ
        */
        public override Object OnParse(string jsonString)
        {
            try
            {
                JObject jo = JObject.Parse(jsonString);
                // A reply without statusCode makes this cast throw, so it ends in the catch below
                // as JSONInvalid rather than as a server error.
                var errCode = (int)jo["statusCode"];
                if (errCode != (int)ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode)errCode;
                    return null;
                }

                // An OK reply without actionList yields null and leaves LastErrorCode untouched.
                // An empty array yields an empty list, and a value that is not an array fails the
                // cast and is reported as JSONInvalid.
                if (jo["actionList"] != null)
                {
                    JArray jarray = (JArray)jo["actionList"];
                    List<ActionModel> results = new List<ActionModel>();

                    foreach (var json in jarray)
                    {
                        // Keys absent from an entry leave the model's fields at their defaults.
                        ActionModel item = new ActionModel();
                        if (json["actionExecDate"] != null)
                        {
                            // The text must match the inherited SW2_DATETIME_SECOND_FORMAT
                            // exactly. A single mismatching entry throws and discards the whole
                            // list, not just that item.
                            item.actionExecDate = DateTime.ParseExact((string)json["actionExecDate"], SW2_DATETIME_SECOND_FORMAT, CultureInfo.InvariantCulture);
                        }
                        if (json["actionOrgName"] != null)
                        {
                            item.actionOrgName = (string)json["actionOrgName"];
                        }
                        if (json["actionUserName"] != null)
                        {
                            item.actionUserName = (string)json["actionUserName"];
                        }
                        if (json["actionStatus"] != null)
                        {
                            item.actionStatus = (string)json["actionStatus"];
                        }
                        if (json["note"] != null)
                        {
                            item.note = (string)json["note"];
                        }

                        results.Add(item);
                    }
                    return results;
                }
                return null;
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
        * @param sw2UserId : ユーザID
        * @param deviceLanguage : デバイス言語
        * @param serialNumber : シリアル番号
        * @param documentNo : 文書番号
        * @return Dictionary<string, string> パラメータ
        */
        public Dictionary<string, string> BuildParameters(int sw2UserId, int deviceLanguage, long serialNumber, string documentNo)
        {
            Dictionary<string, string> parameter = new Dictionary<string, string> {
                {"sw2UserId", sw2UserId.ToString()},
                {"deviceLanguage", deviceLanguage.ToString()},
                {"serialNumber", serialNumber.ToString()}
            };

            // A null or empty document number is left out of the request entirely rather than sent
            // as an empty value.
            if (!string.IsNullOrEmpty(documentNo))
            {
                parameter.Add("documentNo", documentNo);
            }

            return parameter;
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
