/*
 * Fetches the per-item survey result and reads the reply into public fields on the service
 * instance. A caller builds the query with BuildParameters and passes it to getEvaluationItem,
 * which puts this service's endpoint constant into the inherited Path and calls Execuse. The
 * OnParse override fills surveyId, surveyName, achievementFigures, evaluationLvText,
 * competitorList and SurveyChartList from the reply text and sets NoDataDisplay. OnParse returns
 * the boxed status code on success and null on failure, so callers read the data from the fields,
 * not from the return value.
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
    /// 調査統計 項目別の調査結果Service
    /// </summary>
    public class EvaluationItemService : ServiceBase
    {
        // 調査統計 項目別の調査結果パス
        private const string CON_PATH = "sw2EvaluationItem";

        /// <summary>
        /// 調査Id
        /// </summary>
        public int surveyId;

        /// <summary>
        /// 調査名
        /// </summary>
        public string surveyName;

        /// <summary>
        /// 達成率
        /// </summary>
        public int achievementFigures;

        /// <summary>
        /// 評価ランク表示テキスト
        /// </summary>
        public string evaluationLvText;

        /// <summary>
        /// グラフリスト
        /// </summary>
        public List<SurveyChartListModel> SurveyChartList;

        /// <summary>
        /// コンキュレントリスト
        /// </summary>
        public List<SurveyCompetitorModel> competitorList = new List<SurveyCompetitorModel>();

        /// <summary>
        /// データが存在しないかを判断
        /// </summary>
        public bool NoDataDisplay;

        /// <summary>
        /// データの解析
        /// </summary>
        public override object OnParse(string jsonString)
        {
            // A JSON syntax error, a missing required key such as surveyId or companyId, or a
            // value that cannot be converted throws here and lands in the catch, which records
            // JSONInvalid.
            try
            {
                // The chart list is replaced before the status check, so a failed reply leaves it
                // empty while surveyId, surveyName and the other scalar fields keep the values
                // from the last successful parse.
                this.SurveyChartList = new List<SurveyChartListModel>();

                JObject jsonObj = JObject.Parse(jsonString);

                // リターンコード取得
                int statusCode = jsonObj["statusCode"].Value<int>();
                // 失敗レスポンスの場合
                if (statusCode != (int)ErrorCode.Success)
                {
                    // エラーコードの場合
                    // エラーコードセット
                    LastErrorCode = (ErrorCode)statusCode;
                    // A non-success code is stored as the ErrorCode value and null is returned;
                    // apart from the chart list cleared above, no data field is touched.
                    return null;
                }

                // 調査ID
                this.surveyId = jsonObj["surveyId"].Value<int>();

                // 調査名
                this.surveyName = jsonObj["surveyName"].Value<string>();

                // 達成率
                this.achievementFigures = jsonObj["achievementFigures"].Value<int>();

                // 評価ランク表示テキスト
                if (jsonObj["evaluationLvText"] != null)
                {
                    // When the key is absent the field is not assigned, so it keeps whatever an
                    // earlier parse on this instance set.
                    this.evaluationLvText = jsonObj["evaluationLvText"].Value<string>();
                }

                // コンキュレントリスト
                JArray competitorArr = (JArray)jsonObj["competitorList"];
                this.competitorList = new List<SurveyCompetitorModel>();
                if (competitorArr != null)
                {
                    foreach (JObject obj in competitorArr)
                    {
                        // competitorList is replaced before this loop, so each successful parse on
                        // the same instance holds only the competitors of its own reply.
                        this.competitorList.Add(new SurveyCompetitorModel()
                        {
                            competitorId = obj["competitorId"].Value<int>(),
                            competitorName = obj["competitorName"].Value<string>(),
                        });
                    }
                }

                // グラフリスト
                JArray chartArr = (JArray)jsonObj["chartList"];
                if (chartArr != null)
                {
                    foreach (JObject obj in chartArr)
                    {
                        // itemNo is nullable: a missing key gives null and "itemNo": 3 gives 3,
                        // while the other chart fields are required and throw when absent.
                        SurveyChartListModel item = new SurveyChartListModel()
                        {
                            companyId = obj["companyId"].Value<int>(),
                            itemNo = obj["itemNo"] == null ? null : (int?)obj["itemNo"].Value<int>(),
                            item = obj["item"].Value<string>(),
                            averageEvaluation = obj["averageEvaluation"].Value<double>(),
                            colorEvaluation = obj["colorEvaluation"].Value<int>()
                        };

                        // 選択肢リスト
                        JArray choiceArr = (JArray)obj["choiceList"];
                        if (choiceArr != null)
                        {
                            // choiceList is created only when the entry carries a choiceList
                            // array; otherwise the item's choiceList stays as the model
                            // initializes it.
                            item.choiceList = new List<SurveyChoiceListModel>();

                            foreach (JObject child in choiceArr)
                            {
                                item.choiceList.Add(
                                    new SurveyChoiceListModel()
                                    {
                                        choiceName = child["choiceName"].Value<string>(),
                                        summaryCount = child["summaryCount"].Value<int>(),
                                        choicePercentage = child["choicePercentage"].Value<int>()
                                    });
                            }
                        }

                        this.SurveyChartList.Add(item);
                    }

                    // No data判断
                    if (!this.SurveyChartList.Exists(x => x.averageEvaluation > 0))
                    {
                        // The flag is set when no chart item has a positive averageEvaluation:
                        // averages 0 and 0 set it, averages 0 and 2.5 do not, and an empty
                        // chartList array also sets it because Exists finds nothing.
                        this.NoDataDisplay = true;
                    }
                }
                else
                {
                    // A reply with no chartList key counts as no data as well.
                    this.NoDataDisplay = true;
                }

                // On success the status code itself is returned, and the parsed data lives in the
                // fields above.
                return statusCode;
            }
            catch (Exception ex)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                // The message and exception are logged and null tells the caller the reply could
                // not be read; fields filled before the throw keep the values they had reached.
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
            string dealerId,
            string katashiki,
            string scmModel,
            string applicableUsesCd,
            string year)
        {
            // sw2UserId and surveyId are always sent. Each filter argument is added only when
            // non-empty, so null and "" both leave its key out, and calling with only dealerId set
            // gives sw2UserId, surveyId, dealerId and deviceLanguage.
            var parameters =
                new Dictionary<string, string>
                {
                    { "sw2UserId", sw2UserId }, // SW2ユーザーID
                    { "surveyId", surveyId.ToString() }, // 調査ID
                };

            if (!string.IsNullOrEmpty(dealerId))
            {
                parameters.Add("dealerId", dealerId);  // 地区員別
            }

            if (!string.IsNullOrEmpty(katashiki))
            {
                parameters.Add("katashiki", katashiki);  // 型式別
            }

            if (!string.IsNullOrEmpty(scmModel))
            {
                parameters.Add("scmModel", scmModel);  // 機種別
            }

            if (!string.IsNullOrEmpty(applicableUsesCd))
            {
                parameters.Add("applicableUsesCd", applicableUsesCd);  // 機械使用分類別
            }

            if (!string.IsNullOrEmpty(year))
            {
                parameters.Add("year", year);  // 年
            }

            // The language setting is sent as the integer value of GlobalData.DeviceLanguage, not
            // as its name, and it is added after all filters.
            parameters.Add("deviceLanguage", ((int)GlobalData.DeviceLanguage).ToString()); // デバイスの言語設定情報

            return parameters;
        }

        /// <summary>
        /// 調査統計 項目別の調査結果のAPI呼出
        /// </summary>
        public void getEvaluationItem(
            ServiceCallback callback, Dictionary<string, string> parameters)
        {
            // The endpoint constant goes into the inherited Path before Execuse runs with the
            // built parameters and the callback.
            Path = CON_PATH;
            Execuse(parameters, callback, true);
        }
    }
}
