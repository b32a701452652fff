// Stands in for Xamarin.Forms.GoogleMaps.BitmapDescriptor and BitmapDescriptorFactory: a pin's icon, an image of
// the app's bundle or a stream (nothing is drawn here; the renderer would load it).
using System.IO;

namespace Xamarin.Forms.GoogleMaps
{
    public sealed class BitmapDescriptor
    {
        internal BitmapDescriptor(string bundleName, Stream stream)
        {
            BundleName = bundleName;
            Stream = stream;
        }

        public string BundleName { get; }

        public Stream Stream { get; }
    }

    public static class BitmapDescriptorFactory
    {
        /// <summary>An image of the app's bundle; width and height (the fork's) would scale it, null keeps its size.</summary>
        public static BitmapDescriptor FromBundle(string bundleName, double? width = null, double? height = null)
        {
            return new BitmapDescriptor(bundleName, null);
        }

        public static BitmapDescriptor FromStream(Stream stream)
        {
            return new BitmapDescriptor(null, stream);
        }
    }
}
