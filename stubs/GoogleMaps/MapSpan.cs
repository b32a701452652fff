// Stands in for Xamarin.Forms.GoogleMaps.MapSpan: a region of the map, a centre and its height and width in degrees.
using System;
using Xamarin.Forms.GoogleMaps.Internals;

namespace Xamarin.Forms.GoogleMaps
{
    public sealed class MapSpan
    {
        // About one metre: a region is never smaller
        private const double MinimumRangeDegrees = 0.001 / 111;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, MinimumRangeDegrees), 90.0);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, MinimumRangeDegrees), 180.0);
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        /// <summary>The region around center that reaches radius in each direction.</summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            // A degree of latitude is a 360th of the circumference; a degree of longitude shrinks with cos(latitude)
            var latitudeDegrees = radius.Kilometers / GeoConstants.EarthCircumferenceKm * 360;
            var latitudeCircumferenceKm = GeoConstants.EarthCircumferenceKm * Math.Cos(center.Latitude * Math.PI / 180.0);
            var longitudeDegrees = radius.Kilometers / latitudeCircumferenceKm * 360;
            return new MapSpan(center, 2 * latitudeDegrees, 2 * longitudeDegrees);
        }
    }
}
