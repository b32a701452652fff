namespace CyvoBex.Models
{
    /// <summary>
    /// Names of survey question patterns (QuestionModel.QuestionPattern, the server's quetionPattern) that the code
    /// names; Utility.AddSurveyQuestionInView picks each pattern's view by its number.
    /// </summary>
    public static class Question
    {
        public enum SurveyPattern
        {
            /// <summary>
            /// 10: a photo answer (PatternCamera). Its AnswerFreeInput is the local file that fileUploador sends, so the
            /// register leaves it out of answerFreeinput. PatternComboBox names it PatternMaker.
            /// </summary>
            ServiceHistory = 10,
            PatternMaker = ServiceHistory,
        }
    }
}
