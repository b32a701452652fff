using Xamarin.Forms;

namespace Zenvilix.Libs.Controllers
{
    /// <summary>ScrollView whose vertical scrolling can be switched off.</summary>
    public class RScrollView : ScrollView
    {
        public static readonly BindableProperty EnableVerticalScrollProperty = BindableProperty.Create(nameof(EnableVerticalScroll), typeof(bool), typeof(RScrollView), true,
            propertyChanged: (b, o, n) => ((RScrollView)b).VerticalScrollBarVisibility = (bool)n ? ScrollBarVisibility.Default : ScrollBarVisibility.Never);
        public static readonly BindableProperty DelaysContentTouchesProperty = BindableProperty.Create(nameof(DelaysContentTouches), typeof(bool), typeof(RScrollView), true);

        public bool EnableVerticalScroll { get { return (bool)GetValue(EnableVerticalScrollProperty); } set { SetValue(EnableVerticalScrollProperty, value); } }
        public bool DelaysContentTouches { get { return (bool)GetValue(DelaysContentTouchesProperty); } set { SetValue(DelaysContentTouchesProperty, value); } }
    }
}
