// Stands in for Xamarin.Forms.GoogleMaps.Internals.CameraUpdateMessage: a request to move the camera, animated
// over Duration when a Callback waits for its end (Map.AnimateCamera), at once otherwise (Map.MoveCamera).
using System;

namespace Xamarin.Forms.GoogleMaps.Internals
{
    public sealed class CameraUpdateMessage
    {
        internal CameraUpdateMessage(CameraUpdate update, TimeSpan? duration, IAnimationCallback callback)
        {
            Update = update;
            Duration = duration;
            Callback = callback;
        }

        public CameraUpdate Update { get; }

        public TimeSpan? Duration { get; }

        internal IAnimationCallback Callback { get; }
    }
}
