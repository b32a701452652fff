/*
 * Loads one survey's detail from the "sw2SurveyDetail" path into public fields. BuildParameter
 * makes the request map, and SearchSurveyDetailService sends it through ServiceBase with the SW2
 * base allowed. OnParse then runs on the background thread: it fills the header fields and
 * position choices, and builds QuestionList with each question's choices and given answers, which
 * becomes the callback's result. A key missing from the reply leaves the matching field as an
 * earlier parse on the same instance set it, except SurveyDate, which falls back to today.
 */
using System;
using CyvoBex.Models;
using System.Collections.Generic;
using CyvoBex.Commons;
using Newtonsoft.Json.Linq;
using CyvoBex.Resources;
using Xamarin.Forms;
using System.Globalization;

namespace CyvoBex.Services
{
    public class SurveyDetailService : ServiceBase
    {
        #region params
        private const string CON_PATH_SURVEY_SERVICES_DETAIL = "sw2SurveyDetail";

        /// <summary>
        /// Rebuilt only when the reply has "questionList". OnParse returns it, so without that key
        /// the callback gets an earlier list or null.
        /// </summary>
        public List<QuestionModel> QuestionList;
        /// <summary>
        /// True by default and when editableFlg is 0; any other value makes it false.
        /// </summary>
        public bool enableEdit = true;
        /// <summary>
        /// Follows the same rule with saveFlg: 0 gives true, anything else false.
        /// </summary>
        public bool isTempSave = true;
        public DateTime SurveyDate;
        public string KigyoName;
        public string AnswerUser;
        public string Position;
        public string positionOther;
        /// <summary>
        /// Nullable, so a JSON null hourMeter reads as null rather than failing.
        /// </summary>
        public double? HourMeter;
        public List<ChoiceModel> PositionList;
        public int questionCount;
        public string surveyName;
        
