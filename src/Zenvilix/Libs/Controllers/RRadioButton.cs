using Xamarin.Forms;

namespace Zenvilix.Libs.Controllers
{
    /// <summary>
    /// A radio button: a check box whose buttons bound to the same Value form a group. A tap sets
    /// Value to this button's CheckedValue, and the button whose CheckedValue equals Value is checked.
    /// </summary>
    public class RRadioButton : RCheckbox
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(object), typeof(RRadioButton), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((RRadioButton)b).UpdateChecked());
        public static readonly BindableProperty CheckedValueProperty = BindableProperty.Create(nameof(CheckedValue), typeof(object), typeof(RRadioButton), null,
            propertyChanged: (b, o, n) => ((RRadioButton)b).UpdateChecked());

        public object Value { get { return GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
        public object CheckedValue { get { return GetValue(CheckedValueProperty); } set { SetValue(CheckedValueProperty, value); } }

        /// <summary>What a tap does: selects this button's value.</summary>
        public override void OnTapped()
        {
            if (IsEnabled)
                Value = CheckedValue;
        }

        private void UpdateChecked()
        {
            IsChecked = Equals(Value, CheckedValue);
        }
    }
}
