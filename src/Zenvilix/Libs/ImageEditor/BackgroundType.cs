/*
 * Background kinds: transparent, a color or a stretched image; the default is Transparent.
 */
namespace Zenvilix.Libs.ImageEditor
{
    public enum BackgroundType
    {
        Transparent,
        Color,
        StretchedImage
    }
}
