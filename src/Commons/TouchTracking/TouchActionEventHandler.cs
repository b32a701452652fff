/*
 * Delegate type for touch events that carries the sender and a TouchActionEventArgs.
 */
namespace CyvoBex.Commons.TouchTracking
{
    public delegate void TouchActionEventHandler(object sender, TouchActionEventArgs args);
}
