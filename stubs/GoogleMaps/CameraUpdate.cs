// Stands in for Xamarin.Forms.GoogleMaps.CameraUpdate: a camera move that Map.MoveCamera or AnimateCamera makes.
namespace Xamarin.Forms.GoogleMaps
{
    public sealed class CameraUpdate
    {
        public CameraUpdate(CameraPosition cameraPosition)
        {
            CameraPosition = cameraPosition;
        }

        public CameraPosition CameraPosition { get; }
    }
}
