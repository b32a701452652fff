// Stands in for Xamarin.Forms.GoogleMaps.CameraUpdate: a camera move that Map.MoveCamera or AnimateCamera makes.
using Xamarin.Forms.GoogleMaps.Internals;

namespace Xamarin.Forms.GoogleMaps
{
    public sealed class CameraUpdate
    {
        internal CameraUpdate(CameraPosition cameraPosition)
        {
            UpdateType = CameraUpdateType.CameraPosition;
            CameraPosition = cameraPosition;
        }

        internal CameraUpdateType UpdateType { get; }

        public CameraPosition CameraPosition { get; }
    }
}
