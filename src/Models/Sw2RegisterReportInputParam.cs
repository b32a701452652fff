namespace CyvoBex.Models
{
    /// <summary>
    /// A plain parameter object with no change notice, because it is filled once and sent, not
    /// bound. MachineID is a long to match Sw2MachineModel.machineId.
    /// </summary>
    public class Sw2RegisterReportInputParam
    {
        /// <summary>
        /// 機番アルゴリズムID
        /// </summary>
        public long MachineID { get; set; }

        /// <summary>
        /// 台帳番号
        /// </summary>
        public string DocumentNo { get; set; }

        /// <summary>
        /// 機番
        /// </summary>
        public string MachineNumber { get; set; }

        /// <summary>
        /// SCM機番
        /// </summary>
        public string ScmMachineNumber { get; set; }

        /// <summary>
        /// 資料名
        /// </summary>
        public string ReportName { get; set; }

        /// <summary>
        /// 資料種類
        /// </summary>
        public string ReportType { get; set; }

        /// <summary>
        /// 資料.定義コード
        /// </summary>
        public string DefCd { get; set; }

        /// <summary>
        /// 資料明細編集フラグ
        /// </summary>
        public bool? ReportEditFlg { get; set; }

        /// <summary>
        /// キャンペーンフラグ
        /// </summary>
        public bool CampaignFlg { get; set; }

        /// <summary>
        /// アンケート対象機械判定フラグ
        /// </summary>
        public int systemTargetFlg { get; set; }
    }
}
