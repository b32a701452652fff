/*
 * Parses a work-list JSON response into a list of Sw2ReportResultModel objects and builds the
 * request parameters for that call. GetResult hands the dictionary from BuildParameters to the
 * inherited Execuse, and OnParse returns the parsed list, or null after recording an error code.
 * Besides the returned list, a successful parse has two side effects: it stores a reissued token
 * in GlobalData.Sw2Token and sets the public worklistResultCount. Each item field is copied only
 * when its key exists, and each item may carry a nested list of step entries.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

using CyvoBex.Commons;
using CyvoBex.Models;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services.Sw2
{
    /// <summary>
    /// 作業リスト取得API
    /// </summary>
    public class ReportWorkListService : ServiceBase
    {
        private const string CON_PATH = "reportWorkList";
        /// <summary>
        /// Set from the response's worklistResultCount on each successful parse, independently of
        /// how many items the returned list holds.
        /// </summary>
        public int worklistResultCount;
        public override object OnParse(string jsonString)
        {
            try
            {
                var jSonObject = JObject.Parse(jsonString);
                // A non-OK status ends parsing before the token or the count is touched, and its
                // numeric value becomes LastErrorCode.
                long statusCode = jSonObject["statusCode"].Value<int>();
                if (statusCode != (int)ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }
                // トークン再発行
                if (jSonObject["newSw2Token"]!=null)
                {
                    // The token is stored before the rest of the body is read, so it is kept even
                    // if a later item fails to parse and the method returns null.
                    GlobalData.Sw2Token = jSonObject["newSw2Token"].Value<string>();
                }

                worklistResultCount = jSonObject["worklistResultCount"].Value<int>();

                List<Sw2ReportResultModel> results = new List<Sw2ReportResultModel>();
                // When workList is absent the method still returns an empty list rather than null,
                // so null alone marks a failed parse.
                if (jSonObject["workList"] != null)
                {
                    foreach (var reportItem in (JArray)jSonObject["workList"])
                    {
                        Sw2ReportResultModel model = new Sw2ReportResultModel();
                        if (reportItem["applyVoteDate"] != null)
                        {
                            // The text must match DATE_FORMAT exactly under the invariant culture.
                            // A mismatch throws FormatException, which discards the whole response
                            // as JSONInvalid.
                            model.applyVoteDate = DateTime.ParseExact(reportItem["applyVoteDate"].Value<string>(), DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                        }

                        if (reportItem["documentNo"] != null)
                        {
                            model.documentNo = reportItem["documentNo"].Value<string>();
                        }

                        if (reportItem["machineId"] != null)
                        {
                            model.machineId = reportItem["machineId"].Value<long>();
                        }

                        if (reportItem["reportType"] != null)
                        {
                            model.reportType = reportItem["reportType"].Value<string>();
                        }

                        if (reportItem["reportName"] != null)
                        {
                            model.reportName = reportItem["reportName"].Value<string>();
                        }

                        if (reportItem["hour"] != null)
                        {
                            // Reading as double? lets an explicit JSON null leave hour null
                            // instead of throwing.
                            model.hour = reportItem["hour"].Value<double?>();
                        }

                        if (reportItem["campaignFlg"] != null)
                        {
                            // Only a value whose string form is exactly "1" gives true. "0", an
                            // empty string or any other text gives false.
                            model.campaignFlg = reportItem["campaignFlg"].Value<string>() == "1";
                        }

                        if (reportItem["reportEditFlg"] != null)
                        {
                            model.reportEditFlg = reportItem["reportEditFlg"].Value<string>() == "1";
                        }
                        if (reportItem["systemTargetFlg"] != null)
                        {
                            model.systemTargetFlg = reportItem["systemTargetFlg"].Value<int>();
                        }
                        // Computed for every item from whatever systemTargetFlg holds after the
                        // optional read above, so historyFlg is true only when that value equals
                        // 1.
                        model.historyFlg = (model.systemTargetFlg == 1);
                        // The response key reportStatus goes to status. Several keys below, such
                        // as currentPreviousStep and currenResponsibleOrgId, also map to
                        // differently named properties, so each key string must match the response
                        // spelling exactly.
                        if (reportItem["reportStatus"] != null)
                        {
                            model.status = reportItem["reportStatus"].Value<string>();
                        }

                        // 追加１
                        if (reportItem["maxStepNumber"] != null)
                        {
                            model.maxStepNumber = reportItem["maxStepNumber"].Value<int>();
                        }

                        // 追加２
                        if (reportItem["currentPreviousStep"] != null)
                        {
                            model.previousStep = reportItem["currentPreviousStep"].Value<int>();
                        }

                        // 追加３
                        if (reportItem["currenResponsibleOrgId"] != null)
                        {
                            model.responsibleOrgID = reportItem["currenResponsibleOrgId"].Value<int>();
                        }

                        // 追加４
                        if (reportItem["loginWfAuthority"] != null)
                        {
                            model.loginWfAuthority = reportItem["loginWfAuthority"].Value<string>();
                        }
                        // 機械ID
                        if (reportItem["machineNumber"] != null)
                        {
                            model.machineNumber = reportItem["machineNumber"].Value<string>();
                        }
                        // 機械番号
                        if (reportItem["scmMachineNumber"] != null)
                        {
                            model.scmMachineNumber = reportItem["scmMachineNumber"].Value<string>();
                        }
                        // 客先
                        if (reportItem["customerName"] != null)
                        {
                            model.customerName = reportItem["customerName"].Value<string>();
                        }
                        // 記入者
                        if (reportItem["drafter"] != null)
                        {
                            model.drafter = reportItem["drafter"].Value<string>();
                        }
                        // 案件名称
                        if (reportItem["matterName"] != null)
                        {
                            model.matterName = reportItem["matterName"].Value<string>();
                        }


                        // ステップリスト
                        if (reportItem["reportStatusList"] != null)
                        {
                            // Each step entry is filled key by key, in the same way as the item
                            // itself. A value that is not an array throws on the cast and fails
                            // the whole parse.
                            JArray reportStatusList = (JArray)reportItem["reportStatusList"];
                            List<ReportStatusListModel> cmdStatusList = new List<ReportStatusListModel>();
                            foreach (var cmdItem in reportStatusList)
                            {
                                ReportStatusListModel item = new ReportStatusListModel();
                                if (cmdItem["step"] != null)
                                {
                                    item.step = cmdItem["step"].Value<int>();
                                }
                                if (cmdItem["responsibleOrgId"] != null)
                                {
                                    item.responsibleOrgId = cmdItem["responsibleOrgId"].Value<int>();
                                }
                                if (cmdItem["previousStep"] != null)
                                {
                                    item.previousStep = cmdItem["previousStep"].Value<int>();
                                }
                                if (cmdItem["wfAuthority"] != null)
                                {
                                    item.wfAuthority =cmdItem["wfAuthority"].Value<string>();
                                }
                                if (cmdItem["wi"] != null)
                                {
                                    item.wi = cmdItem["wi"].Value<int>();
                                }
                                if (cmdItem["rf"] != null)
                                {
                                    item.rf = cmdItem["rf"].Value<int>();
                                }
                                if (cmdItem["orgName"] != null)
                                {
                                    item.orgName = cmdItem["orgName"].Value<string>();
                                }
                                if (cmdItem["wfAuth"] != null)
                                {
                                    item.wfAuth = cmdItem["wfAuth"].Value<string>();
                                }
                                cmdStatusList.Add(item);
                            }
                            // An empty reportStatusList array leaves model.reportStatusList
                            // unassigned, so it keeps the model's default value.
                            if (cmdStatusList.Count > 0)
                            {
                                model.reportStatusList = cmdStatusList;
                            }
                        }
                        
                        results.Add(model);
                    }
                }

                return results;
            }
            catch (Exception ex)
            {
                // Any exception during the walk, whether from a bad cast, a date format or a value
                // conversion, drops all items parsed so far and reports JSONInvalid with the
                // message logged.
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
        public Dictionary<string, string> BuildParameters(string sw2UserId, int sortFlg, int startRecord, int deviceLanguage, string serialNumber, string sw2Token ,string machineType, string reportType, string reportStatus,string documentNo=null)
        {
            // These five entries are always present, and sw2Token is added even when it is null or
            // empty. The remaining arguments are added only when non-null and non-empty. For
            // example, BuildParameters("u1", 0, 0, 1, null, "t", "", "R", null) yields
            // sw2UserId=u1, sortFlg=0, startRecord=0, deviceLanguage=1, sw2Token=t and
            // reportType=R.
            var parameters = new Dictionary<string, string>
            {
                {"sw2UserId", sw2UserId },
                {"sortFlg", sortFlg.ToString()},
                {"startRecord", startRecord.ToString()},
                {"deviceLanguage", deviceLanguage.ToString()},
                {"sw2Token", sw2Token},
            };
            if (!string.IsNullOrEmpty(serialNumber))
            {
                parameters.Add("serialNumber", serialNumber.ToString());
            }

            if (!string.IsNullOrEmpty(machineType))
            {
                parameters.Add("machineType", machineType);
            }

            if (!string.IsNullOrEmpty(reportType))
            {
                parameters.Add("reportType", reportType);
            }

            if (!string.IsNullOrEmpty(reportStatus))
            {
                parameters.Add("reportStatus", reportStatus);
            }
            if (!string.IsNullOrEmpty(documentNo))
            {
                parameters.Add("documentNo", documentNo);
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
