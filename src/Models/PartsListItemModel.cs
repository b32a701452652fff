namespace CyvoBex.Models
{
    /// <summary>
    /// One of the ten lines of the Sw2 report's parts list, a field per column.
    /// </summary>
    public class PartsListItemModel : ModelBase
    {
        public int partsLineNumber { get; set; }
        public Sw2ReportInputModel partsNumber { get; set; }
        public Sw2ReportInputModel partsName { get; set; }
        public Sw2ReportInputModel serialNo { get; set; }
        public Sw2ReportInputModel partsQuantity { get; set; }
        public Sw2ReportInputModel shipmentAlready { get; set; }
        public Sw2ReportInputModel dealerReceived { get; set; }
        public Sw2ReportInputModel receivedAlready { get; set; }
        public Sw2ReportInputModel partsLocation { get; set; }

        /// <summary>A field of the line was changed.</summary>
        public bool HasChanged
        {
            get
            {
                foreach (var item in new[] { partsNumber, partsName, serialNo, partsQuantity, shipmentAlready, dealerReceived, receivedAlready, partsLocation })
                    if (item != null && item.hasChanged)
                        return true;
                return false;
            }
        }
    }
}
