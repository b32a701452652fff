/*
 * Turns a chart response into rows of summary name and count, along with the survey id, name and
 * achievement figure, and builds its request parameters. getServiceCoverHrData sets Path to this
 * service's constant and calls the inherited Execuse with a dictionary from BuildParameters.
 * OnParse then fills the public fields. Each parse starts from an empty list with NoDataDisplay
 * false.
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
    public class ServiceCoverHrChartService : ServiceBase
    {
        /// <summary>
        /// Endpoint name that getServiceCoverHrData assigns to Path.
        /// </summary>
        private const String CON_PATH = "sw2ServiceCoverHrChart";

        /// <summary>
        /// Taken from the response, not from the value passed to BuildParameters.
        /// </summary>
        public int surveyId;
        public String surveyName;
        public int achievementFigures;
        public Boolean NoDataDisplay;
        public List<SurveyStatisticModel> surveyStatistic = new List<SurveyStatisticModel>();

        /// <summary>
        /// Returns the boxed status code on success, or null with LastErrorCode set on failure.
        /// </summary>
        public override object OnParse(string jsonString)
        {
            try
            {
                surveyStatistic = new List<SurveyStatisticModel>();
                NoDataDisplay = false;

                JObject rss = JObject.Parse(jsonString);
                //ステータスコード
                int statusCode = rss["statusCode"].Value<int>();
                // The reset has already run, so a non-OK status leaves an empty list, while the
                // survey fields keep their earlier values.
                if (statusCode != (int)ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }
                surveyId = rss["surveyId"].Value<int>();
                surveyName = rss["surveyName"].Value<string>();
                achievementFigures = rss["achievementFigures"].Value<int>();

                // Only an absent key yields null; any other non-array value throws on the cast.
                JArray rands = (JArray)rss["serviceCoverHrChart"];
                if (rands != null)
                {
                    foreach (JObject rand in rands)
                    {
                        // Rows carry only summaryCount and summaryName, both read as integers, so
                        // the other model fields keep their defaults.
                        this.surveyStatistic.Add(new SurveyStatisticModel
                        {
                            summaryCount = rand["summaryCount"].Value<int>(),
                            summaryName = rand["summaryName"].Value<int>(),
                        });
                    }
                    // For example, counts of 0, 3 and 0 leave NoDataDisplay false, while an empty
                    // array or all zeros set it.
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
            // A null or empty year is left out of the request.
            if (!String.IsNullOrEmpty(year))
            {
                parameters.Add("year", year);
            }
            parameters.Add("deviceLanguage", ((int)GlobalData.DeviceLanguage).ToString());
            return parameters;
        }
        /// <summary>
        /// Takes a dictionary such as BuildParameters returns; Path is assigned before Execuse is
        /// called.
        /// </summary>
        public void getServiceCoverHrData(ServiceCallback callback, Dictionary<String, String> parameters)
        {
            Path = CON_PATH;
            Execuse(parameters, callback, true);
        }
    }
}
