/*
 * Plain set of string parameters (locale, product, dtc, license and user ids, two reserved items)
 * with no change notification or validation.
 */
namespace CyvoBex.Models
{
    public class KnavParameterModel
    {
        public string locale { get; set; }

        public string product { get; set; }
        public string reserved_item_03 { get; set; }

        public string reserved_item_01 { get; set; }
        public string dtc { get; set; }

        public string licenseId { get; set; }

        public string knavUserId { get; set; }
    }

}
