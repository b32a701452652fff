/*
 * Fetches one page of free-text answers for a survey question and returns them as a list.
 * BuildParameter assembles the query with defaults for the selection and paging values.
 * getDataList puts the endpoint constant into the inherited Path and calls Execuse. The OnParse
 * override stores FreeInputCount, QuestionNo and QuestionName in fields and returns the
 * surveyFreeInputText list, which it also keeps in the field of the same name.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
using CyvoBex.Commons;
using static CyvoBex.Commons.Request;

namespace CyvoBex.Services.SurveyStatistics
{
    /// <summary>
    /// 調査統計 項目毎一覧のService
    /// </summary>
    public class FreeInputListService : ServiceBase
    {
        // パス：調査統計 項目毎自由記入一覧
        private const string CON_PATH_MACHINELIST = "sw2SurveyFreeInputList";

        /// <summary>
        /// questionNo
        /// </summary>
        public string QuestionNo = "";

        /// <summary>
        /// questionName
        /// </summary>
        public string QuestionName = "";

        /// <summary>
        /// freeInputList
        /// </summary>
        public List<surveyFreeInputText> surveyFreeInputText = new List<surveyFreeInputText>();

        /// <summary>
        /// freeInputCount
        /// </summary>
        public int FreeInputCount;

        /// <summary>
        /// データ解析
        /// </summary>
        /// <param name="jsonString">Json</param>
        /// <returns>object</returns>
        public override object OnParse(string jsonString)
        {
            // A parse error, a missing freeInputCount or an unconvertible value throws into the
            // catch, which records JSONInvalid and returns null.
            try
            {
                // Nothing is cleared before the status check, so a failed reply leaves every field
                // as the last successful parse set it.
                JObject jsonObj = JObject.Parse(jsonString);

                // リターンコード取得
                int statusCode = jsonObj["statusCode"].Value<int>();

                // 失敗レスポンスの場合
                if (statusCode != (int)Common.ERROR_CODE.SUCCESS)
                {
                    // エラーコードの場合
                    // エラーコードセット
                    LastErrorCode = (ErrorCode)statusCode;

                    // nullを返す
                    return null;
                }

                if (statusCode != (int)Common.ERROR_CODE.NO_DATA_FOUND)
                {
                    // 項目自由記入総数
                    FreeInputCount = jsonObj["freeInputCount"].Value<int>();

                    //questionNo
                    if (jsonObj["questionNo"] != null)
                    {
                        // QuestionNo and QuestionName start as empty strings and keep their
                        // previous values when the reply omits the key.
                        QuestionNo = jsonObj["questionNo"].Value<string>();
                    }

                    // questionName
                    if (jsonObj["questionName"] != null)
                    {
                        QuestionName = jsonObj["questionName"].Value<string>();
                    }

                    // The entries are read only when the reported total is positive; a total of 0
                    // gives an empty list even if freeInputList is present.
                    if (FreeInputCount > 0)
                    {
                        JArray questions = (JArray)jsonObj["freeInputList"];
                        // A fresh list is created for each reply, so each call returns only the
                        // entries of its own page and nothing from earlier pages on this instance.
                        surveyFreeInputText = new List<surveyFreeInputText>();
                        if (questions != null)
                        {
                            foreach (JToken root in questions)
                            {
                                // 調書自由記入内容リスト
                                var result = new surveyFreeInputText();

                                //freeInputText
                                if (root["freeInputText"] != null && !string.IsNullOrEmpty(root["freeInputText"].Value<string>()))
                                {
                                    // A key that is absent, JSON null or an empty string leaves
                                    // result.freeInputText as the model initializes it.
                                    result.freeInputText = root["freeInputText"].Value<string>();
                                }

                                // Entries without text are still added, so three array elements
                                // always give three list entries.
                                surveyFreeInputText.Add(result);
                            }
                        }
                    }
                    else
                    {
                        surveyFreeInputText = new List<surveyFreeInputText>();
                    }
                }

                // The returned object is the same list held in the surveyFreeInputText field.
                return surveyFreeInputText;
            }
            catch (Exception ex)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// パラメータ設定
        /// </summary>
        /// <param name="sw2UserId">SW2ユーザーId</param>
        /// <param name="surveyId">調査Id</param>
        /// <param name="apiFlg">API呼出し状態判断フラグ</param>
        /// <param name="choiceId">選択肢Id</param>
        /// <param name="startRecord">開始するレコード位置</param>
        /// <param name="year">年</param>
        /// <returns>Dictionary<string, string></returns>
        public Dictionary<string, string> BuildParameter(
           string sw2UserId,
           int surveyId = 0,
           int apiFlg = 0,
           int choiceId = 0,
           int startRecord = 1,
           string year = null)
        {
            // Every argument is sent, defaults included: BuildParameter("u") gives surveyId "0",
            // apiFlg "0", choiceId "0" and startRecord "1" along with sw2UserId and
            // deviceLanguage. Only year is left out when it is null or empty.
            var parameters = new Dictionary<string, string>()
            {
                { "sw2UserId", sw2UserId },                                 // SW2ユーザーId
                { "surveyId", surveyId.ToString() },                        // 調査Id
                { "deviceLanguage", ((int)GlobalData.DeviceLanguage).ToString() }, // デバイスの言語設定情報
                { "apiFlg", apiFlg.ToString() }, // API呼出し状態判断フラグ
                { "choiceId", choiceId.ToString() }, // 選択肢Id
                { "startRecord", startRecord.ToString() }, // 開始するレコード位置
            };

            if (!string.IsNullOrEmpty(year))
            {
                parameters.Add("year", year); // 年
            }

            return parameters;
        }

        /// <summary>
        /// 項目毎自由記入一覧取得の実行
        /// </summary>
        /// <param name="callback">コールバック</param>
        /// <param name="paramenters">パラメータ</param>
        public void getDataList(
            ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            // The endpoint constant goes into the inherited Path before Execuse runs with the
            // given parameters and callback.
            Path = CON_PATH_MACHINELIST;
            Execuse(paramenters, callback, true);
        }
    }
}
