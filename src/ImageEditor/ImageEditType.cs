/*
 * Image editor modes, from crop and paint to text, stickers and erase.
 */
namespace CyvoBex.ImageEditor
{
    public enum ImageEditType
    {
        CropRotate,
        Paint,
        SelectType,
        Text,
        Stickers,
        Info,
        Erase
    }
}
