/*
 * Holds one row of a parts list as nine bindable values. Each value is a private field behind a
 * public property whose setter stores the value and then calls the inherited RaisePropertyChanged
 * with that property's exact name. The properties have no validation and do not depend on each
 * other, so they can be set in any order.
 */
namespace CyvoBex.Models
{
    /// <summary>
    /// 部品一覧モデル
    /// </summary>
    public class PartsModel : ModelBase
    {
        #region field
        /// <summary>
        /// These fields are written only through the setters below, and writing one directly would
        /// skip the change notification.
        /// </summary>
        private int? _partsLineNumber;
        private string _partsNumber;
        private string _serialNo;
        private string _partsName;
        /// <summary>
        /// This is nullable, so a quantity can be left unset instead of defaulting to zero.
        /// </summary>
        private int? _partsQuantity;
        /// <summary>
        /// This is a plain bool, so a new instance starts as false and has no unset state, unlike
        /// the two int? fields.
        /// </summary>
        private bool _shipmentAlready;
        private string _dealerReceived;
        /// <summary>
        /// The receipt value is kept as a string, so this model does no date parsing or formatting.
        /// </summary>
        private string _receivedAlready;
        private string _partsLocation;
        #endregion

        #region プロパティ
        /// <summary>
        /// 部品No
        /// </summary>
        public int? partsLineNumber
        {
            get { return _partsLineNumber; }
            set
            {
                _partsLineNumber = value;
                // The string must match the property name exactly; if a rename misses it, the
                // notification names a property that does not exist.
                RaisePropertyChanged("partsLineNumber");
            }
        }

        /// <summary>
        /// 部品番号
        /// </summary>
        public string partsNumber
        {
            get { return _partsNumber; }
            set
            {
                _partsNumber = value;
                RaisePropertyChanged("partsNumber");
            }
        }

        /// <summary>
        /// シリアルNo.
        /// </summary>
        public string serialNo
        {
            get { return _serialNo; }
            set
            {
                _serialNo = value;
                RaisePropertyChanged("serialNo");
            }
        }

        /// <summary>
        /// 部品名称
        /// </summary>
        public string partsName
        {
            get { return _partsName; }
            set
            {
                _partsName = value;
                RaisePropertyChanged("partsName");
            }
        }

        /// <summary>
        /// 数量
        /// </summary>
        public int? partsQuantity
        {
            get { return _partsQuantity; }
            set
            {
                _partsQuantity = value;
                // The notification is raised on every assignment, even when the new value equals
                // the old one, because the setter does not compare them.
                RaisePropertyChanged("partsQuantity");
            }
        }

        /// <summary>
        /// 発送済フラグ
        /// </summary>
        public bool shipmentAlready
        {
            get { return _shipmentAlready; }
            set
            {
                _shipmentAlready = value;
                RaisePropertyChanged("shipmentAlready");
            }
        }

        /// <summary>
        /// Dealer受領テキスト'状態'
        /// </summary>
        public string dealerReceived
        {
            get { return _dealerReceived; }
            set
            {
                _dealerReceived = value;
                RaisePropertyChanged("dealerReceived");
            }
        }

        /// <summary>
        /// 受領日
        /// </summary>
        public string receivedAlready
        {
            get { return _receivedAlready; }
            set
            {
                _receivedAlready = value;
                RaisePropertyChanged("receivedAlready");
            }
        }

        /// <summary>
        /// ソート指定用号口
        /// </summary>
        public string partsLocation
        {
            get { return _partsLocation; }
            set
            {
                _partsLocation = value;
                RaisePropertyChanged("partsLocation");
            }
        }
        #endregion
    }
}
