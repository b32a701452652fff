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
        /// <summary>Off while a finger draws on a paint view inside: the platform then leaves the touches to it.</summary>
        public bool EnableScroll { get; set; } = true;
        /// <summary>Each touch on the view, at its location in the view (ConstructionInputPage).</summary>
        public event EventHandler<Point> HitTestEvent;
        /// <summary>Raised by the platform for each touch.</summary>
        public void SendHitTest(Point location) => HitTestEvent?.Invoke(this, location);
    }
}
