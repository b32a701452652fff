/*
 * Internal enum of the sources a bitmap descriptor can come from.
 */
namespace Xamarin.Forms.GoogleMaps
{
    internal enum BitmapDescriptorType
    {
        Default,
        Bundle,
        Stream,
        AbsolutePath,
        View
    }
}
