using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zenvilix.Libs.Controllers
{
    /// <summary>
    /// {HexColor rgba=RRRGGGBBBAAA}: a colour from four three-digit decimal parts, e.g. 255255255255 is opaque white.
    /// </summary>
    [ContentProperty(nameof(rgba))]
    public class HexColorExtension : IMarkupExtension<Color>
    {
        public string rgba { get; set; }

        public Color ProvideValue(IServiceProvider serviceProvider)
        {
            int Part(int index) => int.Parse(rgba.Substring(index * 3, 3));
            return Color.FromRgba(Part(0), Part(1), Part(2), Part(3));
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
