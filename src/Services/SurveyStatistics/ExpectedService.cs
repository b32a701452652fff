/*
 * Fetches the desired-work survey statistics and reads the reply into public fields.
 * BuildParameters prepares the query, and getData puts this service's endpoint constant into the
 * inherited Path and calls Execuse. The OnParse override fills surveyName, achievementFigures and
 * the surveyServices list and sets NoDataDisplay; it returns the status code on success and null
 * on any failure.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Models;
using CyvoBex.Commons;
using Newtonsoft.Json.Linq;
using static CyvoBex.Commons.Request;

namespace CyvoBex.Services.SurveyStatistics
{
    /// <summary>
    /// 調査統計 希望する作業のService
    /// </summary>
    public class ExpectedService : ServiceBase
    {
        // 調査統計 希望する作業パス
        private const string CON_PATH = "sw2ExpectedService";

        /// <summary>
        /// リストに入っている調査
        /// </summary>
        public List<SurveyStatisticModel> surveyServices = new List<SurveyStatisticModel>();

        /// <summary>
        /// 調査名
        /// </summary>
        public string surveyName;

        /// <summary>
        /// 達成率
        /// </summary>
        public int achievementFigures;

        /// <summary>
        /// データが存在しないかを判断
        /// </summary>
        public bool NoDataDisplay;

        /// <summary>
        /// データの解析
        /// </summary>
        public override object OnParse(string jsonString)
        {
            // surveyServices is replaced before the status check, so a failed reply leaves it
            // empty while surveyName and achievementFigures keep the values from an earlier parse.
            try
            {
                // リストの初期化
                this.surveyServices = new List<SurveyStatisticModel>();

                JObject jsonObj = JObject.Parse(jsonString);

                // リターンコード取得
                int statusCode = jsonObj["statusCode"].Value<int>();
                // 失敗レスポンスの場合
                if (statusCode != (int)ErrorCode.Success)
                {
                    // エラーコードの場合
                    // エラーコードセット
                    LastErrorCode = (ErrorCode)statusCode;
                    // The non-success code is kept as the ErrorCode value for the caller to
                    // inspect.
                    return null;
                }

                // 調査名
                this.surveyName = jsonObj["surveyName"].Value<string>();

                // 達成率
                this.achievementFigures = jsonObj["achievementFigures"].Value<int>();

                // サービスリスト
                JArray chartArr = (JArray)jsonObj["expectedServiceList"];
                if (chartArr != null)
                {
                    // Each entry needs itemNo, choiceId and item, and a missing one throws into
                    // the catch. choiceId is read as an int and stored as text, so 7 becomes "7".
                    foreach (JObject obj in chartArr)
                    {
                        //// リストに入っている調査
                        SurveyStatisticModel item = new SurveyStatisticModel();

                        //回答に対応する質問番号
                        item.itemNo = obj["itemNo"].Value<string>();

                        //選択肢Id
                        item.itemId = obj["choiceId"].Value<int>().ToString();

                        //選択肢名
                        item.item = obj["item"].Value<string>();

                        //回答数
                        if (obj["choiceCount"] != null)
                        {
                            // A missing choiceCount leaves itemAnswerCount as the model
                            // initializes it, and this value alone decides NoDataDisplay below.
                            item.itemAnswerCount = obj["choiceCount"].Value<int>();
                        }

                        //回答率
                        if (obj["answerPercentage"] != null)
                        {
                            // answerPercentage is optional and read as a double, so 12.5 stays
                            // 12.5.
                            item.answerPercentage = obj["answerPercentage"].Value<double>();
                        }

                        this.surveyServices.Add(item);
                    }

                    //データがない場合
                    if (!this.surveyServices.Exists(x => x.itemAnswerCount > 0))
                    {
                        // No data means no entry has a positive answer count: counts 0 and 0 set
                        // the flag, counts 0 and 4 do not, and an empty expectedServiceList array
                        // sets it too.
                        this.NoDataDisplay = true;
                    }
                }
                else
                {
                    // A reply without expectedServiceList also counts as no data.
                    this.NoDataDisplay = true;
                }

                return statusCode;
            }
            catch (Exception ex)
            {
                // Any parse or conversion exception is logged and reported as JSONInvalid with a
                // null result.
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// パラメータの設定
        /// </summary>
        public Dictionary<string, string> BuildParameters(
            string sw2UserId,
            int surveyId,
            string year)
        {
            // sw2UserId and surveyId are always sent and year only when non-empty; deviceLanguage
            // is added last as the numeric value of GlobalData.DeviceLanguage.
            var parameters =
                new Dictionary<string, string>
                {
                    { "sw2UserId", sw2UserId }, // SW2ユーザーId
                    { "surveyId", surveyId.ToString() }, // 調査Id
                };
            if (!string.IsNullOrEmpty(year))
            {
                parameters.Add("year", year);  // 年
            }

            parameters.Add("deviceLanguage", ((int)GlobalData.DeviceLanguage).ToString()); // デバイスの言語設定情報

            return parameters;
        }

        /// <summary>
        /// 調査統計 希望する作業のAPI呼出
        /// </summary>
        public void getData(
            ServiceCallback callback,
            Dictionary<string, string> parameters)
        {
            Path = CON_PATH;
            Execuse(parameters, callback, true);
        }
    }
}
