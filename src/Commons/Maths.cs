/*
 * Spherical-earth geometry on latitude/longitude in degrees, with distances in metres. Bearing is
 * the shared building block: PositionInLine, the cross-track and along-track functions, and
 * IsInLine all use it. IsInLine projects a point onto a segment when the point is close enough to
 * it. Positions returned here have their longitude wrapped into [-180, 180). The zoom and scale
 * helpers estimate map zoom from screen width and radius, and ground size per pixel.
 */
using System;
using Xamarin.Forms.GoogleMaps;

namespace CyvoBex.Commons
{
    public class Maths
    {
        // 地球の円周(km)
        private const double EarthCircumferenceKm = 40030.173592041145;
        // 地球半径
        private const double EarchR = 6371000;

        /// <summary>
        /// 度数からラジアンへ変換
        /// </summary>
        /// <param name="degree">Degree.</param>
        public static double ToRadian(double degree)
        {
            return degree * Math.PI / 180;
        }

        /// <summary>
        /// ラジアンから度数へ変換
        /// </summary>
        /// <param name="radian">Radian.</param>
        public static double ToDegree(double radian)
        {
            return radian * 180 / Math.PI;
        }

		/// <summary>
        /// 北から終点（緯度1、経度2）の方向角
		/// </summary>
		/// <param name="lat1">始点の緯度</param>
		/// <param name="lon1">始点の経度</param>
		/// <param name="lat2">終点の緯度</param>
		/// <param name="lon2">終点の経度</param>
		/// <returns></returns>
        public static double AngleWithNorth(double lat1, double lon1, double lat2, double lon2)
        {
            // Unlike Bearing, returns the raw atan2 angle in (-180, 180]; a target due west gives
            // -90 instead of 270.
            var y = Math.Sin(ToRadian(lon2 - lon1)) * Math.Cos(ToRadian(lat2));
            var x = Math.Cos(ToRadian(lat1)) * Math.Sin(ToRadian(lat2)) - Math.Sin(ToRadian(lat1)) * Math.Cos(ToRadian(lat2)) * Math.Cos(ToRadian(lon2 - lon1));
            return Math.Atan2(y, x) * 180 / Math.PI;
        }

        /// <summary>
        /// 北から時計回りの始点と終点の間方角（2点からの距離ではない）
        /// </summary>
        /// <param name="lat1">始点の緯度</param>
        /// <param name="lon1">始点の経度</param>
        /// <param name="lat2">終点の緯度</param>
        /// <param name="lon2">終点の経度</param>
        public static double Bearing(double lat1, double lon1, double lat2, double lon2)
        {
            var radLat1 = ToRadian(lat1);
            var radLat2 = ToRadian(lat2);
            var radLon = ToRadian(lon2 - lon1);
            var y = Math.Sin(radLon) * Math.Cos(radLat2);
            var x = Math.Cos(radLat1) * Math.Sin(radLat2) - Math.Sin(radLat1) * Math.Cos(radLat2) * Math.Cos(radLon);
            // Adding 360 and taking % 360 maps (-180, 180] into [0, 360): -90 becomes 270 and 45
            // stays 45.
            return (ToDegree(Math.Atan2(y, x)) + 360) % 360;
        }

        public static Position PositionInLine(double startLat, double startLon, double endLat, double endLon, double distance)
        {
            // Only the direction from start to end is used. The distance is measured from the
            // start along that direction and can go past the end point.
            var theta = Bearing(startLat, startLon, endLat, endLon);
            return PositionAfterBearing(startLat, startLon, theta, distance);
        }

