/*
 * Plain data holder for a dated record with location codes and names and two deviation-day
 * strings. Its auto-properties raise no change notifications.
 */
namespace CyvoBex.Models
{
    public class CyvobexInfoModel : ModelBase
    {
        public string date { get; set; }
        /// <summary>
        /// Nullable, so an absent reading stays null instead of becoming zero.
        /// </summary>
        public double? hourMeter { get; set; }
        public string countryCd { get; set; }
        public string countryName { get; set; }
        public string prefectureCd { get; set; }
        public string prefectureName { get; set; }
        public string county { get; set; }
        public string city { get; set; }
        public string address { get; set; }
        public string deviationDays1 { get; set; }
        public string deviationDays2 { get; set; }
    }
}
