/*
 * Button that adds bindable layout settings, a Tag for per-row data and an OnClick event that
 * follows every Clicked. Only BorderRadius acts in this class, copying its value into the base
 * CornerRadius; the other settings are only stored here.
 */
using System;
using Xamarin.Forms;

namespace Zenvilix.Libs.Controllers
{
    /// <summary>
    /// Button with the app's extra layout settings, a Tag and an OnClick event raised with Clicked.
    /// </summary>
    public class RButton : Button
    {
        public static readonly BindableProperty TagProperty = BindableProperty.Create(nameof(Tag), typeof(object), typeof(RButton));
        /// <summary>
        /// The default of -1 never reaches CornerRadius, because the callback runs only on a
        /// change; setting 0 or more copies that radius across.
        /// </summary>
        public static readonly BindableProperty BorderRadiusProperty = BindableProperty.Create(nameof(BorderRadius), typeof(int), typeof(RButton), -1,
            propertyChanged: (b, o, n) => ((RButton)b).CornerRadius = (int)n);
        public static readonly BindableProperty FontSizeToFixProperty = BindableProperty.Create(nameof(FontSizeToFix), typeof(bool), typeof(RButton), false);
        public static readonly BindableProperty ImagePaddingProperty = BindableProperty.Create(nameof(ImagePadding), typeof(Thickness), typeof(RButton), default(Thickness));
        public static readonly BindableProperty TitlePaddingProperty = BindableProperty.Create(nameof(TitlePadding), typeof(Thickness), typeof(RButton), default(Thickness));
        public static readonly BindableProperty TextAlignmentProperty = BindableProperty.Create(nameof(TextAlignment), typeof(TextAlignment), typeof(RButton), TextAlignment.Center);
        public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(RButton), Aspect.AspectFit);

        /// <summary>
        /// Tag holds any object; the statistics rows, for example, bind it to itemId.
        /// </summary>
        public object Tag { get { return GetValue(TagProperty); } set { SetValue(TagProperty, value); } }
        public int BorderRadius { get { return (int)GetValue(BorderRadiusProperty); } set { SetValue(BorderRadiusProperty, value); } }
        public bool FontSizeToFix { get { return (bool)GetValue(FontSizeToFixProperty); } set { SetValue(FontSizeToFixProperty, value); } }
        public Thickness ImagePadding { get { return (Thickness)GetValue(ImagePaddingProperty); } set { SetValue(ImagePaddingProperty, value); } }
        public Thickness TitlePadding { get { return (Thickness)GetValue(TitlePaddingProperty); } set { SetValue(TitlePaddingProperty, value); } }
        public TextAlignment TextAlignment { get { return (TextAlignment)GetValue(TextAlignmentProperty); } set { SetValue(TextAlignmentProperty, value); } }
        public Aspect Aspect { get { return (Aspect)GetValue(AspectProperty); } set { SetValue(AspectProperty, value); } }

        public event EventHandler OnClick;

        public RButton()
        {
            // Subscribed in the constructor, so it runs before handlers added to Clicked later;
            // OnClick's sender is this button, the same as Clicked's.
            Clicked += (s, e) => OnClick?.Invoke(this, e);
        }
    }
}
