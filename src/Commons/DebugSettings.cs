/*
 * Holds static, writable default coordinates and a navigation speed in km/h.
 */
namespace CyvoBex.Commons
{
    public class DebugSettings
    {
        public DebugSettings()
        {
        }

        public static double Latitude = 35.680475;
        public static double Longitude = 139.768353;
        public static double AutoNavigationSpeed = 50; // 50km/h
    }
}
