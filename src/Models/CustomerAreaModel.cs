/*
 * Every property raises PropertyChanged under its own name, so a page bound to the shared instance
 * sees the values another page writes into it. The name strings must match the property names
 * exactly; renaming a property without its string leaves its binding stale.
 */
namespace CyvoBex.Models
{
    /// <summary>
    /// A return area: the customer it is set for, its centre and radius (metres, as typed), the
    /// address of the centre (AreaName) and the alert conditions (returnMachineAreaList, Detail,
    /// Register; customerAddress fills the customer's address).
    /// </summary>
    public class CustomerAreaModel : ModelBase
    {
        /// <summary>
        /// Nullable, so an area can be held and edited before any number is assigned to it.
        /// </summary>
        private int? _AreaNo;
        public int? AreaNo
        {
            get { return _AreaNo; }
            set { _AreaNo = value; RaisePropertyChanged("AreaNo"); }
        }

        private string _CustomerAreaName;
        public string CustomerAreaName
        {
            get { return _CustomerAreaName; }
            set { _CustomerAreaName = value; RaisePropertyChanged("CustomerAreaName"); }
        }

        private string _AreaName;
        public string AreaName
        {
            get { return _AreaName; }
            set { _AreaName = value; RaisePropertyChanged("AreaName"); }
        }

        private string _CustomerAddress;
        public string CustomerAddress
        {
            get { return _CustomerAddress; }
            set { _CustomerAddress = value; RaisePropertyChanged("CustomerAddress"); }
        }

        /// <summary>
        /// Kept as the text typed, so it may be empty or not a number; parse it before using it as
        /// a radius.
        /// </summary>
        private string _SearchRangeDistance;
        public string SearchRangeDistance
        {
            get { return _SearchRangeDistance; }
            set { _SearchRangeDistance = value; RaisePropertyChanged("SearchRangeDistance"); }
        }

        /// <summary>
        /// Nullable, like SearchRangeFromKeido, so a model can exist without a centre; both need a
        /// value before a centre can be used.
        /// </summary>
        private double? _SearchRangeFromIdo;
        public double? SearchRangeFromIdo
        {
            get { return _SearchRangeFromIdo; }
            set { _SearchRangeFromIdo = value; RaisePropertyChanged("SearchRangeFromIdo"); }
        }

        private double? _SearchRangeFromKeido;
        public double? SearchRangeFromKeido
        {
            get { return _SearchRangeFromKeido; }
            set { _SearchRangeFromKeido = value; RaisePropertyChanged("SearchRangeFromKeido"); }
        }

        /// <summary>
        /// The alert flags are independent booleans; any combination, including none, can be set.
        /// </summary>
        private bool _WarningCurrentlyInProgressFlg;
        public bool WarningCurrentlyInProgressFlg
        {
            get { return _WarningCurrentlyInProgressFlg; }
            set { _WarningCurrentlyInProgressFlg = value; RaisePropertyChanged("WarningCurrentlyInProgressFlg"); }
        }

        private bool _PeriodicServiceNoticeFlg;
        public bool PeriodicServiceNoticeFlg
        {
            get { return _PeriodicServiceNoticeFlg; }
            set { _PeriodicServiceNoticeFlg = value; RaisePropertyChanged("PeriodicServiceNoticeFlg"); }
        }

        private bool _PeriodicServiceNowDueFlg;
        public bool PeriodicServiceNowDueFlg
        {
            get { return _PeriodicServiceNowDueFlg; }
            set { _PeriodicServiceNowDueFlg = value; RaisePropertyChanged("PeriodicServiceNowDueFlg"); }
        }

        private bool _HourMeterFlg;
        public bool HourMeterFlg
        {
            get { return _HourMeterFlg; }
            set { _HourMeterFlg = value; RaisePropertyChanged("HourMeterFlg"); }
        }

        /// <summary>
        /// Text as typed, stored apart from HourMeterFlg; clearing the flag leaves this value in
        /// place.
        /// </summary>
        private string _HourMeter;
        public string HourMeter
        {
            get { return _HourMeter; }
            set { _HourMeter = value; RaisePropertyChanged("HourMeter"); }
        }
    }
}