        /// <summary>
        /// 指定した方向角(時計回りに北から指定)と距離から移動した先の座標を算出
        /// </summary>
        /// <returns>The after bearing.</returns>
        /// <param name="startLat">Start lat.</param>
        /// <param name="startLon">Start lon.</param>
        /// <param name="bearing">Bearing.</param>
        /// <param name="distance">Distance.</param>
        public static Position PositionAfterBearing(double startLat, double startLon, double bearing, double distance)
        {
            // Angular distance in radians: the distance divided by the radius, so 1000 m gives
            // about 0.000157.
            var cosR = distance / EarchR;
            var radBearing = ToRadian(bearing);
            var radLat1 = ToRadian(startLat);
            var radLon1 = ToRadian(startLon);

            var sinLat1 = Math.Sin(radLat1);
            var cosLat1 = Math.Cos(radLat1);

            var sinCosR = Math.Sin(cosR);
            var cosCosR = Math.Cos(cosR);

            var sinBeaeing = Math.Sin(radBearing);
            var cosBearing = Math.Cos(radBearing);

            var sinRadLat2 = sinLat1 * cosCosR + cosLat1 * sinCosR * cosBearing;
            var radLat2 = Math.Asin(sinRadLat2);
            var y = sinBeaeing * sinCosR * cosLat1;
            var x = cosCosR - sinLat1 * sinRadLat2;

            var radLon2 = radLon1 + Math.Atan2(y, x);

            // Example of the longitude wrap: a raw 190 becomes (190 + 540) % 360 - 180 = -170, and
            // -190 becomes 170.
            return new Position(ToDegree(radLat2), (ToDegree(radLon2) + 540) % 360 - 180);
        }

        /// <summary>
        /// 2点間距離
        /// </summary>
        /// <returns>The distance.</returns>
        /// <param name="lat1">Lat1.</param>
        /// <param name="lon1">Lon1.</param>
        /// <param name="lat2">Lat2.</param>
        /// <param name="lon2">Lon2.</param>
        public static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            var rlat1 = ToRadian(lat1);
            var rlon1 = ToRadian(lon1);
            var rlat2 = ToRadian(lat2);
            var rlon2 = ToRadian(lon2);

            var a2 = rlat2 - rlat1;
            var b2 = rlon2 - rlon1;

            // Haversine formula. Example: two equator points 1 degree of longitude apart give
            // about 111,195 m with this radius.
            var alat = Math.Sin(a2 / 2.0) * Math.Sin(a2 / 2.0) +
                              Math.Cos(rlat1) * Math.Cos(rlat2) * Math.Sin(b2 / 2.0) * Math.Sin(b2 / 2.0);

            return 2 * Math.Atan2(Math.Sqrt(alat), Math.Sqrt(1 - alat)) * EarchR;
        }

        public static double crossTrackDistance(double lat, double lon, double startLat, double startLon, double endLat, double endLon)
        {
            // vd is the angular distance from start to point. The result is the signed offset from
            // the great circle through start and end, positive when the point lies clockwise (to
            // the right) of the start-to-end direction.
            var vd = Distance(startLat, startLon, lat, lon) / EarchR;
            var fba = ToRadian(Bearing(startLat, startLon, lat, lon));
            var fbb = ToRadian(Bearing(startLat, startLon, endLat, endLon));

            return (Math.Asin(Math.Sin(vd) * Math.Sin(fba - fbb))) * EarchR;
        }

        public static double alongTrackDistance(double lat, double lon, double startLat, double startLon, double endLat, double endLon)
        {
            var vd = Distance(startLat, startLon, lat, lon) / EarchR;
            var fba = ToRadian(Bearing(startLat, startLon, lat, lon));
            var fbb = ToRadian(Bearing(startLat, startLon, endLat, endLon));

            var ct = Math.Asin(Math.Sin(vd) * Math.Sin(fba - fbb));

            // Distance from the start to the foot of the perpendicular. It is negative when the
            // point is behind the start, and Math.Sign gives 0 when the two bearings differ by
            // exactly 90 degrees.
            return Math.Acos(Math.Cos(vd) / Math.Abs(Math.Cos(ct))) * Math.Sign(Math.Cos(fbb - fba)) * EarchR;
        }

