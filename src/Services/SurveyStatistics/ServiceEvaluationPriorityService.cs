/*
 * Turns a service-evaluation priority response into item rows that each have a priority and a
 * csPoint score, and builds its request parameters. BuildParameters prepares the dictionary, and
 * getData sets Path and calls the inherited Execuse. OnParse then fills surveyName,
 * achievementFigures, surveyServices and NoDataDisplay. The list is replaced at the start of each
 * parse.
 */
using System;
using System.Collections.Generic;
using System.Web;
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
namespace CyvoBex.Services.SurveyStatistics
{
    public class ServiceEvaluationPriorityService : ServiceBase
    {
        /// <summary>
        /// Endpoint name that getData assigns to Path.
        /// </summary>
        private const String CON_PATH = "sw2ServiceEvaluationPriority";

        public List<SurveyStatisticModel> surveyServices = new List<SurveyStatisticModel>();
        public String surveyName;
        public int achievementFigures;
        /// <summary>
        /// Set to true when the response has no list or no row with a positive score.
        /// </summary>
        public Boolean NoDataDisplay;

        /// <summary>
        /// Returns the boxed status code on success, or null with LastErrorCode set to the server
        /// code or JSONInvalid.
        /// </summary>
        public override Object OnParse(string jsonString)
        {
            try {
                surveyServices = new List<SurveyStatisticModel>();

                JObject rss = JObject.Parse(jsonString);
                //ステータスコード
                int statusCode = rss["statusCode"].Value<int>();
                // A non-OK status leaves the list empty but keeps the earlier surveyName and
                // achievementFigures.
                if (statusCode != (int)ErrorCode.OK) {
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }
                surveyName = rss["surveyName"].Value<string>();
                achievementFigures = rss["achievementFigures"].Value<int>();

                // An absent key gives null, and that case sets NoDataDisplay; a non-array value
                // throws on the cast.
                JArray rands = (JArray)rss["serviceEvaluationPriorityList"];
                if (rands != null) {
                    foreach (JObject rand in rands) {
                        SurveyStatisticModel surveyService = new SurveyStatisticModel();
                        // Both itemNo and itemId arrive as integers and are stored as text.
                        surveyService.itemNo = rand["itemNo"].Value<int>().ToString();
                        surveyService.itemId = rand["itemId"].Value<int>().ToString();
                        surveyService.item = rand["item"].Value<string>();
                        // priority and csPoint are optional; an absent value leaves the model
                        // default.
                        if (rand["priority"] != null)
                            surveyService.priority = rand["priority"].Value<double>();
                        if (rand["csPoint"] != null)
                            surveyService.csPoint = rand["csPoint"].Value<double>();
                        surveyServices.Add(surveyService);
                    }
                    // A row counts as data when either score is positive, so priority 0 with
                    // csPoint 2.5 leaves the flag as it was, while all zero or negative scores set
                    // it.
                    if (!surveyServices.Exists(x => x.priority > 0 || x.csPoint > 0))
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
                // Any exception in the try is reported as JSONInvalid and logged.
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
            // A null or empty year is not sent.
            if (!String.IsNullOrEmpty(year))
            {
                parameters.Add("year", year);
            }
            parameters.Add("deviceLanguage", ((int)GlobalData.DeviceLanguage).ToString());
            return parameters;
        }
        /// <summary>
        /// Takes a dictionary such as BuildParameters returns; Path is set before Execuse runs.
        /// </summary>
        public void getData(ServiceCallback callback, Dictionary<String, String> parameters)
        {
            Path = CON_PATH;
            Execuse(parameters, callback, true);
        }
    }
}
