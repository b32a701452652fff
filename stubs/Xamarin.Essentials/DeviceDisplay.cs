// Stand-in for Xamarin.Essentials.DeviceDisplay: the main display is read from env CYVOBEX_SCREEN
// ("WIDTHxHEIGHT@DENSITY" in pixels, default "1080x1920@2.625").
using System;
using System.Globalization;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Lacks the Orientation and Rotation that Xamarin.Essentials' DisplayInfo also gives.
    /// </summary>
    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        /// <summary>Width in pixels.</summary>
        public double Width { get; }

        /// <summary>Height in pixels.</summary>
        public double Height { get; }

        /// <summary>Pixels per device-independent unit.</summary>
        public double Density { get; }

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "{0}x{1}@{2}", Width, Height, Density);
    }

    public static class DeviceDisplay
    {
        public const string DefaultScreen = "1080x1920@2.625";

        /// <summary>
        /// Read from the environment at each access and throws FormatException on malformed text,
        /// where Xamarin.Essentials reports the real screen.
        /// </summary>
        public static DisplayInfo MainDisplayInfo
        {
            get
            {
                var text = Environment.GetEnvironmentVariable("CYVOBEX_SCREEN");
                if (string.IsNullOrWhiteSpace(text))
                    text = DefaultScreen;
                return Parse(text);
            }
        }

        private static DisplayInfo Parse(string text)
        {
            var at = text.Split('@');
            var wh = at[0].Split('x', 'X');
            if (at.Length > 2 || wh.Length != 2
                || !double.TryParse(wh[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var w)
                || !double.TryParse(wh[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var h)
                || w <= 0 || h <= 0)
                throw new FormatException("CYVOBEX_SCREEN must look like WIDTHxHEIGHT@DENSITY, e.g. " + DefaultScreen + ": " + text);
            double density = 1;
            if (at.Length == 2
                && (!double.TryParse(at[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out density) || density <= 0))
                throw new FormatException("CYVOBEX_SCREEN must look like WIDTHxHEIGHT@DENSITY, e.g. " + DefaultScreen + ": " + text);
            return new DisplayInfo(w, h, density);
        }
    }
}
