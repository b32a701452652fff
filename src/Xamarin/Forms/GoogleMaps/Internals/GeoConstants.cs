/*
 * Earth-size and unit-conversion constants for distance calculations.
 */
using System;

namespace Xamarin.Forms.GoogleMaps.Internals
{
    internal static class GeoConstants
    {
        public const double EarthRadiusKm = 6371;
        /// <summary>
        /// Derived from the radius: 2π × 6371 ≈ 40030 km.
        /// </summary>
        public const double EarthCircumferenceKm = 2 * Math.PI * EarthRadiusKm;
        public const double MetersPerMile = 1609.344;
        public const double MetersPerKilometer = 1000f;
    }
}
