// Stands in for Xamarin.Forms.GoogleMaps.CameraPosition: where the map's camera looks, its zoom, bearing and tilt.
namespace Xamarin.Forms.GoogleMaps
{
    public sealed class CameraPosition
    {
        public CameraPosition(Position target, double zoom, double bearing = 0d, double tilt = 0d)
        {
            Target = target;
            Zoom = zoom;
            Bearing = bearing;
            Tilt = tilt;
        }

        public Position Target { get; }

        public double Zoom { get; }

        /// <summary>Degrees clockwise from north.</summary>
        public double Bearing { get; }

        /// <summary>Degrees from looking straight down.</summary>
        public double Tilt { get; }
    }
}