        /// <summary>
        /// 指定した座標が経路線上にあるかどうか
        /// </summary>
        /// <returns>true:線上 false:線上になし</returns>
        /// <param name="lat">Lat.</param>
        /// <param name="lon">Lon.</param>
        /// <param name="lat1">Lat1.</param>
        /// <param name="lon1">Lon1.</param>
        /// <param name="lat2">Lat2.</param>
        /// <param name="lon2">Lon2.</param>
        /// <param name="accuracy">Accuracy.</param>
        public static Position? IsInLine(double lat, double lon, double lat1, double lon1, double lat2, double lon2, double accuracy)
        {
            // Returns the projected point on the segment, or null when the point is off the
            // segment; the return value is not a bool.
            var crossTrack = crossTrackDistance(lat, lon, lat1, lon1, lat2, lon2);
            var alongTrack = alongTrackDistance(lat, lon, lat1, lon1, lat2, lon2);
            var distance = Distance(lat1, lon1, lat2, lon2);

            // accuracyだけの誤差を認める
            if ((Math.Abs(crossTrack) < (accuracy + 10)) &&
                (alongTrack >= 0.0) &&
                (alongTrack < distance))
            {
                // 線上にあり
                var trackDistance = alongTrackDistance(lat, lon, lat1, lon1, lat2, lon2);
                // Example: with accuracy 5, a point 12 m to the side and 300 m along a 500 m
                // segment passes (12 < 15). The result is the point 300 m from lat1/lon1 toward
                // lat2/lon2.
                var bearing = Bearing(lat1, lon1, lat2, lon2);

                return PositionAfterBearing(lat1, lon1, bearing, trackDistance);
            }
            return null;
        }

		/// <summary>
		/// マップのズームレベルを取得
		/// </summary>
		/// <returns>The zoom level.</returns>
		/// <param name="ScreenWidth">Screen width.</param>
		/// <param name="radius">Radius.</param>
		/// <param name="latitude">Latitude.</param>
		/// <remarks> Google suggested the following formula:
		/// http://code.google.com/apis/maps/documentation/staticmaps/#Zoomlevels
		/// zoomLevel = log2(360 / angle * mapSizeInPixels / 256)
		/// Google simplified this formula for latitude 56.369103090022
		/// zoomLevel = 8.7 - ln(angle)
		/// 並用したほうが、誤差が少なくて済む
		/// </remarks>
		public static double CalculateZoomLevel(double ScreenWidth, int radius, double latitude)
		{
			// Example: ScreenWidth 1000, radius 1000 and latitude 0 give log2(6371000 × 1000 /
			// 256000) ≈ 14.60. That rounds to 15, and adding 1 gives 16. Higher latitudes reduce
			// scale and give a lower zoom.
			double scale = Math.Cos(Math.PI * latitude / 180);
			return Math.Round(Math.Log((EarchR * ScreenWidth * scale) / (radius * 256)) / Math.Log(2)) + 1;
		}

		/// <summary>
		/// 地図の特定のズームレベルの縮尺から、ピクセル配置する座標間の図形距離を算出
		/// https://stackoverflow.com/questions/27545081/google-static-map-pixels-per-meter
		/// https://ja.wikipedia.org/wiki/%E3%82%BA%E3%83%BC%E3%83%A0%E3%83%AC%E3%83%99%E3%83%AB
		/// </summary>
		/// <returns>The pixels per meter.</returns>
		/// <param name="lat">Lat.</param>
		/// <param name="zoom">Zoom.</param>
		public static double getPixelsPerMeter(double lat, double zoom)
		{
            // Returns ground metres per pixel of a 256-pixel tile at that zoom, using a 6,378,137
            // m radius. At latitude 0 and zoom 0 this is about 156,543 m, and each zoom step
            // halves it.
            return Math.Cos(lat * Math.PI / 180) * 2 * Math.PI * 6378137 / (256 * Math.Pow(2, zoom));
		}

		/// <summary>
		/// 平面上で指定した関連と指定した距離を与えるピクセルの座標間の変化量を算出
		/// </summary>
		/// <returns>The degree pixels per meter.</returns>
		/// <param name="latitude">Latitude.</param>
		/// <param name="longitude">Longitude.</param>
		/// <param name="distance">Distance.</param>
		/// <param name="theta">Theta.</param>
		public static double getDegreePixelsPerMeter(double latitude, double longitude, double distance, double theta)
		{
            // theta is used directly as radians. Only the sine component is returned, divided by
            // 110540: a distance of 1105.4 with theta π/2 gives 0.01.
            double bias_x = distance * Math.Cos(theta);
            double bias_y = distance * Math.Sin(theta);
            double bias_lat = (bias_x / (111320 * Math.Cos(latitude)));
			return bias_y / 110540;
		}
    }
}
