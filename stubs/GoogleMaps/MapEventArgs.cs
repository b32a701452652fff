// Stands in for Xamarin.Forms.GoogleMaps' event arguments of the Map's events.
using System;

namespace Xamarin.Forms.GoogleMaps
{
    public sealed class SelectedPinChangedEventArgs : EventArgs
    {
        internal SelectedPinChangedEventArgs(Pin selectedPin)
        {
            SelectedPin = selectedPin;
        }

        public Pin SelectedPin { get; }
    }

    public sealed class InfoWindowLongClickedEventArgs : EventArgs
    {
        internal InfoWindowLongClickedEventArgs(Pin pin)
        {
            Pin = pin;
        }

        public Pin Pin { get; }
    }

    public sealed class MapClickedEventArgs : EventArgs
    {
        internal MapClickedEventArgs(Position point)
        {
            Point = point;
        }

        public Position Point { get; }
    }

    public sealed class CameraChangedEventArgs : EventArgs
    {
        internal CameraChangedEventArgs(CameraPosition position)
        {
            Position = position;
        }

        public CameraPosition Position { get; }
    }
}
