using System;

namespace CyvoBex.Models
{
    /// <summary>
    /// One entry of a machine's DTC history.
    /// </summary>
    public class DTCDetail : ModelBase
    {
        public DateTime HasseiDate { get; set; }
        public DateTime FukkyuDate { get; set; }
        public string WarningHistoryContent { get; set; }
        public string AlertLevel { get; set; }
        public string DtcEventNo { get; set; }
        public bool PdfFlag { get; set; }
    }
}
