namespace CyvoBex.Models
{
    /// <summary>
    /// One file the app attached to a Sw2 report (reportDetail's appFileList).
    /// </summary>
    public class AppFileModel : ModelBase
    {
        public int attachnetId { get; set; }
        public string fileNo { get; set; }
        public bool appRequiredFlg { get; set; }
        public string appFileTitle { get; set; }
        public string appFileComment { get; set; }
        public string appFilePath { get; set; }
        public string appFileName { get; set; }
        public string uuid { get; set; }
    }
}
