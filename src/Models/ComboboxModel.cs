/*
 * Holds one selectable option for a picker list: display name, ID, type, country ID, construction
 * unit and a checkbox flag. Each setter passes its property name to RaisePropertyChanged.
 * Selection drives a derived background color, and Clone gives a shallow copy.
 */
namespace CyvoBex.Models
{
    public class ComboboxModel : ModelBase
    {
        private bool _haveCheckBox;
        public bool haveCheckBox
        {
            get { return _haveCheckBox; }
            set
            {
                _haveCheckBox = value;
                RaisePropertyChanged("haveCheckBox");
            }
        }
        private string _InfoName;
        public string InfoName
        {
            get { return _InfoName; }
            set
            {
                _InfoName = value;
                RaisePropertyChanged("InfoName");
            }
        }
        private string _InfoId;
        public string InfoId
        {
            get { return _InfoId; }
            set
            {
                _InfoId = value;
                RaisePropertyChanged("InfoId");
            }
        }

        /// <summary>
        /// Setting IsSelected also raises SelectedColor, because that color is computed from this
        /// flag and has no setter of its own.
        /// </summary>
        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                RaisePropertyChanged("IsSelected");
                RaisePropertyChanged("SelectedColor");
            }
        }
        /// <summary>
        /// Read-only: returns #D7D7D7 when IsSelected is true and #FFFFFF otherwise, building a new
        /// Color on each read.
        /// </summary>
        public Xamarin.Forms.Color SelectedColor
        {
            get
            {
                if (this.IsSelected == true)
                {
                    return Xamarin.Forms.Color.FromHex("#D7D7D7");
                }
                else
                {
                    return Xamarin.Forms.Color.FromHex("#FFFFFF");
                }
            }
        }
        /// <summary>
        /// MemberwiseClone makes a shallow copy: field values are copied, so both objects share the
        /// same string instances, while later property assignments on one leave the other's fields
        /// unchanged.
        /// </summary>
        public ComboboxModel Clone()
        {
            return this.MemberwiseClone() as ComboboxModel;
        }
        private string _TypeId;
        public string TypeId
        {
            get { return _TypeId; }
            set
            {
                _TypeId = value;
                RaisePropertyChanged("TypeId");
            }
        }
        private string _InfoReportCountryId;
        public string InfoReportCountryId
        {
            get { return _InfoReportCountryId; }
            set
            {
                _InfoReportCountryId = value;
                RaisePropertyChanged("InfoReportCountryId");
            }
        }
        

        private string _ConstructionUnit;
        public string ConstructionUnit
        {
            get { return _ConstructionUnit; }
            set
            {
                _ConstructionUnit = value;
                RaisePropertyChanged("ConstructionUnit");
            }
        }
    }
}
