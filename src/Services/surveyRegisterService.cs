/*
 * Submits a filled-in survey to the sw2SurveyRegister endpoint and reads back the id of the stored
 * result. BuildParameter flattens the answer form into a string dictionary, including a tree of
 * questions serialized as a JSON array string. RegisterSurveyService sets the endpoint path and
 * content type, then calls the inherited Execuse. OnParse extracts surveyResultId into a private
 * field, so the id persists between parses on the same instance.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using CyvoBex.Models;
using CyvoBex.Commons;

namespace CyvoBex.Services
{
    public class surveyRegisterService : ServiceBase
    {
        /// <summary>
        /// Holds the last id read and is what OnParse returns. A reply without surveyResultId
        /// therefore returns the id from an earlier reply on this instance, or null if there was
        /// none.
        /// </summary>
        private int? surveyResultId = null;
        private const string CON_PATH_SURVEY_SERVICES_REGISTER = "sw2SurveyRegister";

        public override Object OnParse(string jsonString)
        {
            try
            {
                JObject json = JObject.Parse(jsonString);
                Int32 statuscode = json["statusCode"].Value<int>();
                
                // On a non-Normal status the code is forwarded as ErrorCode and null is returned.
                // A first successful reply without an id also yields null, so the return value
                // alone does not separate the two.
                if (statuscode != (int)ErrorCode.Normal)
                {
                    //エラー発生
                    LastErrorCode = (ErrorCode)statuscode;
                    return null;
                }

                if (json["surveyResultId"] != null)
                {
                    surveyResultId = json["surveyResultId"].Value<int>();
                } 

                return surveyResultId;
            }
            catch (Exception ex)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Builds one question's JSON: questionId, an optional answerFreeinput, answerImageEditFlg
        /// as 1 or 0, and answerChoiceList with each choice id written as a string.
        /// AnswerChoiceList must be non-null; an empty one gives an empty array.
        /// </summary>
        private JObject JObjectFromQuestion(QuestionModel question)
        {
            JObject questionObj = new JObject();
            JArray answerChoiceList = new JArray();

            if (question.AnswerChoiceList.Count > 0)
            {
                foreach (var choice in question.AnswerChoiceList)
                {
                    JObject answerChoice = new JObject();
                    answerChoice.Add("answerChoiceId", choice.ChoiceId.ToString());
                    answerChoiceList.Add(answerChoice);
                }
            }

            questionObj.Add("questionId", question.ID);
            // Free text is left out when empty, and also for ServiceHistory-pattern questions even
            // if text is present.
            if (!string.IsNullOrEmpty(question.AnswerFreeInput) && question.QuestionPattern != Question.SurveyPattern.ServiceHistory.GetHashCode())
            {
                questionObj.Add("answerFreeinput", question.AnswerFreeInput);
            }
			questionObj.Add("answerImageEditFlg", question.ImageAnswerChanged ? 1 : 0);
            questionObj.Add("answerChoiceList", answerChoiceList);


            return questionObj;
        }

        ///// <summary>
        ///// API呼び出し用のパラメーター文字列を生成します
        ///// </summary>
        ///// <returns>パラメーター文字列</returns>
        public Dictionary<string, string> BuildParameter(string sw2UserId,
            long? serialNumber = null, double? surveyID = null, double? surveyResultID = null, int surveyDelFlg = 0, 
            string kigyoName = "", string answerUser = "", string position = "", string positionOther = null, string inputDate = "",
            double? hourMeter = null, List<QuestionModel> questionList = null, double? ido = null, double? keido = null, int saveFlg = 0)
        {
            // deviceLanguage is taken from GlobalData rather than from an argument. It and
            // surveyDelFlg are always sent.
            var parameter = new Dictionary<string, string>
                {
                    { "sw2UserId", sw2UserId },
                    { "deviceLanguage", ((int)GlobalData.DeviceLanguage).ToString() },
                    { "surveyDelFlg", surveyDelFlg.ToString() }
                };

	        // en-US formatting keeps a dot as the decimal separator for the hour meter and
	        // coordinates.
	        var culture = new System.Globalization.CultureInfo("en-US");

            if (serialNumber != null)
            {
                parameter.Add("serialNumber", serialNumber.Value.ToString());
            }

            if (surveyID != null)
            {
                parameter.Add("surveyId", surveyID.ToString());
            }

            if (surveyResultID != null)
            {
                parameter.Add("surveyResultId", surveyResultID.ToString());
            }

            if (!string.IsNullOrEmpty(kigyoName))
            {
                parameter.Add("kigyoName", kigyoName);
            }

            if (!string.IsNullOrEmpty(answerUser))
            {
                parameter.Add("answerUser", answerUser);
            }

            if (!string.IsNullOrEmpty(position))
            {
                parameter.Add("position", position);
            }

            if (!string.IsNullOrEmpty(positionOther))
            {
                parameter.Add("positionOther", positionOther);
            }

            if (hourMeter != null)
            {
                parameter.Add("hourMeter", hourMeter.Value.ToString(culture));
            }

            // inputDate is passed through as the caller's string, so the caller is responsible for
            // its format.
            if (!string.IsNullOrEmpty(inputDate))
            {
                parameter.Add("inputDate", inputDate);
            }

            // Questions are flattened into one array in depth-first order over three levels. For
            // Q1 with child C1, which has G1, and a second child C2, the array is [Q1, C1, G1,
            // C2]. Levels below the third are not visited, and every ChildList on the first two
            // levels must be non-null.
            if ((questionList != null) && (questionList.Count > 0))
            {
                JArray questions = new JArray();

                foreach (var question in questionList)
                {
                    JObject questionObj = JObjectFromQuestion(question);
                    questions.Add(questionObj);

                    if (question.ChildList.Count > 0)
                    {
                        foreach (var childQuestion in question.ChildList)
                        {
                            JObject childObj = JObjectFromQuestion(childQuestion);
                            questions.Add(childObj);

                            if (childQuestion.ChildList.Count > 0)
                            {
                                foreach (var surChildQuestion in childQuestion.ChildList)
                                {
                                    JObject surChildObj = JObjectFromQuestion(surChildQuestion);
                                    questions.Add(surChildObj);
                                }
                            }
                        }
                    }
                }
                // The whole array is sent as JSON text inside the single questionList value.
                parameter.Add("questionList", questions.ToString());
            }

            if (ido != null)
            {
                parameter.Add("ido", ido.Value.ToString(culture));
            }
            if (keido != null)
            {
                parameter.Add("keido", keido.Value.ToString(culture));
            }
            // saveFlg is always sent, defaulting to 0.
            parameter.Add("saveFlg", saveFlg.ToString());


            return parameter;
        }

        public void RegisterSurveyService(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            Path = CON_PATH_SURVEY_SERVICES_REGISTER;
			// HttpContent is set to Application before Execuse runs, unlike the list services,
			// which leave it unchanged.
			HttpContent = HttpContentTypes.Application;
			Execuse(paramenters, callback, true);
        }
    }
}
