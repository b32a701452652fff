/*
 * Two-method callback for an animation that finishes normally or is cancelled.
 */
namespace Xamarin.Forms.GoogleMaps.Internals
{
    internal interface IAnimationCallback
    {
        void OnFinished();
        void OnCanceled();
    }
}
