// Stand-in for Plugin.Geolocator.Abstractions: the geolocator interface, positions, addresses and listener settings.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Geolocator.Abstractions
{
    public interface IGeolocator
    {
        /// <summary>Wanted accuracy in metres.</summary>
        double DesiredAccuracy { get; set; }

        bool IsListening { get; }

        bool IsGeolocationEnabled { get; }

        event EventHandler<PositionEventArgs> PositionChanged;

        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);

        Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position, string mapKey = null);

        Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null);

        Task<bool> StopListeningAsync();
    }

    public class Position
    {
        public Position()
        {
        }

        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>Accuracy in metres.</summary>
        public double Accuracy { get; set; }

        /// <summary>Speed in metres per second.</summary>
        public double Speed { get; set; }

        public override string ToString() => FormattableString.Invariant($"{Latitude},{Longitude} (±{Accuracy} m)");
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position)
        {
            Position = position ?? throw new ArgumentNullException(nameof(position));
        }

        public Position Position { get; }
    }

    public class Address
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public string SubLocality { get; set; }

        public string Locality { get; set; }

        public string AdminArea { get; set; }
    }

    public enum ActivityType
    {
        Other,
        AutomotiveNavigation,
        Fitness,
        OtherNavigation
    }

    public class ListenerSettings
    {
        public ActivityType ActivityType { get; set; } = ActivityType.Other;

        public double? DeferralDistanceMeters { get; set; }

        public TimeSpan? DeferralTime { get; set; }

        public bool PauseLocationUpdatesAutomatically { get; set; }
    }
}
