// Stand-in for SkiaSharp.Views.Forms.Extensions: colour conversions between Xamarin.Forms and SkiaSharp.
using SkiaSharp;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public static class Extensions
    {
        public static SKColor ToSKColor(this Color color) =>
            new SKColor(Channel(color.R), Channel(color.G), Channel(color.B), Channel(color.A));

        public static Color ToFormsColor(this SKColor color) =>
            new Color(color.Red / 255.0, color.Green / 255.0, color.Blue / 255.0, color.Alpha / 255.0);

        private static byte Channel(double value)
        {
            // Color.Default has -1 channels; clamp to the byte range.
            if (value <= 0) return 0;
            if (value >= 1) return 255;
            return (byte)System.Math.Round(value * 255);
        }
    }
}
