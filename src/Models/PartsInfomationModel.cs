namespace CyvoBex.Models
{
    /// <summary>
    /// One parts-information row of the Sw2 report input (reportRegistor's partsInfoList): the part
    /// number and name, and the row's input fields. Once enableTrackChange is set, hasChanged keeps a change.
    /// </summary>
    public class PartsInfomationModel : ModelBase
    {
        public int partsInfoLineNo { get; set; }
        public long machineId { get; set; }
        public bool enableTrackChange { get; set; }

        private bool _hasChanged;
        public bool hasChanged { get { return _hasChanged; } set { _hasChanged = enableTrackChange && value; } }

        private string _partsNumber;
        public string partsNumber { get { return _partsNumber; } set { _partsNumber = value; RaisePropertyChanged("partsNumber"); } }

        private string _partsName;
        public string partsName { get { return _partsName; } set { _partsName = value; RaisePropertyChanged("partsName"); } }

        public Sw2ReportInputModel partsNumberItem { get; set; }
        public Sw2ReportInputModel partsNameItem { get; set; }
        public Sw2ReportInputModel acceptNoItem { get; set; }
        public Sw2ReportInputModel pnavOrderNoItem { get; set; }
        public Sw2ReportInputModel listPriceItem { get; set; }
        public Sw2ReportInputModel shipmentDateItem { get; set; }
        public Sw2ReportInputModel majorPartsFlgItem { get; set; }
        public Sw2ReportInputModel entryQtyItem { get; set; }
        public Sw2ReportInputModel failureProductSerialNoItem { get; set; }
        public Sw2ReportInputModel orderDateItem { get; set; }
        public Sw2ReportInputModel brandNewSerialNoItem { get; set; }
        public Sw2ReportInputModel arrivalDateItem { get; set; }
        public Sw2ReportInputModel inspectionItem { get; set; }

        /// <summary>A copy to edit in the parts dialog: its fields are copies too, so a cancelled edit leaves this row as it was.</summary>
        public PartsInfomationModel Clone()
        {
            var copy = (PartsInfomationModel)MemberwiseClone();
            copy.partsNumberItem = partsNumberItem?.Clone();
            copy.partsNameItem = partsNameItem?.Clone();
            copy.acceptNoItem = acceptNoItem?.Clone();
            copy.pnavOrderNoItem = pnavOrderNoItem?.Clone();
            copy.listPriceItem = listPriceItem?.Clone();
            copy.shipmentDateItem = shipmentDateItem?.Clone();
            copy.majorPartsFlgItem = majorPartsFlgItem?.Clone();
            copy.entryQtyItem = entryQtyItem?.Clone();
            copy.failureProductSerialNoItem = failureProductSerialNoItem?.Clone();
            copy.orderDateItem = orderDateItem?.Clone();
            copy.brandNewSerialNoItem = brandNewSerialNoItem?.Clone();
            copy.arrivalDateItem = arrivalDateItem?.Clone();
            copy.inspectionItem = inspectionItem?.Clone();
            return copy;
        }
    }
}
