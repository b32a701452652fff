/*
 * Receives map requests to move to a region or to move the camera.
 */
namespace Xamarin.Forms.GoogleMaps.Internals
{
    internal interface IMapRequestDelegate
    {
        void OnMoveToRegionRequest(MoveToRegionMessage m);

        void OnMoveCameraRequest(CameraUpdateMessage m);
    }
}
