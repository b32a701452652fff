/*
 * Turns a best-brand statistics response into rows that each carry a summary count, along with the
 * survey id, name and achievement figure, and builds its request parameters. BuildParameters
 * prepares the dictionary, and getServiceCoverHrData sets Path to this service's constant and
 * calls the inherited Execuse. OnParse then fills the public fields. surveyStatistic is replaced
 * at the start of each parse, even one that later fails.
 */
using System;
using System.Collections.Generic;
using System.Web;
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
using Plugin.Media.Abstractions;

namespace CyvoBex.Services.SurveyStatistics
{
    public class ServiceBestBlandService : ServiceBase
    {
        /// <summary>
        /// Endpoint name that getServiceCoverHrData assigns to Path.
        /// </summary>
        private const String CON_PATH = "sw2ServiceBestBland";

        /// <summary>
        /// Filled from the response, not from the surveyId given to BuildParameters.
        /// </summary>
        public int surveyId;
        public String surveyName;
        public int achievementFigures;
        /// <summary>
        /// Set to true when the response has no list or no row with a positive summaryCount.
        /// </summary>
        public Boolean NoDataDisplay;
        public List<SurveyStatisticModel> surveyStatistic = new List<SurveyStatisticModel>();

        /// <summary>
        /// Returns the boxed status code on success, or null with LastErrorCode set on any failure.
        /// </summary>
        public override object OnParse(string jsonString)
        {
           try
            {
                surveyStatistic = new List<SurveyStatisticModel>();

                JObject rss = JObject.Parse(jsonString);
                //ステータスコード
                int statusCode = rss["statusCode"].Value<int>();
                // On a non-OK status, the list is already empty but surveyId, surveyName and
                // achievementFigures keep their earlier values.
                if (statusCode != (int)ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }
                surveyId = rss["surveyId"].Value<int>();
                surveyName = rss["surveyName"].Value<string>();
                achievementFigures = rss["achievementFigures"].Value<int>();

                JArray rands = (JArray)rss["serviceBestBland"];
                if (rands != null)
                {
                    foreach (JObject rand in rands)
                    {
                        // Every field of each row is read without a presence check; itemId and
                        // itemNo arrive as integers and are stored as text, e.g. 12 becomes "12".
                        this.surveyStatistic.Add(new SurveyStatisticModel
                        {
                            freeInputFlg = (rand["freeInputFlg"].Value<int>() == 1),
                            itemId = rand["itemId"].Value<int>().ToString(),
                            itemNo = rand["itemNo"].Value<int>().ToString(),
                            item = rand["item"].Value<string>(),
                            summaryCount = rand["summaryCount"].Value<int>(),
                        });
                    }
                    // summaryCount alone decides the flag: counts of 0 and 0 set it, while a
                    // single count of 2 leaves it as it was.
                    if (!surveyStatistic.Exists(x => x.summaryCount > 0))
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
                // Any exception in the try is logged and reported as JSONInvalid.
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
        public void getServiceCoverHrData(ServiceCallback callback, Dictionary<String, String> parameters)
        {
             Path = CON_PATH;
            Execuse(parameters, callback, true);
        }
    }
}
