/*
 * Base view that tracks device orientation. On each size allocation with a positive width and
 * height, it compares the device's width to its height, stores the result in CurrentOrientation,
 * then passes it to the overridable OnOrientationChanged hook.
 */
using System;

using Xamarin.Forms;
using Zenvilix.Libs;
using Zenvilix.Libs.Controllers;
using CyvoBex.Commons;

namespace CyvoBex.Pages.UC
{
    public class UCBase : ContentView
    {
        public delegate void ButtonClickedType(object sender, EventArgs e);
        
        protected override void OnSizeAllocated(double width, double height)
        {
            // Allocations with a zero or negative side are skipped. The device's dimensions decide
            // the orientation, not this view's, and a square screen counts as Portrait.
            if (width > 0 && height > 0)
            {
                if (UIUtils.DeviceWidth() > UIUtils.DeviceHeight())
                {
                    CurrentOrientation = RContentPage.DeviceOrientation.Landscape;
                }
                else
                {
                    CurrentOrientation = RContentPage.DeviceOrientation.Portrait;
                }
            }
            base.OnSizeAllocated(width, height);

            // CurrentOrientation is already set by this point, so overrides can read it. The hook
            // fires on every valid resize, even when the orientation has not changed.
            if (width > 0 && height > 0)
            {
                if (UIUtils.DeviceWidth() > UIUtils.DeviceHeight())
                {
                    OnOrientationChanged(RContentPage.DeviceOrientation.Landscape);
                }
                else
                {
                    OnOrientationChanged(RContentPage.DeviceOrientation.Portrait);
                }
            }
        }

        public RContentPage.DeviceOrientation CurrentOrientation;

        RContentPage.DeviceOrientation _SupportDeviceOrientation;
        public RContentPage.DeviceOrientation SupportDeviceOrientation
        {
            set
            {
                _SupportDeviceOrientation = value;
            }
            get
            {
                return _SupportDeviceOrientation;
            }
        }


        public virtual void OnOrientationChanged(RContentPage.DeviceOrientation orientation)
        {
           
        }
    }
}
