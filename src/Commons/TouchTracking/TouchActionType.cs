/*
 * Touch phases, from entering through press, move and release to exit or cancel.
 */
namespace CyvoBex.Commons.TouchTracking
{
    public enum TouchActionType
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Exited,
        Cancelled
    }
}
