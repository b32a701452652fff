namespace CyvoBex.Models
{
    /// <summary>
    /// One entry of the Sw2 report menu (reportMenuList): a report type the user may write for the
    /// machine, or the survey entry (type "100").
    /// </summary>
    public class Sw2ReportMenuModel : ModelBase
    {
        public bool reportFlg { get; set; }
        public string reportType { get; set; }
        public string defCd { get; set; }
        public string reportName { get; set; }
        public bool blockFlg { get; set; }
        public bool campaignFlg { get; set; }
        public bool isSurvey { get; set; }
        public int? surveyId { get; set; }
        public int? surveyResultId { get; set; }
        public string SurveyName { get; set; }
    }
}
