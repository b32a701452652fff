/*
 * Internal enum of camera update kinds: position, position with zoom, bounds, full camera.
 */
namespace Xamarin.Forms.GoogleMaps.Internals
{
    internal enum CameraUpdateType
    {
        LatLng,
        LatLngZoom,
        LatLngBounds,
        CameraPosition,
    }
}
