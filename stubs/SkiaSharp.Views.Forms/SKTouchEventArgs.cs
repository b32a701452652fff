// Stand-in for SkiaSharp.Views.Forms touch events: SKTouchAction and SKTouchEventArgs.
using System;
using SkiaSharp;

namespace SkiaSharp.Views.Forms
{
    public enum SKTouchAction
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Cancelled,
        Exited
    }

    public class SKTouchEventArgs : EventArgs
    {
        public SKTouchEventArgs(long id, SKTouchAction type, SKPoint location, bool inContact)
        {
            Id = id;
            ActionType = type;
            Location = location;
            InContact = inContact;
        }

        /// <summary>Identifies one finger for the whole of its touch.</summary>
        public long Id { get; }

        public SKTouchAction ActionType { get; }

        /// <summary>Where the touch is, in canvas pixels.</summary>
        public SKPoint Location { get; }

        public bool InContact { get; }

        /// <summary>Set by a handler to keep receiving the rest of this touch.</summary>
        public bool Handled { get; set; }

        public override string ToString() => $"{ActionType} #{Id} at {Location} (in contact: {InContact})";
    }
}
