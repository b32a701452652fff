/*
 * Fetches the initial option data for the machine search screen and parses the JSON reply into
 * combobox lists and three display flags. A caller builds the request with BuildParameters, then
 * passes it to getModelList, which sets the shared Path and calls Execuse with the given callback.
 * OnParse fills the public list and flag fields on this instance and returns only ScmModelList.
 * The other lists are read from the instance afterwards. A non-zero statusCode or any parsing
 * exception sets LastErrorCode and returns null instead.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services
{
    /// <summary>
    /// Holds the parsed search options in public fields. The lists are only ever appended to, so
    /// parsing twice on one instance adds a second copy of every entry.
    /// </summary>
    public class MachineSearchInfoService : ServiceBase
    {
        //Path of this service

        //定数定義
        /// <summary>
        /// 機械情報検索初期情報取得API接続パス
        /// </summary>
        private const string CON_PATH = "machineSearchInfo";

        //機種リスト
        public List<ComboboxModel> ScmModelList = new List<ComboboxModel>();

        //統括部リスト
        public List<ComboboxModel> ToukatsubuList = new List<ComboboxModel>();

        //拠点リスト
        public List<ComboboxModel> KyotenList = new List<ComboboxModel>();

        //代理店リスト
        public List<ComboboxModel> DealerList = new List<ComboboxModel>();

        //サービス工場リスト
        public List<ComboboxModel> ServiceKoujyouList = new List<ComboboxModel>();

        //Rpリスト
        public List<ComboboxModel> RpList = new List<ComboboxModel>();

        //顧客登録名リスト
        public List<ComboboxModel> CustomerManagementNameList = new List<ComboboxModel>();

        //代理店名表示フラグ
        public string DealerNameFlg = string.Empty;

        //顧客名表示フラグ
        public string CustomerNameFlg = string.Empty;

        //顧客情報表示フラグ
        public string CustomerInfoFlg = string.Empty;


        /// <summary>
        /// Response data From server with json format.
        /// Parse it, fill the search lists and return the model list
        /// </summary>
        /// <param name="jsonString">json format string</param>
        /// <returns></returns>
        public override object OnParse(string jsonString)
        {
            // Any exception inside the block is caught below and reported as
            // ErrorCode.JSONInvalid. This covers malformed JSON, a failed JToken cast and an array
            // element of the wrong shape.
            try
            {
                var jsonResult = JObject.Parse(jsonString);
                var errorCode = (int)jsonResult["statusCode"];
                // A statusCode other than NO_ERROR is stored as LastErrorCode and the lists are
                // left untouched. Every key after this point is optional.
                if (errorCode != (int)ErrorCode.NO_ERROR)
                {
                    LastErrorCode = (ErrorCode)errorCode;
                    return null;
                }
                // Each array element is a bare value, not an object, so its string form serves as
                // both id and name. For example, a value of "X1" becomes InfoId "X1" and InfoName
                // "X1" with a checkbox.
                var jScmModelList = (JArray)jsonResult["scmModelList"];
                if (jScmModelList != null)
                {
                    foreach (JToken jScm in jScmModelList)
                    {
                        ScmModelList.Add(new ComboboxModel()
                        {
                            haveCheckBox = true,
                            InfoName = jScm.ToString(), InfoId = jScm.ToString(), IsSelected = false
                        });
                    }
                }

                // 代理店名表示フラグ
                if (jsonResult["dealerNameFlg"] != null)
                {
                    // A flag keeps its previous value, string.Empty on a fresh instance, whenever
                    // its key is absent from the reply.
                    DealerNameFlg = (string) jsonResult["dealerNameFlg"];
                }

                // 顧客名表示フラグ
                if (jsonResult["customerNameFlg"] != null)
                {
                    CustomerNameFlg = (string) jsonResult["customerNameFlg"];
                }

                // 顧客情報表示フラグ
                if (jsonResult["customerInfoFlg"] != null)
                {
                    CustomerInfoFlg = (string) jsonResult["customerInfoFlg"];
                }

                //Parser JSON to Object
                //統括部リスト
                var jrToukatsubuList = (JArray)jsonResult["toukatsubuList"];
                if (jrToukatsubuList != null)
                {
                    // The foreach casts each element to JObject, so a non-object element throws
                    // and the whole parse ends in the catch. A missing code or name field yields a
                    // null InfoId or InfoName.
                    foreach (JObject jrToukatsubu in jrToukatsubuList)
                    {
                        ToukatsubuList.Add(new ComboboxModel()
                        {
                            InfoId = jrToukatsubu["toukatsubuCd"] != null ? (string)jrToukatsubu["toukatsubuCd"] : null,
                            InfoName = jrToukatsubu["toukatsubuName"] != null ? (string)jrToukatsubu["toukatsubuName"] : null
                        });
                    }
                }

                //拠点リスト
                var jrKyotenList = (JArray)jsonResult["kyotenList"];
                if (jrKyotenList != null)
                {
                    foreach (JObject jrKyoten in jrKyotenList)
                    {
                        KyotenList.Add(new ComboboxModel
                        {
                            InfoId = jrKyoten["kyotenCd"] != null ? (string)jrKyoten["kyotenCd"] : null,
                            InfoName = jrKyoten["kyotenName"] != null ? (string)jrKyoten["kyotenName"] : null
                        });
                    }
                }

                //代理店リスト
                var jrDealerList = (JArray)jsonResult["dealerList"];
                if (jrDealerList != null)
                {
                    foreach (JObject jrDealer in jrDealerList)
                    {
                        DealerList.Add(new ComboboxModel()
                        {
                            InfoId = jrDealer["dealerCd"] != null ? (string)jrDealer["dealerCd"] : null,
                            InfoName = jrDealer["dealerName"] != null ? (string)jrDealer["dealerName"] : null
                        });
                    }
                }

                //サービス工場リスト
                var jrServiceKoujyouList = (JArray)jsonResult["serviceKoujyouList"];
                if (jrServiceKoujyouList != null)
                {
                    foreach (JObject jrServiceKoujyou in jrServiceKoujyouList)
                    {
                        ServiceKoujyouList.Add(new ComboboxModel()
                        {
                            InfoId = jrServiceKoujyou["serviceKoujyouCd"] != null
                                ? (string)jrServiceKoujyou["serviceKoujyouCd"]
                                : null,
                            InfoName = jrServiceKoujyou["serviceKoujyouName"] != null
                                ? (string)jrServiceKoujyou["serviceKoujyouName"]
                                : null
                        });
                    }
                }

                // rpリスト
                var jRpList = (JArray)jsonResult["maintainecePartItemList"];
                // RpList is filled from the "maintainecePartItemList" key. Like the model list,
                // its entries carry checkboxes and use each value as both id and name.
                if (jRpList != null)
                {
                    foreach (JToken jObj in jRpList)
                    {
                        RpList.Add(new ComboboxModel()
                        {
                            haveCheckBox = true,
                            InfoName = jObj.ToString(),
                            InfoId = jObj.ToString(),
                        });
                    }
                }

                // 顧客登録名リスト
                var jCustomerNameList = (JArray) jsonResult["customerNameList"];
                if (jCustomerNameList != null)
                {
                    foreach (JToken jObj in jCustomerNameList)
                    {
                        CustomerManagementNameList.Add(new ComboboxModel()
                        {
                            InfoId = jObj.ToString(),
                            InfoName = jObj.ToString()
                        });
                    }
                }

                // Only the model list is returned to the callback path. Callers needing the other
                // lists or flags must read them from this instance.
                return ScmModelList;
            }
            catch (Exception ex)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }

        }

        /// <summary>
        /// Always sends userId, deviceLanguage as the enum's integer value, and
        /// customerNamePriority as "1" or "0" taken from GlobalData. paverOnlyFlg is added only
        /// when the argument is true, so with the default false the dictionary has three entries.
        /// </summary>
        public Dictionary<string, string> BuildParameters(bool paverOnlyFlg = false)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("userId", GlobalData.UserID);
            //デバイス言語
            parameters.Add("deviceLanguage", ((int)GlobalData.DeviceLanguage).ToString());

            if (paverOnlyFlg == true)
            {
                //舗装機種のみ
                parameters.Add("paverOnlyFlg", "1");
            }

            if (GlobalData.CustomerNamePrioritySetting)
            {
                // 顧客登録名 or 車名.顧客登録名表示名優先設定フラグ 1:ON
                parameters.Add("customerNamePriority", "1");
            }
            else
            {
                // 顧客登録名 or 車名.顧客登録名表示名優先設定フラグ 0:OFF
                parameters.Add("customerNamePriority", "0");
            }

            return parameters;
        }

        public void getModelList(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            // Path is shared state on the base service and is set here before Execuse runs, so the
            // request goes to "machineSearchInfo".
            Path = CON_PATH;

            Execuse(parameters, callback, true);
        }
    }
}
