// Stand-in for Plugin.Geolocator.CrossGeolocator: a GPS that stands at the position of env CYVOBEX_POSITION
// ("lat,lon", default "35.6812,139.7671"), read at each fix; while listening, a fix's speed is the distance from the
// last fix over the time between them, so a setting that moves makes a moving receiver. Addresses are made from the
// coordinates, with no network.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        private static readonly Lazy<IGeolocator> current = new Lazy<IGeolocator>(() => new SettingGeolocator());

        /// <summary>
        /// True on any platform here; the real CrossGeolocator reports false where the plugin has
        /// no implementation.
        /// </summary>
        public static bool IsSupported => true;

        public static IGeolocator Current => current.Value;
    }

    internal sealed class SettingGeolocator : IGeolocator
    {
        public const string DefaultPosition = "35.6812,139.7671";

        /// <summary>The accuracy of every fix, in metres.</summary>
        private const double FixAccuracy = 5;

        private readonly object gate = new object();
        private Timer listener;
        private Position lastFix;
        private DateTime lastFixTime;

        /// <summary>
        /// Only stored: every fix carries the fixed accuracy, while the real plugin passes this
        /// value to the platform's location request.
        /// </summary>
        public double DesiredAccuracy { get; set; } = 100;

        public bool IsListening
        {
            get { lock (gate) return listener != null; }
        }

        /// <summary>
        /// Always true here; the real plugin reports whether the device's location services are on.
        /// </summary>
        public bool IsGeolocationEnabled => true;

        public event EventHandler<PositionEventArgs> PositionChanged;

        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            if (timeout.HasValue && timeout.Value <= TimeSpan.Zero)
                throw new ArgumentOutOfRangeException(nameof(timeout), "timeout must be positive");
            token?.ThrowIfCancellationRequested();
            // Answers at once from the setting and ignores includeHeading, while the real plugin
            // waits for a fix and can time out.
            return Task.FromResult(ReadPosition());
        }

        public Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position, string mapKey = null)
        {
            if (position == null) throw new ArgumentNullException(nameof(position));
            IEnumerable<Address> list = new[] { AddressOf(position.Latitude, position.Longitude) };
            return Task.FromResult(list);
        }

        public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null)
        {
            if (minimumTime < TimeSpan.Zero) throw new ArgumentOutOfRangeException(nameof(minimumTime));
            if (minimumDistance < 0) throw new ArgumentOutOfRangeException(nameof(minimumDistance));
            // A fix every minimumTime (at least every 100 ms), as a receiver standing still would give.
            var period = minimumTime < TimeSpan.FromMilliseconds(100) ? TimeSpan.FromMilliseconds(100) : minimumTime;
            lock (gate)
            {
                // A second start only restarts the timer here, while the real plugin throws
                // InvalidOperationException when already listening; minimumDistance,
                // includeHeading and listenerSettings are ignored.
                listener?.Dispose();
                lastFix = null;
                listener = new Timer(_ => RaisePositionChanged(), null, period, period);
            }
            return Task.FromResult(true);
        }

        public Task<bool> StopListeningAsync()
        {
            lock (gate)
            {
                listener?.Dispose();
                listener = null;
            }
            return Task.FromResult(true);
        }

        private void RaisePositionChanged()
        {
            Position position;
            try
            {
                position = ReadPosition();
            }
            catch (FormatException e)
            {
                Console.WriteLine("Geolocator: " + e.Message);
                return;
            }
            var now = DateTime.UtcNow;
            lock (gate)
            {
                if (lastFix != null && now > lastFixTime)
                    position.Speed = Meters(lastFix, position) / (now - lastFixTime).TotalSeconds;
                lastFix = position;
                lastFixTime = now;
            }
            PositionChanged?.Invoke(this, new PositionEventArgs(position));
        }

        private static Position ReadPosition()
        {
            var text = Environment.GetEnvironmentVariable("CYVOBEX_POSITION");
            if (string.IsNullOrWhiteSpace(text))
                text = DefaultPosition;
            var parts = text.Split(',');
            if (parts.Length != 2
                || !double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                || !double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var lon)
                || lat < -90 || lat > 90 || lon < -180 || lon > 180)
                throw new FormatException("CYVOBEX_POSITION must be \"lat,lon\" in degrees, e.g. " + DefaultPosition + ": " + text);
            return new Position(lat, lon) { Accuracy = FixAccuracy, Speed = 0 };
        }

        /// <summary>The distance on the earth's surface between two fixes, in metres (haversine).</summary>
        private static double Meters(Position a, Position b)
        {
            const double radius = 6371000, rad = Math.PI / 180;
            var dLat = (b.Latitude - a.Latitude) * rad;
            var dLon = (b.Longitude - a.Longitude) * rad;
            var h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(a.Latitude * rad) * Math.Cos(b.Latitude * rad) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * radius * Math.Atan2(Math.Sqrt(h), Math.Sqrt(1 - h));
        }

        /// <summary>
        /// An address made from the coordinates alone: the latitude, the longitude, and the UTM grid
        /// zone that holds them (e.g. "35.6812N", "139.7671E", "UTM 54S").
        /// </summary>
        private static Address AddressOf(double lat, double lon)
        {
            var ci = CultureInfo.InvariantCulture;
            var zone = (int)Math.Floor((lon + 180) / 6) % 60 + 1;
            const string bands = "CDEFGHJKLMNPQRSTUVWX";
            var band = bands[Math.Max(0, Math.Min(bands.Length - 1, (int)Math.Floor((lat + 80) / 8)))];
            return new Address
            {
                Latitude = lat,
                Longitude = lon,
                SubLocality = Math.Abs(lat).ToString("0.0000", ci) + (lat >= 0 ? "N" : "S"),
                Locality = Math.Abs(lon).ToString("0.0000", ci) + (lon >= 0 ? "E" : "W"),
                AdminArea = "UTM " + zone.ToString(ci) + band
            };
        }
    }
}
