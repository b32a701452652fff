/*
 * Turns a periodic-inspection statistics response into item rows with answer counts and
 * percentages, and builds its request parameters. The caller gets a parameter dictionary from
 * BuildParameters and hands it to getData, which sets Path and calls the inherited Execuse.
 * OnParse then fills the public fields. Each parse starts from an empty list with NoDataDisplay
 * false.
 */
using System;
using System.Collections.Generic;
using System.Web;
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
namespace CyvoBex.Services.SurveyStatistics
{
    public class PeriodicInspectionService : ServiceBase
    {
        /// <summary>
        /// Endpoint name that getData assigns to Path.
        /// </summary>
        private const String CON_PATH = "sw2PeriodicInspection";

        /// <summary>
        /// Created with the instance and replaced by every OnParse call.
        /// </summary>
        public List<SurveyStatisticModel> surveyServices = new List<SurveyStatisticModel>();
        public String surveyName;
        public int achievementFigures;
        public Boolean NoDataDisplay;

        /// <summary>
        /// Returns the boxed status code on success, or null on failure, with LastErrorCode holding
        /// the server code or JSONInvalid.
        /// </summary>
        public override Object OnParse(string jsonString)
        {
            try
            {
                // Reset so that repeated parses do not pile up rows or keep an earlier
                // no-data view.
                surveyServices = new List<SurveyStatisticModel>();
                NoDataDisplay = false;

                JObject rss = JObject.Parse(jsonString);
                //ステータスコード
                int statusCode = rss["statusCode"].Value<int>();
                // Because the reset runs first, a non-OK status leaves an empty list and
                // NoDataDisplay false, while surveyName and achievementFigures keep their earlier
                // values.
                if (statusCode != (int)ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }
                surveyName = rss["surveyName"].Value<string>();
                achievementFigures = rss["achievementFigures"].Value<int>();

                // An absent key gives null; a value of another kind makes the cast throw, which
                // lands in the catch.
                JArray rands = (JArray)rss["periodicInspectionList"];
                if (rands != null)
                {
                    foreach (JObject rand in rands)
                    {
                        SurveyStatisticModel surveyService = new SurveyStatisticModel();
                        surveyService.itemNo = rand["itemNo"].Value<string>();
                        surveyService.itemId = rand["itemId"].Value<string>();
                        surveyService.item = rand["item"].Value<string>();
                        // Only a flag value of exactly 1 means free input.
                        surveyService.freeInputFlg = (rand["freeInputFlg"].Value<int>() == 1);
                        // In this response the count is named itemAnswerCount rather than
                        // choiceCount; when it is absent, the model default stays.
                        if (rand["itemAnswerCount"] != null)
                            surveyService.itemAnswerCount = rand["itemAnswerCount"].Value<int>();
                        if (rand["answerPercentage"] != null)
                            surveyService.answerPercentage = rand["answerPercentage"].Value<double>();
                        surveyServices.Add(surveyService);
                    }
                    // For example, counts of 0, 0 and 4 leave the flag false, while all zeros or
                    // an empty array set it true.
                    if (!surveyServices.Exists(x => x.itemAnswerCount > 0))
                    {
                        NoDataDisplay = true;
                    }
                }
                else
                {
                    NoDataDisplay = true;
                }
               
                return statusCode;
            }
            catch (Exception e)
            {
                // Every exception in the try maps to JSONInvalid, whatever its cause, and is
                // logged.
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(e.Message, e);
                return null;
            }
        }

        public Dictionary<String, String> BuildParameters(String sw2UserId, int surveyId, string year)
        {
            var parameters = new Dictionary<String, String>{
                {"sw2UserId",sw2UserId},
                {"surveyId",surveyId.ToString()},
            };
            // Null and empty years are both left out of the request.
            if (!String.IsNullOrEmpty(year))
            {
                parameters.Add("year", year);
            }
            parameters.Add("deviceLanguage", ((int)GlobalData.DeviceLanguage).ToString());
            return parameters;
        }
        /// <summary>
        /// Takes a dictionary such as BuildParameters returns, and sets Path before calling
        /// Execuse.
        /// </summary>
        public void getData(ServiceCallback callback, Dictionary<String, String> parameters)
        {
            Path = CON_PATH;
            Execuse(parameters, callback, true);
        }
    }
}
