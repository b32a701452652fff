/*
 * Static helpers for the shared UI code. GetScreenCoordinates adds up X and Y offsets while
 * walking up the parent chain, and stops below MainPage, giving a position relative to that page.
 * Every other method forwards to the platform's IUIUtils implementation, which DependencyService
 * resolves again on each call, so callers never hold the service themselves.
 */
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;

namespace CyvoBex.Commons
{
    public class UIUtils
    {
        public static Point GetScreenCoordinates(VisualElement view)
        {
            var absoluteX = view.X;
            var absoluteY = view.Y;
            // Example: a view at (10, 5) inside a layout at (0, 40) that sits on MainPage yields
            // (10, 45). A view placed directly on MainPage keeps its own X and Y.
            if (view.Parent != null && view.Parent.GetType() != typeof(MainPage))
            {
                var parentView = (VisualElement)view.Parent;
                while (parentView != null)
                {
                    absoluteX += parentView.X;
                    absoluteY += parentView.Y;

                    // Stops before adding MainPage's own offset. If no MainPage is found, the loop
                    // ends at the root, whose Parent is null or not a VisualElement.
                    if (parentView.Parent != null && parentView.Parent.GetType() == typeof(MainPage))
                    {
                        parentView = null;
                    }
                    else
                    {
                        parentView = parentView.Parent as VisualElement;
                    }
                }
            }
            return new Point(absoluteX, absoluteY);
        }

        public static double DeviceWidth()
        {
            // When no IUIUtils implementation is registered for the platform, Get returns null, so
            // this call and the calls below throw.
            return DependencyService.Get<IUIUtils>().DeviceWidth();
        }

        public static double DeviceHeight()
        {
            return DependencyService.Get<IUIUtils>().DeviceHeight();
        }

        public static ScreenSizeType DetectScreenSizeType()
        {
            return DependencyService.Get<IUIUtils>().DetectScreenSizeType();
        }

        public static string OSVersion()
        {
            return DependencyService.Get<IUIUtils>().OSVersion();
        }

        public static void PreventSleepMode(bool isPrevent)
        {
            DependencyService.Get<IUIUtils>().PreventSleepMode(isPrevent);
        }

        public static void RequestAllowLocation()
        {
            DependencyService.Get<IUIUtils>().RequestAllowLocation();
        }

        public static void UpdateNotificationNumberIcon(int number)
        {
            DependencyService.Get<IUIUtils>().UpdateNotificationNumberIcon(number);
        }

        /// <summary>
        /// The bytes are passed through unchanged in shape, and the platform implementation decides
        /// the resizing and the output format.
        /// </summary>
        public static byte[] ResizeIconForDisplayAtMap(byte[] iconBytes)
        {
            return DependencyService.Get<IUIUtils>().ResizeIconForDisplayAtMap(iconBytes);
        }

        public static void SetScreenOrientation(RContentPage.DeviceOrientation orientation)
        {
            DependencyService.Get<IUIUtils>().SetScreenOrientation(orientation);
        }
    }
}
