/*
 * Turns a survey-statistics list response into a Machine whose SurveyList holds one SurveyDetail
 * per entry, and sends the request that fetches it. GetList sets the endpoint path on the instance
 * and passes the parameters from BuildParameter to Execuse. OnParse reads the reply and keeps the
 * reported count in SurveyCount. It signals failure by returning null with LastErrorCode set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services
{
    public class SurveyStatisticsListService : ServiceBase
    {
        private const string CON_PATH_MACHINELIST = "sw2SurveyStatisticsList";

        /// <summary>
        /// Set from surveyStatisticsCount on each parse that gets past the status check; a value of
        /// 0 or less makes OnParse ignore the list and return an empty one.
        /// </summary>
        public int SurveyCount;

        public override object OnParse(string jsonString)
        {
            try
            {
                var machine = new Machine();
                var jsonResponse = JObject.Parse(jsonString);
                var statusCode = jsonResponse["statusCode"].Value<Int32>();
                // Any status other than OK is copied into LastErrorCode and nothing else is read,
                // so callers must treat a null result as failure and check LastErrorCode.
                if (statusCode != (Int32) ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode) statusCode;
                    return null;
                }

                SurveyCount = jsonResponse["surveyStatisticsCount"].Value<Int32>();
                if (SurveyCount > 0)
                {
                    var lstMachine = (JArray) jsonResponse["surveyStatisticsList"];
                    var lstReportDetail = new List<SurveyDetail>();
                    // A positive count with no surveyStatisticsList array still yields an empty
                    // list rather than null.
                    if (lstMachine != null)
                        foreach (JToken machineToken in lstMachine)
                        {
                            var surveyDetail = new SurveyDetail();
                            // surveyId is the only entry field read without a presence check; a
                            // missing one throws, and the catch below turns the whole response
                            // into JSONInvalid.
                            surveyDetail.SurveyId = machineToken["surveyId"].Value<Double>();
                            if (machineToken["surveyName"] != null)
                            {
                                surveyDetail.SurveyName = machineToken["surveyName"].Value<string>();
                            }

                            if (machineToken["inputTo"] != null &&
                                !string.IsNullOrEmpty(machineToken["inputTo"].Value<string>()))
                            {
                                // A Thai device language selects en-US and any other selects the
                                // invariant culture; both use the Gregorian calendar, so parsing
                                // does not follow the device's own culture.
                                surveyDetail.InputTo = DateTime.ParseExact(
                                    machineToken["inputTo"].Value<string>(),
                                    DATETIME_FORMAT,
                                    GlobalData.DeviceLanguage == GlobalData.DeviceLanguages.th
                                        ? new CultureInfo("en-US")
                                        : CultureInfo.InvariantCulture);
                            }

                            if (machineToken["achievementFigures"] != null)
                            {
                                surveyDetail.AchievementFigures =
                                    machineToken["achievementFigures"].Value<Double>();
                            }

                            // True only when the key exists and equals 1; a missing key or any
                            // other number gives false.
                            surveyDetail.detailDispFlg = machineToken["detailDispFlg"] != null && (machineToken["detailDispFlg"].Value<int>() == 1);

                            lstReportDetail.Add(surveyDetail);
                        }

                    machine.SurveyList = lstReportDetail;
                }
                else
                {
                    machine.SurveyList = new List<SurveyDetail>();
                }

                return machine;
            }
            catch (Exception ex)
            {
                // Any parse or conversion failure ends here with null, including a missing
                // statusCode or an inputTo that does not match DATETIME_FORMAT.
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        public Dictionary<string, string> BuildParameter(
            string sw2UserId, int sortFlg = 0, int startRecord = 0,
            int deviceLanguage = 0)
        {
            // Numbers are sent as decimal text; a null sw2UserId is stored as a null value rather
            // than left out.
            return new Dictionary<string, string>()
            {
                {"sw2UserId", sw2UserId},
                {"sortFlg", sortFlg.ToString()},
                {"startRecord", startRecord.ToString()},
                {"deviceLanguage", deviceLanguage.ToString()}
            };
        }

        public void GetList(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            // Path is instance state, so it is assigned before Execuse runs.
            Path = CON_PATH_MACHINELIST;
            Execuse(paramenters, callback, true);
        }
    }
}
