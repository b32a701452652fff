/*
 * Carries touch events from a platform effect into shared Xamarin.Forms code: TouchEffect raises
 * TouchAction through OnTouchAction, and each event arrives as a TouchActionEventArgs describing
 * one touch point.
 */
using System;
using Xamarin.Forms;

namespace CyvoBex.Commons.TouchTracking
{
    public class TouchActionEventArgs : EventArgs
    {
        /// <summary>
        /// All four values are fixed here; the private setters keep handlers from changing an event
        /// after it is raised.
        /// </summary>
        public TouchActionEventArgs(long id, TouchActionType type, Point location, bool isInContact)
        {
            Id = id;
            Type = type;
            Location = location;
            IsInContact = isInContact;
        }

        public long Id { private set; get; }

        public TouchActionType Type { private set; get; }

        public Point Location { private set; get; }

        public bool IsInContact { private set; get; }
    }

    /// <summary>
    /// Routes to the platform effect registered as "CyvoBex.TouchEffect". Platform code calls
    /// OnTouchAction to raise TouchAction.
    /// </summary>
    public class TouchEffect : RoutingEffect
    {
        public event TouchActionEventHandler TouchAction;

        public TouchEffect() : base("CyvoBex.TouchEffect")
        {
        }

        public bool Capture { set; get; }

        public void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            // The element becomes the event sender; with no subscribers the call does nothing.
            TouchAction?.Invoke(element, args);
        }
    }
}
