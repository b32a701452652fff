using System;
using CyvoBex.Commons;
using CyvoBex.Resources;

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

        /// <summary>The status icon of the alert level "1" to "4"; none for another level.</summary>
        public string StatusImagePath
        {
            get
            {
                switch (AlertLevel)
                {
                    case "1":
                    case "2":
                    case "3":
                    case "4":
                        return "dtc_status_icon_" + AlertLevel + ".png";
                    default:
                        return "";
                }
            }
        }

        public string HasseiDisplay => Utility.FormatDateTime(HasseiDate, AppResources.DTC_DateTime_format);

        /// <summary>Empty while the DTC is not restored (the reply has no fukkyuDate).</summary>
        public string FukkyuDisplay => FukkyuDate == default(DateTime) ? "" : Utility.FormatDateTime(FukkyuDate, AppResources.DTC_DateTime_format);

        public string Description => WarningHistoryContent;
    }
}
