/*
 * Check box built from a horizontal image and label, with a tap recognizer on the whole layout. A
 * tap goes through OnTapped, which toggles IsChecked. The property callback then swaps the image,
 * and only after that is CheckChanged raised. Text and LabelStyle feed the label, and the two
 * image sources feed the image through UpdateImage.
 */
using System;
using Xamarin.Forms;

namespace Zenvilix.Libs.Controllers
{
    /// <summary>
    /// A check box drawn as an on/off image beside a label; a tap toggles IsChecked and raises
    /// CheckChanged (a value set by code or a binding raises nothing).
    /// </summary>
    public class RCheckbox : StackLayout
    {
        /// <summary>
        /// Two-way by default, so a toggle from a tap also writes back to a bound source before
        /// CheckChanged fires.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(RCheckbox), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((RCheckbox)b).OnCheckedChanged());
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(RCheckbox), null,
            propertyChanged: (b, o, n) => ((RCheckbox)b).label.Text = (string)n);
        public static readonly BindableProperty LabelStyleProperty = BindableProperty.Create(nameof(LabelStyle), typeof(Style), typeof(RCheckbox), null,
            propertyChanged: (b, o, n) => ((RCheckbox)b).label.Style = (Style)n);
        /// <summary>
        /// The image is chosen here as well as on check changes, so sources set after IsChecked
        /// still show the right state; before any source is set, the image has no source.
        /// </summary>
        public static readonly BindableProperty OnImageSourceProperty = BindableProperty.Create(nameof(OnImageSource), typeof(ImageSource), typeof(RCheckbox), null,
            propertyChanged: (b, o, n) => ((RCheckbox)b).UpdateImage());
        public static readonly BindableProperty OffImageSourceProperty = BindableProperty.Create(nameof(OffImageSource), typeof(ImageSource), typeof(RCheckbox), null,
            propertyChanged: (b, o, n) => ((RCheckbox)b).UpdateImage());

        public bool IsChecked { get { return (bool)GetValue(IsCheckedProperty); } set { SetValue(IsCheckedProperty, value); } }
        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public Style LabelStyle { get { return (Style)GetValue(LabelStyleProperty); } set { SetValue(LabelStyleProperty, value); } }
        public ImageSource OnImageSource { get { return (ImageSource)GetValue(OnImageSourceProperty); } set { SetValue(OnImageSourceProperty, value); } }
        public ImageSource OffImageSource { get { return (ImageSource)GetValue(OffImageSourceProperty); } set { SetValue(OffImageSourceProperty, value); } }

        public event EventHandler CheckChanged;

        protected readonly Image image = new Image { Aspect = Aspect.AspectFit };
        protected readonly Label label = new Label { VerticalOptions = LayoutOptions.Center };

        public RCheckbox()
        {
            Orientation = StackOrientation.Horizontal;
            Children.Add(image);
            Children.Add(label);
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => OnTapped();
            GestureRecognizers.Add(tap);
        }

        /// <summary>What a tap does: toggles the box.</summary>
        public virtual void OnTapped()
        {
            // A disabled box ignores taps: neither the value nor the event changes.
            if (!IsEnabled)
                return;
            // Setting IsChecked first runs OnCheckedChanged and updates the image, so CheckChanged
            // handlers read the new value.
            IsChecked = !IsChecked;
            CheckChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Overrides should call the base, or the image stops following IsChecked.
        /// </summary>
        protected virtual void OnCheckedChanged()
        {
            UpdateImage();
        }

        protected void UpdateImage()
        {
            image.Source = IsChecked ? OnImageSource : OffImageSource;
        }
    }
}
