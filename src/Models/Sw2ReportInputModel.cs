/*
 * A row holds its value in data as a plain object. The data setter marks the row as changed only
 * after enableTrackChange is set, so the page can load initial values first without marking rows.
 * Nothing in the model clears hasChanged. Each setter raises its own notice and also the notices
 * of values derived from it: requiredCharacter, inputBg, buttonBg and isShowMark. Clone copies
 * every field as it stands.
 */
using Xamarin.Forms;

namespace CyvoBex.Models
{
    /// <summary>
    /// One row of the Sw2 report input page: a group header (isHeader) or a field of a group.
    /// Once enableTrackChange is set, a change of data sets hasChanged.
    /// </summary>
    public class Sw2ReportInputModel : ModelBase
    {
        /// <summary>The ids of the rows the page looks up by name.</summary>
        public enum ReportData
        {
            REPLACEMENT_WORK_DATE = 3,
            BROKEN_WORK_DATE = 8,
            CONTRACT_CONTENT = 9,
            COUNTRY = 15,
            /// <summary>
            /// This has the same number, 36, as Sw2ReportAddInputType.AddInputCampaignCode.
            /// </summary>
            CAMPAIGN = 36,
            FAIL_CONTACT_REASON = 37,
            PARTS_WORK_DATE = 38,
            PARTS_NO1 = 41,
            EXECUTION_REASON_CODE1 = 57,
            EXECUTION_REASON_PARTS_CODE1 = 58,
            EXECUTION_REASON_COMPO_CODE1 = 59,
            EXECUTION_REASON_DETAIL_CODE1 = 60,
            EXECUTION_REASON_CODE2 = 62,
            EXECUTION_REASON_PARTS_CODE2 = 63,
            EXECUTION_REASON_COMPO_CODE2 = 64,
            EXECUTION_REASON_DETAIL_CODE2 = 65,
            EXECUTION_REASON_CODE3 = 67,
            EXECUTION_REASON_PARTS_CODE3 = 68,
            EXECUTION_REASON_COMPO_CODE3 = 69,
            EXECUTION_REASON_DETAIL_CODE3 = 70,
            REPLACEMENT_INFO = 102,
            ADDITION_INFO = 163,
            ADDITIONAL_WARRANTY = 164,
            ADDITIONAL_PARTS_NO = 167,
            ADDITIONAL_PARTS_NAME = 168,
        }

        public int groupId { get; set; }
        public int id { get; set; }
        public ReportTypes? inputType { get; set; }
        public bool isHeader { get; set; }
        /// <summary>
        /// Set this after the initial data is loaded. Before that, a change to data does not set
        /// hasChanged.
        /// </summary>
        public bool enableTrackChange { get; set; }
        public bool hasChanged { get; set; }

        private object _data;
        public object data
        {
            get { return _data; }
            set
            {
                // object.Equals compares boxed values by value. For example, a row going from
                // false to true is marked, but setting true again on a row that already holds true
                // is not. A reference value counts as equal only if its Equals says so. Going from
                // null to null is no change. Once set, hasChanged stays true, even if the old
                // value is later put back.
                if (enableTrackChange && !Equals(_data, value))
                    hasChanged = true;
                _data = value;
                RaisePropertyChanged("data");
                // isShowMark reads data, so a tick on a mark row shows or hides the mark straight
                // away.
                RaisePropertyChanged("isShowMark");
            }
        }

        private object _code;
        public object code { get { return _code; } set { _code = value; RaisePropertyChanged("code"); } }

        private object _itemSource;
        public object itemSource { get { return _itemSource; } set { _itemSource = value; RaisePropertyChanged("itemSource"); } }

        private string _title;
        public string title { get { return _title; } set { _title = value; RaisePropertyChanged("title"); } }

        /// <summary>The title of the date row a time row belongs to.</summary>
        public string parentTitle { get; set; }

        private string _placeholder;
        public string placeholder { get { return _placeholder; } set { _placeholder = value; RaisePropertyChanged("placeholder"); } }

        private int? _maxlength;
        public int? maxlength { get { return _maxlength; } set { _maxlength = value; RaisePropertyChanged("maxlength"); } }

        private Keyboard _keyboard = Keyboard.Default;
        public Keyboard keyboard { get { return _keyboard; } set { _keyboard = value; RaisePropertyChanged("keyboard"); } }

        private bool _isRequired;
        public bool isRequired
        {
            get { return _isRequired; }
            set { _isRequired = value; RaisePropertyChanged("isRequired"); RaisePropertyChanged("requiredCharacter"); }
        }

        public string requiredCharacter { get { return isRequired ? "*" : ""; } }

        private bool _isEnable;
        public bool isEnable
        {
            get { return _isEnable; }
            set { _isEnable = value; RaisePropertyChanged("isEnable"); RaisePropertyChanged("inputBg"); }
        }

        /// <summary>
        /// A disabled input shows on a grey background; buttonBg uses the same two colours.
        /// </summary>
        public Color inputBg { get { return isEnable ? Color.White : Color.FromHex("#D7D7D7"); } }

        private string _buttonTitle;
        public string buttonTitle { get { return _buttonTitle; } set { _buttonTitle = value; RaisePropertyChanged("buttonTitle"); } }

        private bool _isShowButton;
        public bool isShowButton { get { return _isShowButton; } set { _isShowButton = value; RaisePropertyChanged("isShowButton"); } }

        private bool _isEnableButton;
        public bool isEnableButton
        {
            get { return _isEnableButton; }
            set { _isEnableButton = value; RaisePropertyChanged("isEnableButton"); RaisePropertyChanged("buttonBg"); }
        }

        public Color buttonBg { get { return isEnableButton ? Color.White : Color.FromHex("#D7D7D7"); } }

        private bool _isShowBottomLine;
        public bool isShowBottomLine { get { return _isShowBottomLine; } set { _isShowBottomLine = value; RaisePropertyChanged("isShowBottomLine"); } }

        /// <summary>A check box row with a mark column (the inspection results).</summary>
        public bool isEnableShowMark { get; set; }

        /// <summary>The mark stands beside a ticked check box of such a row.</summary>
        public bool isShowMark { get { return isEnableShowMark && data is bool ticked && ticked; } }

        public string headerMark { get { return "*"; } }

        public Sw2ReportInputModel Clone()
        {
            // The copy is shallow. data, code, itemSource and keyboard refer to the same objects
            // as the original, so changing a shared object such as a TimeModel shows in both rows.
            // hasChanged and enableTrackChange are copied as they are, and no notices are raised.
            return (Sw2ReportInputModel)MemberwiseClone();
        }
    }
}
