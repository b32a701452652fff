using System.Collections.ObjectModel;
using SkiaSharp;
using Xamarin.Forms;

namespace Zenvilix.Libs.Helper
{
    /// <summary>SkiaSharp helpers of the image editor.</summary>
    public static class SkiaHelper
    {
        /// <summary>The colours the editor offers for paint and text.</summary>
        public static ObservableCollection<Color> GetColors()
        {
            return new ObservableCollection<Color>
            {
                Color.Black, Color.White, Color.Red, Color.Orange, Color.Yellow, Color.Green, Color.Blue, Color.Purple
            };
        }

        /// <summary>The bitmap as PNG bytes; null for no bitmap.</summary>
        public static byte[] SKBitmapToBytes(SKBitmap bitmap)
        {
            if (bitmap == null)
                return null;
            using (var image = SKImage.FromBitmap(bitmap))
            using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
                return data.ToArray();
        }
    }
}
