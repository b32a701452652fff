/*
 * Holds one customer's codes, name and phone number as bindable properties. Each setter stores its
 * value and raises a change notification through RaisePropertyChanged from ModelBase. The
 * isSelected flag also drives a derived row color, and Clone returns a shallow copy.
 */
using Xamarin.Forms;

namespace CyvoBex.Models
{
    public class CustomerInfoModel : ModelBase
    {
        private string _customerCode;
        private string _dealerCustomerCd;
        private string _companyCustomerCd;
        private string _customerName;
        private string _phoneNumber;
        private bool _isSelected;

        public string customerCode
        {
            get { return _customerCode; }
            set
            {
                _customerCode = value;
                RaisePropertyChanged("customerCode");
            }
        }

        public string dealerCustomerCd
        {
            get { return _dealerCustomerCd; }
            set
            {
                _dealerCustomerCd = value;
                RaisePropertyChanged("dealerCustomerCd");
            }
        }

        public string companyCustomerCd
        {
            get { return _companyCustomerCd; }
            set
            {
                _companyCustomerCd = value;
                RaisePropertyChanged("companyCustomerCd");
            }
        }

        public string customerName
        {
            get { return _customerName; }
            set
            {
                _customerName = value;
                RaisePropertyChanged("customerName");
            }
        }

        public string phoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                _phoneNumber = value;
                RaisePropertyChanged("phoneNumber");
            }
        }

        /// <summary>
        /// Setting isSelected raises a second change for SelectedColor. That property has no setter
        /// and its getter reads isSelected, so without this a bound view would keep the old color.
        /// </summary>
        public bool isSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("isSelected");
                RaisePropertyChanged("SelectedColor");
            }
        }

        /// <summary>
        /// Computed on every read rather than stored: gray "#D7D7D7" when isSelected is true, white
        /// "#FFFFFF" otherwise.
        /// </summary>
        public Color SelectedColor
        {
            get
            {
                if (isSelected == true)
                {
                    return Color.FromHex("#D7D7D7");
                }
                else
                {
                    return Color.FromHex("#FFFFFF");
                }
            }
        }

        /// <summary>
        /// All fields here are strings or a bool, so setting a property on the copy replaces only
        /// the copy's field and leaves the original's values unchanged.
        /// </summary>
        public CustomerInfoModel Clone()
        {
            // デフォルトの複製処理では、参照型プロパティもそのまま参照を持つ
            return (CustomerInfoModel)this.MemberwiseClone();
        }
    }
}
