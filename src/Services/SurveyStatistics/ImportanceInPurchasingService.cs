/*
 * Turns a survey statistics response into a list of item rows, along with the survey's name and
 * achievement figure, and builds the request parameters for it. A caller gets a dictionary from
 * BuildParameters and passes it to getData, which sets Path and calls the inherited Execuse.
 * OnParse then fills the public fields from the response JSON. OnParse returns a non-null value
 * only when the status is OK and every required field could be read.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
namespace CyvoBex.Services.SurveyStatistics
{
    public class ImportanceInPurchasingService : ServiceBase
    {
        /// <summary>
        /// Endpoint name that getData assigns to Path.
        /// </summary>
        private const String CON_PATH = "sw2ImportanceInPurchasing";

        /// <summary>
        /// Created with the instance, so it is never null even before any parse.
        /// </summary>
        public List<SurveyStatisticModel> surveyServices = new List<SurveyStatisticModel>();
        public String surveyName;
        public int achievementFigures;
        /// <summary>
        /// Set to true when the response has no list or no row with a positive answer count.
        /// </summary>
        public Boolean NoDataDisplay;

        /// <summary>
        /// Returns the boxed status code on success and null on failure, with LastErrorCode holding
        /// the server's code or JSONInvalid.
        /// </summary>
        public override Object OnParse(String jsonString)
        {
            try
            {
                JObject rss = JObject.Parse(jsonString);
                //ステータスコード
                int statusCode = rss["statusCode"].Value<int>();
                // A non-OK status returns before any field is read, so surveyName,
                // achievementFigures and the list keep whatever they held.
                if (statusCode != (int)ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }
                surveyName = rss["surveyName"].Value<string>();
                achievementFigures = rss["achievementFigures"].Value<int>();

                // Only an absent key yields null here; a present non-array value makes the cast
                // throw, and the catch reports JSONInvalid.
                JArray rands = (JArray)rss["importanceInPurchasingList"];
                if (rands != null)
                {
                    foreach (JObject rand in rands)
                    {
                        SurveyStatisticModel surveyService = new SurveyStatisticModel();
                        surveyService.itemNo = rand["itemNo"].Value<string>();
                        // choiceId is read as an integer and stored as text, e.g. 7 becomes "7".
                        surveyService.itemId = rand["choiceId"].Value<int>().ToString();
                        surveyService.item = rand["item"].Value<string>();
                        // choiceCount and answerPercentage are optional; when absent, the model
                        // keeps its own default.
                        if (rand["choiceCount"] != null)
                            surveyService.itemAnswerCount = rand["choiceCount"].Value<int>();
                        if (rand["answerPercentage"] != null)
                            surveyService.answerPercentage = rand["answerPercentage"].Value<double>();
                        // Only a flag of exactly 1 marks free input; 0, 2 or any other number
                        // gives false.
                        surveyService.freeInputFlg = (rand["freeInputFlg"].Value<int>() == 1);
                        surveyServices.Add(surveyService);
                    }
                    // An empty array also lands here, since Exists over no rows is false; counts
                    // of 0 and 0 set the flag, while one row with 3 leaves it as it was.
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
                // Any exception inside the try, not only a JSON syntax error, is reported as
                // JSONInvalid and logged.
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
            // Only null is skipped, so an empty year is still sent as a "year" entry with an empty
            // value.
            if (year != null)
            {
                parameters.Add("year", year.ToString());
            }
            // The device language enum is sent as its integer value in text form.
            parameters.Add("deviceLanguage", ((int)GlobalData.DeviceLanguage).ToString());
            return parameters;
        }
        /// <summary>
        /// Takes a dictionary such as BuildParameters returns, and sets Path to this service's
        /// constant before handing the dictionary to Execuse.
        /// </summary>
        public void getData(ServiceCallback callback, Dictionary<String, String> parameters)
        {
            Path = CON_PATH;
            Execuse(parameters, callback, true);
        }

    }
}
