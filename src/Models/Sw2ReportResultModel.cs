using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace CyvoBex.Models
{
    /// <summary>
    /// One report of the Sw2 work list (reportWorkList) or report history.
    /// </summary>
    public class Sw2ReportResultModel : ModelBase
    {
        public DateTime? applyVoteDate { get; set; }
        public string documentNo { get; set; }
        public long machineId { get; set; }
        public string reportType { get; set; }
        public string reportName { get; set; }
        public double? hour { get; set; }
        public bool campaignFlg { get; set; }
        public bool reportEditFlg { get; set; }
        public int systemTargetFlg { get; set; }
        public bool historyFlg { get; set; }
        /// <summary>The row's tint in the report lists: a report the user may edit stands out.</summary>
        public Color editEnableColor => reportEditFlg ? Color.FromHex("#FFF6D5") : Color.White;
        public string status { get; set; }
        public int maxStepNumber { get; set; }
        public int previousStep { get; set; }
        public int responsibleOrgID { get; set; }
        public string loginWfAuthority { get; set; }
        public string machineNumber { get; set; }
        public string scmMachineNumber { get; set; }
        public string customerName { get; set; }
        public string drafter { get; set; }
        public string matterName { get; set; }
        public List<ReportStatusListModel> reportStatusList { get; set; }
    }

    /// <summary>
    /// One workflow step of a Sw2 report.
    /// </summary>
    public class ReportStatusListModel
    {
        public int step { get; set; }
        public int responsibleOrgId { get; set; }
        public int previousStep { get; set; }
        public string wfAuthority { get; set; }
        public int wi { get; set; }
        public int rf { get; set; }
        public string orgName { get; set; }
        public string wfAuth { get; set; }
    }
}
