/*
 * Carries the details of one parts line as properties that announce each change: numbers, names,
 * two serial numbers, price, quantity, an inspection item, and order, shipment and arrival dates.
 * Every setter assigns its backing field first and then calls RaisePropertyChanged with a string
 * that must match the property name exactly. If the string and name differ, listeners bound to the
 * property will not see updates. Value-type fields are nullable so that "not given" stays distinct
 * from zero or a default date, except for the single bool flag.
 */
using System;

namespace CyvoBex.Models
{
    public class PartsInfoModel : ModelBase
    {
        /// <summary>
        /// Null means no line number has been assigned. A value such as 1 is stored as given, and
        /// nothing here checks for duplicates across lines.
        /// </summary>
        private int? _partsInfoLineNo = null;
        public int? partsInfoLineNo
        {
            set
            {
                _partsInfoLineNo = value;
                RaisePropertyChanged("partsInfoLineNo");
            }
            get
            {
                return _partsInfoLineNo;
            }
        }

        private string _partsNumber;
        public string partsNumber
        {
            set
            {
                _partsNumber = value;
                RaisePropertyChanged("partsNumber");
            }
            get
            {
                return _partsNumber;
            }
        }

        private string _acceptNo;
        public string acceptNo
        {
            set
            {
                _acceptNo = value;
                RaisePropertyChanged("acceptNo");
            }
            get
            {
                return _acceptNo;
            }
        }

        private string _pnavOrderNo;
        public string pnavOrderNo
        {
            set
            {
                _pnavOrderNo = value;
                RaisePropertyChanged("pnavOrderNo");
            }
            get
            {
                return _pnavOrderNo;
            }
        }

        /// <summary>
        /// A nullable double, so "no price" (null) stays distinct from a price of 0.0. No rounding
        /// or range check happens on set.
        /// </summary>
        private double? _listPrice = null;
        public double? listPrice
        {
            set
            {
                _listPrice = value;
                RaisePropertyChanged("listPrice");
            }
            get
            {
                return _listPrice;
            }
        }

        /// <summary>
        /// The shipment, order and arrival dates in this class are independent of one another.
        /// Nothing here orders them or checks one against another, so a shipment before the order
        /// date is stored as is.
        /// </summary>
        private DateTime? _shipmentDate = null;
        public DateTime? shipmentDate
        {
            set
            {
                _shipmentDate = value;
                RaisePropertyChanged("shipmentDate");
            }
            get
            {
                return _shipmentDate;
            }
        }

        /// <summary>
        /// The only non-nullable value type in this class, so it reads false until it is set and
        /// has no "unknown" state.
        /// </summary>
        private bool _majorPartsFlg = false;
        public bool majorPartsFlg
        {
            set
            {
                _majorPartsFlg = value;
                RaisePropertyChanged("majorPartsFlg");
            }
            get
            {
                return _majorPartsFlg;
            }
        }

        /// <summary>
        /// There is no range check, so 0 or negative quantities are kept as given. Assigning 3
        /// twice raises two notifications, because the setters do not compare old and new values.
        /// </summary>
        private int? _entryQty = null;
        public int? entryQty
        {
            set
            {
                _entryQty = value;
                RaisePropertyChanged("entryQty");
            }
            get
            {
                return _entryQty;
            }
        }

        /// <summary>
        /// Kept separate from brandNewSerialNo, and the class does not link the two serial numbers.
        /// Setting one never changes or notifies the other.
        /// </summary>
        private string _failureProductSerialNo;
        public string failureProductSerialNo
        {
            set
            {
                _failureProductSerialNo = value;
                RaisePropertyChanged("failureProductSerialNo");
            }
            get
            {
                return _failureProductSerialNo;
            }
        }

        /// <summary>
        /// Stored independently of partsNumber. Changing the number does not update or clear the
        /// name.
        /// </summary>
        private string _partsName;
        public string partsName
        {
            set
            {
                _partsName = value;
                RaisePropertyChanged("partsName");
            }
            get
            {
                return _partsName;
            }
        }

        private DateTime? _orderDate = null;
        public DateTime? orderDate
        {
            set
            {
                _orderDate = value;
                RaisePropertyChanged("orderDate");
            }
            get
            {
                return _orderDate;
            }
        }

        private string _brandNewSerialNo;
        public string brandNewSerialNo
        {
            set
            {
                _brandNewSerialNo = value;
                RaisePropertyChanged("brandNewSerialNo");
            }
            get
            {
                return _brandNewSerialNo;
            }
        }

        private DateTime? _arrivalDate = null;
        public DateTime? arrivalDate
        {
            set
            {
                _arrivalDate = value;
                RaisePropertyChanged("arrivalDate");
            }
            get
            {
                return _arrivalDate;
            }
        }

        /// <summary>
        /// A plain string with no tie to InspectionResultModel or its integer id. Any text,
        /// including null, is accepted.
        /// </summary>
        private string _inspectionItem;
        public string inspectionItem
        {
            set
            {
                _inspectionItem = value;
                RaisePropertyChanged("inspectionItem");
            }
            get
            {
                return _inspectionItem;
            }
        }
    }
}
