/*
 * Contract pairing a numeric services status query with a boolean map setup call.
 */
namespace CyvoBex.Commons
{
    public interface IInitMap
    {
        int GetGooglePlayServicesStatus();

        bool InitGoogleMap();
    }
}