        #endregion
        public override object OnParse(string jsonString)
        {
            try
            {
                QuestionModel questionModel = new QuestionModel();
                JObject jsonObject = JObject.Parse(jsonString);
                int statusCode = jsonObject["statusCode"].Value<int>();
                // A nonzero statusCode is cast to ErrorCode and stops the parse before any field
                // changes; Execuse has already reset LastErrorCode to OK.
                if (statusCode != (int)ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }
                // Casting to object makes this a plain reference test for an absent key. A key
                // present with JSON null still passes it and goes on to Value<T>().
                if((object)jsonObject["editableFlg"] != null)
                {
                    enableEdit = jsonObject["editableFlg"].Value<int>() == 0 ? true : false;
                }
                
                // sw2 survey header info
                if ((object)jsonObject["kigyoName"] != null)
                {
                    KigyoName = jsonObject["kigyoName"].Value<string>();
                }
                if ((object)jsonObject["answerUser"] != null)
                {
                    AnswerUser = jsonObject["answerUser"].Value<string>();
                }
                if ((object)jsonObject["position"] != null)
                {
                    Position = jsonObject["position"].Value<string>();
                }
                if ((object)jsonObject["positionOther"] != null)
                {
                    positionOther = jsonObject["positionOther"].Value<string>();
                }
                if((object)jsonObject["hourMeter"] != null)
                {
                    HourMeter = jsonObject["hourMeter"].Value<double?>();
                }
                if ((object)jsonObject["surveyDate"] != null)
                {
                    // The text must match "yyyy-MM-dd" exactly. It is parsed with en-US culture
                    // when the device language is th and invariant culture otherwise; any other
                    // shape throws, and the catch turns that into JSONInvalid.
                    SurveyDate = DateTime.ParseExact(jsonObject["surveyDate"].Value<string>(), DATE_FORMAT, GlobalData.DeviceLanguage == GlobalData.DeviceLanguages.th ? new System.Globalization.CultureInfo("en-US") : CultureInfo.InvariantCulture);
                }
                else
                {
                    // Without surveyDate the date is today at midnight.
                    SurveyDate = DateTime.Today;
                }
                if ((object)jsonObject["questionCount"] != null)
                {
                    // Taken from the reply as sent and not compared with the number of parsed
                    // questions.
                    questionCount = jsonObject["questionCount"].Value<int>();
                }
                if ((object)jsonObject["saveFlg"] != null)
                {
                    isTempSave = jsonObject["saveFlg"].Value<int>() == 0 ? true : false;
                }                

                if ((object)jsonObject["surveyName"] != null)
                {
                    surveyName = jsonObject["surveyName"].Value<string>();
                }
                
                // position
                JArray positionChoiceList = (JArray)jsonObject["positionChoiceList"];
                // The JArray cast above gives null for an absent key and throws for a value that
                // is not an array, which ends in JSONInvalid.
                if ((object)positionChoiceList != null)
                {
                    PositionList = new List<ChoiceModel>();
                    // Each element must be an object, or the foreach cast throws. A position entry
                    // missing keys keeps ChoiceModel defaults.
                    foreach (JObject positionObject in positionChoiceList)
                    {
                        ChoiceModel choiceModel = new ChoiceModel();
                        if ((object)positionObject["choiceId"] != null)
                        {
                            choiceModel.ChoiceId = positionObject["choiceId"].Value<int>();
                        }
                        if ((object)positionObject["choice"] != null)
                        {
                            choiceModel.Choice = positionObject["choice"].Value<string>();
                        }
                        PositionList.Add(choiceModel);
                    }
                }

                JArray questionList = (JArray)jsonObject["questionList"];
                if ((object)questionList != null)
                {
                    QuestionList = new List<QuestionModel>();
                    foreach (JObject question in questionList)
                    {
                        // Every question starts as a new model with its own empty ChoiceList, so
                        // questions never share choices.
                        QuestionModel questionSectionModel = new QuestionModel();
                        questionSectionModel.ChoiceList = new List<ChoiceModel>();
                        if ((object)question["questionId"] != null)
                        {
                            questionSectionModel.ID = question["questionId"].Value<int>();
                        }
                        if ((object)question["questionNo"] != null)
                        {
                            questionSectionModel.QuestionNo = question["questionNo"].Value<int>();
                        }
                        if ((object)question["question"] != null)
                        {
                            questionSectionModel.Question = question["question"].Value<string>();
                        }
                        // Keys are matched exactly as written, so "quetionPattern" and
                        // "parentQuetionId" must keep this spelling to be read.
                        if ((object)question["quetionPattern"] != null)
                        {
                            questionSectionModel.QuestionPattern = question["quetionPattern"].Value<int>();
                        }
                        if ((object)question["parentFlg"] != null)
                        {
                            // Here 1 means true and anything else false, the opposite of
                            // editableFlg and saveFlg, where 0 means true.
                            questionSectionModel.ParentFlg = question["parentFlg"].Value<int>() == 1 ? true : false;
                        }
                        if ((object)question["freeInputFlg"] != null)
                        {
                            questionSectionModel.FreeInputFlg = question["freeInputFlg"].Value<int>() == 1 ? true : false;
                        }
                        if ((object)question["freeInputCaption"] != null)
                        {
                            questionSectionModel.FreeInputCaption = question["freeInputCaption"].Value<string>();
                        }
                        if ((object)question["freeInputChoiceId"] != null)
                        {
                            questionSectionModel.FreeInputChoiceId = question["freeInputChoiceId"].Value<int>();
                        }
                        if ((object)question["mustAnswerFlg"] != null)
                        {
                            questionSectionModel.MustAnswerFlg = question["mustAnswerFlg"].Value<int>() == 1 ? true : false;
                        }
                        if ((object)question["multiChoiceMax"] != null)
                        {
                            questionSectionModel.MultiChoiceMax = question["multiChoiceMax"].Value<int>();
                        }
                        if ((object)question["parentQuetionId"] != null)
                        {
                            questionSectionModel.ParentQuestionId = question["parentQuetionId"].Value<int>();
                        }
                        if ((object)question["parentChoiceId"] != null)
                        {
                            questionSectionModel.ParentChoiceId = question["parentChoiceId"].Value<int>();
                        }
                        if ((object)question["answerFreeinput"] != null)
                        {
                            questionSectionModel.AnswerFreeInput = question["answerFreeinput"].Value<string>();
                        }
                        if ((object)question["answerImageUrl"] != null)
                        {
                            questionSectionModel.AnswerImageUrl = question["answerImageUrl"].Value<string>();
                        }

                        // Choice entries missing a key keep ChoiceModel defaults; an absent
                        // choiceList leaves the question with no choices.
                        JArray choiceList = (JArray)question["choiceList"];
                        if ((object)choiceList != null)
                        {
                            foreach (JObject choiceObject in choiceList)
                            {
                                ChoiceModel choiceModel = new ChoiceModel();
                                if ((object)choiceObject["choiceId"] != null)
                                {
                                    choiceModel.ChoiceId = choiceObject["choiceId"].Value<int>();
                                }
                                if ((object)choiceObject["choice"] != null)
                                {
                                    choiceModel.Choice = choiceObject["choice"].Value<string>();
                                }
                                questionSectionModel.ChoiceList.Add(choiceModel);
                            }
                        }

                        // Answer entries take their id from "answerChoiceId" rather than
                        // "choiceId" and are stored as ChoiceModel in AnswerChoiceList.
                        JArray answerChoiceList = (JArray)question["answerChoiceList"];
                        if ((object)answerChoiceList != null)
                        {
                            foreach (JObject answerChoiceObject in answerChoiceList)
                            {
                                ChoiceModel choiceModel = new ChoiceModel();
                                if ((object)answerChoiceObject["answerChoiceId"] != null)
                                {
                                    choiceModel.ChoiceId = answerChoiceObject["answerChoiceId"].Value<int>();
                                }
                                if ((object)answerChoiceObject["choice"] != null)
                                {
                                    choiceModel.Choice = answerChoiceObject["choice"].Value<string>();
                                }
                                questionSectionModel.AnswerChoiceList.Add(choiceModel);
                            }
                        }

                        QuestionList.Add(questionSectionModel);
                    }
                }

                // With a valid reply this is the new list; the earlier statusCode check returns
                // null instead.
                return QuestionList;
            }
            catch (Exception e)
            {
                // Fields set before the failing key keep their new values; only the result and
                // LastErrorCode report the failure.
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// sw2UserId and deviceLanguage, the enum's integer as text, are always sent. Each optional
        /// id is added only when it has a value, formatted by double.ToString in the current
        /// culture. For sw2UserId "u1" and surveyID 7 the map holds sw2UserId "u1", deviceLanguage
        /// and surveyId "7".
        /// </summary>
        public Dictionary<string, string> BuildParameter(string sw2UserId
                                                                , double? serialNumber = null
                                                                , double? surveyID = null
                                                                , double? surveyResultID = null)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                { "sw2UserId", sw2UserId },
                {"deviceLanguage", ((int)GlobalData.DeviceLanguage).ToString()}
            };

            if (serialNumber.HasValue)
            {
                parameters.Add("serialNumber", serialNumber.Value.ToString());
            }

            if (surveyID.HasValue)
            {
                parameters.Add("surveyId", surveyID.ToString());
            }
            if (surveyResultID.HasValue)
            {
                parameters.Add("surveyResultId", surveyResultID.ToString());
            }
            return parameters;
        }
        /// <summary>
        /// Leaves enableSw2Api at true, so under the SW2 system flag the call goes to the SW2 base.
        /// With the default POST the URL is base + "sw2SurveyDetail".
        /// </summary>
        public void SearchSurveyDetailService(ServiceCallback callback,Dictionary<string,string> paramenters)
        {
            Path = CON_PATH_SURVEY_SERVICES_DETAIL;
            this.Execuse(paramenters, callback);
        }
    }
}
