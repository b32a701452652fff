using Xamarin.Forms;

namespace Zenvilix.Libs.Controllers
{
    /// <summary>
    /// A radio button drawn as an on/off image beside a label. Buttons bound to the same Value form
    /// a group: a tap sets Value to this button's CheckedValue, and the button whose CheckedValue
    /// equals Value shows the on image.
    /// </summary>
    public class RRadioButton : StackLayout
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(object), typeof(RRadioButton), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((RRadioButton)b).UpdateImage());
        public static readonly BindableProperty CheckedValueProperty = BindableProperty.Create(nameof(CheckedValue), typeof(object), typeof(RRadioButton), null,
            propertyChanged: (b, o, n) => ((RRadioButton)b).UpdateImage());
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(RRadioButton), null,
            propertyChanged: (b, o, n) => ((RRadioButton)b).label.Text = (string)n);
        public static readonly BindableProperty LabelStyleProperty = BindableProperty.Create(nameof(LabelStyle), typeof(Style), typeof(RRadioButton), null,
            propertyChanged: (b, o, n) => ((RRadioButton)b).label.Style = (Style)n);
        public static readonly BindableProperty OnImageSourceProperty = BindableProperty.Create(nameof(OnImageSource), typeof(ImageSource), typeof(RRadioButton), null,
            propertyChanged: (b, o, n) => ((RRadioButton)b).UpdateImage());
        public static readonly BindableProperty OffImageSourceProperty = BindableProperty.Create(nameof(OffImageSource), typeof(ImageSource), typeof(RRadioButton), null,
            propertyChanged: (b, o, n) => ((RRadioButton)b).UpdateImage());

        public object Value { get { return GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
        public object CheckedValue { get { return GetValue(CheckedValueProperty); } set { SetValue(CheckedValueProperty, value); } }
        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public Style LabelStyle { get { return (Style)GetValue(LabelStyleProperty); } set { SetValue(LabelStyleProperty, value); } }
        public ImageSource OnImageSource { get { return (ImageSource)GetValue(OnImageSourceProperty); } set { SetValue(OnImageSourceProperty, value); } }
        public ImageSource OffImageSource { get { return (ImageSource)GetValue(OffImageSourceProperty); } set { SetValue(OffImageSourceProperty, value); } }

        private bool IsChecked { get { return Equals(Value, CheckedValue); } }

        private readonly Image image = new Image { Aspect = Aspect.AspectFit };
        private readonly Label label = new Label { VerticalOptions = LayoutOptions.Center };

        public RRadioButton()
        {
            Orientation = StackOrientation.Horizontal;
            Children.Add(image);
            Children.Add(label);
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => OnTapped();
            GestureRecognizers.Add(tap);
        }

        /// <summary>What a tap does: selects this button's value.</summary>
        public void OnTapped()
        {
            if (IsEnabled)
                Value = CheckedValue;
        }

        private void UpdateImage()
        {
            image.Source = IsChecked ? OnImageSource : OffImageSource;
        }
    }
}
