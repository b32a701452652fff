/*
 * Turns a choice-list JSON response into up to six public lists of RComboboxModel entries, and
 * builds the request parameters for the same call. BuildParameters produces the dictionary,
 * GetResult passes it to the inherited Execuse, and OnParse fills the list fields that callers
 * then read, because it returns null on every path. Each array found in the response replaces its
 * list wholesale. A list whose key is absent keeps whatever an earlier parse left in it. A non-OK
 * statusCode or any parsing exception is reported through LastErrorCode rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

using CyvoBex.Commons;
using Newtonsoft.Json;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services.Sw2
{
    /// <summary>
    /// レポート選択肢リスト取得API
    /// </summary>
    public class ReportUnderChoiceList: ServiceBase
    {
        /// <summary>
        /// Value that GetResult assigns to Path before each call.
        /// </summary>
        private const string CON_PATH = "reportUnderChoiceList";

        /// <summary>
        /// Each list field stays null until a response contains its key. Every entry copies the
        /// item's code into both id and code, takes name from the matching name key, and sets
        /// isShow to true.
        /// </summary>
        public List<RComboboxModel> stateList; // 国
        public List<RComboboxModel> cityList; // 県
        public List<RComboboxModel> partsList; // 部位
        public List<RComboboxModel> conditionList; // 不具合状況(クラック・極小クラック)
        public List<RComboboxModel> attachmentCrackList; // ﾌﾟﾘﾝﾄﾋﾟﾝの取付状況
        /// <summary>
        /// Built from integer tpNoId values turned into strings, so an id of 7 is stored as "7" in
        /// both id and code.
        /// </summary>
        public List<RComboboxModel> tpNoList;
        public override object OnParse(string jsonString)
        {
            try
            {
                Console.WriteLine(jsonString);
                var jSonObject = JObject.Parse(jsonString);
                // The status is checked before any list is touched, so a non-OK response leaves
                // all six lists as they were.
                long statusCode = jSonObject["statusCode"].Value<int>();
                if (statusCode != (int)ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }

                ReportChoiceListModel results = new ReportChoiceListModel();
                if (jSonObject["stateList"]!=null)
                {
                    stateList = new List<RComboboxModel>();
                    // The cast to JArray throws if stateList is not an array, which lands in the
                    // catch and reports JSONInvalid. The arrays are read in order, so lists
                    // rebuilt earlier in the same parse keep their new contents when a later one
                    // fails.
                    foreach (var item in (JArray)jSonObject["stateList"])
                    {
                        // The ?. operator leaves id, code or name null when an item lacks that
                        // key, instead of throwing.
                        stateList.Add(new RComboboxModel()
                        {
                            id = item["stateCode"]?.Value<string>(),
                            code = item["stateCode"]?.Value<string>(),
                            name = item["stateName"]?.Value<string>(),
                            isShow = true
                        });
                    }
                }

                if (jSonObject["cityList"] != null)
                {
                    
                    JArray jcityList = (JArray)jSonObject["cityList"];
                    cityList = new List<RComboboxModel>();
                    foreach (var item in jcityList)
                    {
                        cityList.Add(new RComboboxModel()
                        {
                            id = item["cityCode"]?.Value<string>(),
                            code = item["cityCode"]?.Value<string>(),
                            name = item["cityName"]?.Value<string>(),
                            isShow = true
                        });
                    }
                }

                if (jSonObject["partsList"] != null)
                {

                    JArray jpartsList = (JArray)jSonObject["partsList"];
                    partsList = new List<RComboboxModel>();
                    foreach (var item in jpartsList)
                    {
                        partsList.Add(new RComboboxModel()
                        {
                            id = item["partsCode"]?.Value<string>(),
                            code = item["partsCode"]?.Value<string>(),
                            name = item["partsName"]?.Value<string>(),
                            isShow = true
                        });
                    }
                }

                if (jSonObject["conditionList"] != null)
                {

                    JArray jconditionList = (JArray)jSonObject["conditionList"];
                    conditionList = new List<RComboboxModel>();
                    foreach (var item in jconditionList)
                    {
                        conditionList.Add(new RComboboxModel()
                        {
                            id = item["conditionCode"]?.Value<string>(),
                            code = item["conditionCode"]?.Value<string>(),
                            name = item["conditionName"]?.Value<string>(),
                            isShow = true
                        });
                    }
                }


                if (jSonObject["attachmentCrackList"] != null)
                {

                    JArray jattachmentCrackList = (JArray)jSonObject["attachmentCrackList"];
                    attachmentCrackList = new List<RComboboxModel>();
                    foreach (var item in jattachmentCrackList)
                    {
                        attachmentCrackList.Add(new RComboboxModel()
                        {
                            id = item["crackCode"]?.Value<string>(),
                            code = item["crackCode"]?.Value<string>(),
                            name = item["crackName"]?.Value<string>(),
                            isShow = true
                        });
                    }
                }

                if (jSonObject["tpNoList"] != null)
                {

                    JArray jtpNoList = (JArray)jSonObject["tpNoList"];
                    tpNoList = new List<RComboboxModel>();
                    foreach (var item in jtpNoList)
                    {
                        // Because ?. short-circuits the whole chain, a missing tpNoId gives null
                        // rather than "0". A present one is read as int and then formatted as
                        // text.
                        tpNoList.Add(new RComboboxModel()
                        {
                            id = item["tpNoId"]?.Value<int>().ToString(),
                            code = item["tpNoId"]?.Value<int>().ToString(),
                            name = item["tpNoName"]?.Value<string>(),
                            isShow = true
                        });
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                // Any exception, such as a failed JArray cast or value conversion, is recorded as
                // JSONInvalid and logged with its message, and the caller receives null just as
                // for a status error.
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }
        /// <summary>
        /// APIコール用の引数生成
        /// </summary>
        /// <param name="deviceLanguage">言語種別</param>
        /// <returns></returns>
        public Dictionary<string, string> BuildParameters(long machineId, int deviceLanguage, string coutryCode = null, string stateCode = null, string areaCode = null, string partsCode = null, string conditionCode = null)
        {
            // machineId and deviceLanguage are always sent as decimal strings. Each optional code
            // is added only when it is non-null and non-empty, so BuildParameters(12, 1,
            // stateCode: "A") yields machineId=12, deviceLanguage=1, stateCode=A. Every key is
            // added at most once, so Add never meets a duplicate.
            var parameters = new Dictionary<string, string>
            {
                {"machineId", machineId.ToString() },
                {"deviceLanguage", deviceLanguage.ToString()}
            };
            if (!string.IsNullOrEmpty(coutryCode))
            {
                parameters.Add("coutryCode", coutryCode);
            }

            if (!string.IsNullOrEmpty(stateCode))
            {
                parameters.Add("stateCode", stateCode);
            }

            if (!string.IsNullOrEmpty(areaCode))
            {
                parameters.Add("areaCode", areaCode);
            }

            if (!string.IsNullOrEmpty(partsCode))
            {
                parameters.Add("partsCode", partsCode);
            }

            if (!string.IsNullOrEmpty(conditionCode))
            {
                parameters.Add("conditionCode", conditionCode);
            }
            return parameters;

        }

        /// <summary>
        /// コール開始
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="callback"></param>
        public void GetResult(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            // Path is assigned from CON_PATH on every call, and then the parameters and callback
            // go to the inherited Execuse with true as its third argument.
            Path = CON_PATH;
            Execuse(parameters, callback, true);
        }
    }
}
