/*
 * Turns a maintenance-reason statistics response into item rows, each of which may carry a list of
 * per-competitor answer counts, and builds its request parameters. BuildParameters prepares the
 * dictionary, and getData points Path at this service's constant and calls the inherited Execuse.
 * OnParse then fills surveyName, achievementFigures, surveyServices and NoDataDisplay from the
 * JSON. The list is replaced at the start of every parse, before the status check, so a failed
 * parse leaves it empty.
 */
using System;
using System.Collections.Generic;
using System.Web;
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
namespace CyvoBex.Services.SurveyStatistics
{
    public class MaintenanceReasonService : ServiceBase
    {
        /// <summary>
        /// Endpoint name that getData assigns to Path.
        /// </summary>
        private const String CON_PATH = "sw2MaintenanceReason";

        public String surveyName;
        public int achievementFigures;
        /// <summary>
        /// Set to true when the response has no list, or when no row has a positive choiceCount.
        /// </summary>
        public Boolean NoDataDisplay;
        /// <summary>
        /// Created with the instance and replaced by each OnParse call, so callers should read it
        /// after parsing rather than keep the old reference.
        /// </summary>
        public List<SurveyStatisticModel> surveyServices = new List<SurveyStatisticModel>();

        /// <summary>
        /// Success returns the status code boxed as an object; any failure returns null and records
        /// the reason in LastErrorCode.
        /// </summary>
        public override Object OnParse(string jsonString)
        {
            try
            {
                surveyServices = new List<SurveyStatisticModel>();

                JObject rss = JObject.Parse(jsonString);
                //ステータスコード
                int statusCode = rss["statusCode"].Value<int>();
                // A non-OK status returns after the list is cleared but before the survey fields
                // are read, so those fields keep their earlier values.
                if (statusCode != (int)ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }
                surveyName= rss["surveyName"].Value<string>();
                achievementFigures = rss["achievementFigures"].Value<int>();
                
                // A null here means the key is absent; in that case NoDataDisplay is set and no
                // rows are added.
                JArray rands = (JArray)rss["maintenanceReasonList"];
                if (rands != null)
                {
                    foreach (JObject rand in rands)
                    {
                        SurveyStatisticModel surveyService = new SurveyStatisticModel();
                        surveyService.itemNo = rand["itemNo"].Value<string>();
                        // itemId is read directly as a string, not converted from a number.
                        surveyService.itemId = rand["itemId"].Value<string>();
                        surveyService.item = rand["item"].Value<string>();
                        surveyService.freeInputFlg = (rand["freeInputFlg"].Value<int>() == 1);
                        if (rand["choiceCount"] != null)
                            surveyService.itemAnswerCount = rand["choiceCount"].Value<int>();
                        if (rand["answerPercentage"] != null)
                            surveyService.answerPercentage = rand["answerPercentage"].Value<double>();
                        // Competitor counts are attached only when this key exists; a row without
                        // it gets no list assigned here.
                        if (rand["competitorAnswerCountList"] != null)
                        {
                            JArray competitorLists = (JArray)rand["competitorAnswerCountList"];
                            if (competitorLists != null)
                            {
                                // A new list is made for each row, so rows never share competitor
                                // entries.
                                surveyService.surveyCompetitors = new List<SurveyCompetitorModel>();
                                foreach (JObject competitorList in competitorLists)
                                {
                                    SurveyCompetitorModel surveyCompetitor = new SurveyCompetitorModel();
                                    // Both competitor fields are optional, so an entry may carry
                                    // only a name, only a count, or neither.
                                    if (competitorList["competitorName"] != null)
                                        surveyCompetitor.competitorName = competitorList["competitorName"].Value<string>();
                                    if (competitorList["competitorAnswerCount"] != null)
                                        surveyCompetitor.competitorAnswerCount = competitorList["competitorAnswerCount"].Value<int>();
                                    surveyService.surveyCompetitors.Add(surveyCompetitor);
                               }
                            }
                        }
                        surveyServices.Add(surveyService);
                    }
                    // Answer counts decide the flag and competitor counts do not: a row with
                    // choiceCount 0 and competitor counts of 5 still counts as no data.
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
                // Any exception in the try, including a failed cast of a list or an entry, is
                // reported as JSONInvalid and logged.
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
            // A null or empty year leaves the key out altogether, while sw2UserId and surveyId are
            // always sent.
            if (!String.IsNullOrEmpty(year))
            {
                parameters.Add("year", year);
            }
            // The device language enum goes out as its number in text form.
            parameters.Add("deviceLanguage", ((int)GlobalData.DeviceLanguage).ToString());
            return parameters;
        }

        /// <summary>
        /// Takes a dictionary such as BuildParameters returns; Path is assigned before Execuse is
        /// called with it.
        /// </summary>
        public void getData(ServiceCallback callback, Dictionary<String, String> parameters)
        {
            Path = CON_PATH;
            Execuse(parameters, callback, true);
        }
    }
}
