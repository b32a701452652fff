/*
 * Fetches a page of report history records for the user and converts them into
 * Sw2ReportResultModel objects. BuildParameters packs the sort, paging, language, serial number
 * and token values. GetResult puts the endpoint constant into the inherited Path and calls
 * Execuse. The OnParse override returns the record list and stores the reported total in
 * surveyResultCount. When the reply carries a replacement token, OnParse writes it to
 * GlobalData.Sw2Token, so later code reading that global sees the new value.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
using CyvoBex.Commons;
using System.Globalization;
using static CyvoBex.Commons.Request;

namespace CyvoBex.Services.Sw2
{
    /// <summary>
    /// SW2報告ステータス検索Service
    /// </summary>
    public class Sw2ReportHistoryListService : ServiceBase
    {
        // 照会ページPath
        private const string CON_PATH = "reportHistoryList";

        /// <summary>
        /// 照会件数
        /// </summary>
        public int surveyResultCount;

        /// <summary>
        /// データの解析
        /// </summary>
        public override object OnParse(string jsonString)
        {
            // Any exception inside, including a date that does not match DATE_FORMAT, loses the
            // whole page: the catch records JSONInvalid and returns null rather than a partial
            // list.
            try
            {
                JObject jsonObj = JObject.Parse(jsonString);
                int statusCode = jsonObj["statusCode"].Value<int>();
                if (statusCode != (int)ErrorCode.Success)
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    // The code is stored as the ErrorCode value and null is returned before the
                    // token or the count is read, so a failed reply never changes
                    // GlobalData.Sw2Token.
                    return null;
                }

                // 「sw2Token」が返却される場合はローカルのトークンを更新
                if (jsonObj["newSw2Token"] != null)
                {
                    // The token is updated before any record is parsed, so the update holds even
                    // if a later record fails and the method returns null.
                    GlobalData.Sw2Token = jsonObj["newSw2Token"].Value<string>();
                }

                //// 総取得件数
                surveyResultCount = jsonObj["surveyResultCount"].Value<int>();

                // The list starts empty, so a reply without surveyResultList returns an empty list
                // while surveyResultCount still holds the reported total.
                var sw2ReportResultModelList = new List<Sw2ReportResultModel>();
                if (jsonObj["surveyResultList"] != null)
                {
                    //レコード件数分ループ
                    foreach (JToken root in (JArray)jsonObj["surveyResultList"])
                    {
                        // Every field below is optional: an absent key leaves the property as the
                        // model initializes it, and one model is added per array element whichever
                        // keys it has.
                        var sw2ReportResultModel = new Sw2ReportResultModel();
                        //取消日
                        if (root["applyVoteDate"] != null)
                        {
                            // ParseExact with DATE_FORMAT and the invariant culture makes the
                            // result independent of the device's regional settings, and any other
                            // layout throws FormatException.
                            sw2ReportResultModel.applyVoteDate = DateTime.ParseExact(root["applyVoteDate"].Value<string>(), DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                        }

                        //伝票番号
                        if (root["documentNo"] != null)
                        {
                            sw2ReportResultModel.documentNo = root["documentNo"].Value<string>();
                        }

                        //報告タイプ
                        if (root["reportType"] != null)
                        {
                            sw2ReportResultModel.reportType = root["reportType"].Value<string>();
                        }

                        //報告名
                        if (root["reportName"] != null)
                        {
                            sw2ReportResultModel.reportName = root["reportName"].Value<string>();
                        }

                        // 作業時間
                        if (root["hour"] != null)
                        {
                            // hour is read as a nullable double, so an explicit JSON null gives
                            // null.
                            sw2ReportResultModel.hour = root["hour"].Value<double?>();
                        }

                        // キャンペーン
                        if (root["campaignFlg"] != null)
                        {
                            // Only the value 1, sent as a number or as "1", maps to true; "0",
                            // "true" or any other value gives false.
                            sw2ReportResultModel.campaignFlg = root["campaignFlg"].Value<string>() == "1" ? true : false;
                        }

                        // 編集可能判別
                        if (root["reportEditFlg"] != null)
                        {
                            // The same rule as for campaignFlg applies: 1 or "1" gives true and
                            // everything else gives false.
                            sw2ReportResultModel.reportEditFlg = root["reportEditFlg"].Value<string>() == "1" ? true : false;
                        }

                        // システムターゲットモデル判別
                        if (root["systemTargetFlg"] != null)
                        {
                            sw2ReportResultModel.systemTargetFlg = root["systemTargetFlg"].Value<int>();
                        }

                        //ステータス
                        if (root["reportStatus"] != null)
                        {
                            // The reply key reportStatus fills the model's status property.
                            sw2ReportResultModel.status = root["reportStatus"].Value<string>();
                        }

                        //ログインユーザーのステータスの最終ステップ
                        if (root["maxStepNumber"] != null)
                        {
                            sw2ReportResultModel.maxStepNumber = root["maxStepNumber"].Value<int>();
                        }

                        //上一步
                        if (root["currentPreviousStep"] != null)
                        {
                            // Reply keys and model properties differ in name here:
                            // currentPreviousStep fills previousStep and currenResponsibleOrgId
                            // fills responsibleOrgID.
                            sw2ReportResultModel.previousStep = root["currentPreviousStep"].Value<int>();
                        }

                        //作業会社
                        if (root["currenResponsibleOrgId"] != null)
                        {
                            sw2ReportResultModel.responsibleOrgID = root["currenResponsibleOrgId"].Value<int>();
                        }

                        //ログーイン者の権限
                        if (root["loginWfAuthority"] != null)
                        {
                            sw2ReportResultModel.loginWfAuthority = root["loginWfAuthority"].Value<string>();
                        }

                        //起票者
                        if (root["drafter"] != null)
                        {
                            sw2ReportResultModel.drafter = root["drafter"].Value<string>();
                        }

                        //案件名
                        if (root["matterName"] != null)
                        {
                            sw2ReportResultModel.matterName = root["matterName"].Value<string>();
                        }

                        //ステータス一覧
                        if (root["reportStatusList"] != null)
                        {
                            // The cast throws if reportStatusList is present but is not an array,
                            // which drops the whole page through the catch.
                            JArray statusArray = (JArray)root["reportStatusList"];
                            List<ReportStatusListModel> statusList = new List<ReportStatusListModel>();
                            foreach (var status in statusArray)
                            {
                                var reportStatusList = new ReportStatusListModel();
                                //ステップ
                                if (status["step"] != null)
                                {
                                    // Each step entry leaves absent keys at the model's defaults,
                                    // and wi and rf are read as int values.
                                    reportStatusList.step = status["step"].Value<int>();
                                }
                                //作業会社ID
                                if (status["responsibleOrgId"] != null)
                                {
                                    reportStatusList.responsibleOrgId = status["responsibleOrgId"].Value<int>();
                                }
                                //上一歩
                                if (status["previousStep"] != null)
                                {
                                    reportStatusList.previousStep = status["previousStep"].Value<int>();
                                }
                                //権限
                                if (status["wfAuthority"] != null)
                                {
                                    reportStatusList.wfAuthority = status["wfAuthority"].Value<string>();
                                }
                                //登録日時
                                if (status["wi"] != null)
                                {
                                    reportStatusList.wi = status["wi"].Value<int>();
                                }
                                //状態変更日時
                                if (status["rf"] != null)
                                {
                                    reportStatusList.rf = status["rf"].Value<int>();
                                }
                                //作業会社名
                                if (status["orgName"] != null)
                                {
                                    reportStatusList.orgName = status["orgName"].Value<string>();
                                }

                                //権限
                                if (status["wfAuth"] != null)
                                {
                                    reportStatusList.wfAuth = status["wfAuth"].Value<string>();
                                }
                                // Every status element is added, even one that has none of the
                                // known keys.
                                statusList.Add(reportStatusList);
                            }

                            if (statusList.Count > 0)
                            {
                                // An empty reportStatusList array leaves the model's
                                // reportStatusList untouched, so only a non-empty array replaces
                                // it.
                                sw2ReportResultModel.reportStatusList = statusList;
                            }
                        }

                        sw2ReportResultModelList.Add(sw2ReportResultModel);
                    }
                }

                // Records keep the order of the reply's array.
                return sw2ReportResultModelList;
            }
            catch (Exception ex)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// パラメータを設定します。
        /// </summary>
        /// <returns>パラメータ</returns>
        public Dictionary<string, string> BuildParameters(string sw2UserId,
            int sortFlg,
            int startRecord,
            int deviceLanguage,
            long serialNumber,
            string sw2Token)
        {
            // All six values are always sent, so a null sw2UserId or sw2Token still creates its
            // key with a null value. serialNumber is a long written in decimal, so 1234 becomes
            // "1234".
            var parameters = new Dictionary<string, string>()
            {
                { "sw2UserId", sw2UserId },                                 // SW2ユーザー
                { "sortFlg", sortFlg.ToString() },                          // ソートフラグ
                { "startRecord", startRecord.ToString() },                  // 取得開始位置
                { "deviceLanguage", deviceLanguage.ToString() },            // デバイスの言語設定情報
                { "serialNumber", serialNumber.ToString() },                // シリアル番号
                {"sw2Token", sw2Token }
            };

            return parameters;
        }

        /// <summary>
        /// SW2報告ステータス取得APIを呼出し結果を取得
        /// </summary>
        public void GetResult(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            // The endpoint constant goes into the inherited Path before Execuse runs with the
            // parameters and the callback.
            Path = CON_PATH;
            Execuse(parameters, callback, true);
        }
    }
}
