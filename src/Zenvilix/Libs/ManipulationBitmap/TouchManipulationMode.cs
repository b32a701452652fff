/*
 * Internal enums: manipulation modes, from none through panning and scaling to rotation, and the
 * bitmap kinds Main, Stickers and Text.
 */
namespace Zenvilix.Libs.ManipulationBitmap
{
    enum TouchManipulationMode
    {
        None,

        PanOnly,

        IsotropicScale,
        AnisotropicScale,

        ScaleRotate,
        ScaleDualRotate
    }

    enum BitmapType
    {
        Main,
        Stickers,
        Text
    }
}
