using System;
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

        /// <summary>When on, a touch inside the scrolled content is reported through TouchInsideEvent.</summary>
        public bool EnableTouch { get; set; }

        /// <summary>A touch inside the content, at its location in the view.</summary>
        public event EventHandler<Point> TouchInsideEvent;

        /// <summary>Raised by the platform for a touch inside the content; ignored unless EnableTouch.</summary>
        public void SendTouchInside(Point location)
        {
            if (EnableTouch)
                TouchInsideEvent?.Invoke(this, location);
        }
    }
}
