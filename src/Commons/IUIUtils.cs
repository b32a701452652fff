/*
 * Collects device queries and UI actions behind one contract: screen size and class, GPS state, OS
 * version, sleep prevention, location request, badge number, map icon resizing and orientation.
 */
using Zenvilix.Libs.Controllers;

namespace CyvoBex.Commons
{
    public enum ScreenSizeType
    {
        Xsmall = 0,
        Small = 1,
        Medium = 2,
        Large = 3,
        XLarge = 4,
        SpecialDevice = 5,
        /// <summary>
        /// MediumTablet is 6, after SpecialDevice, so numeric order does not follow size.
        /// </summary>
        MediumTablet = 6
    }

    public interface IUIUtils
    {
        double DeviceWidth();

        double DeviceHeight();

        bool IsGPSEnabled();

        ScreenSizeType DetectScreenSizeType();

        string OSVersion();

        void PreventSleepMode(bool isPrevent);

        void RequestAllowLocation();

        void UpdateNotificationNumberIcon(int number);

        byte[] ResizeIconForDisplayAtMap(byte[] iconBytes);

        void SetScreenOrientation(RContentPage.DeviceOrientation orientation);
    }
}
