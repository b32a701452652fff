using SkiaSharp;

namespace Zenvilix.Libs.ManipulationBitmap
{
    /// <summary>
    /// One layer of the image editor's canvas: the main image, a sticker or a text (its Text and Color
    /// kept so it can be edited again). Matrix places the bitmap on the canvas, in canvas pixels.
    /// </summary>
    class TouchManipulationBitmap
    {
        public TouchManipulationBitmap(SKBitmap bitmap, BitmapType type)
        {
            Bitmap = bitmap;
            Type = type;
        }

        public SKBitmap Bitmap { get; set; }
        public BitmapType Type { get; }
        public SKMatrix Matrix { get; set; } = SKMatrix.CreateIdentity();
        public TouchManipulationMode Mode { get; set; } = TouchManipulationMode.PanOnly;
        public string Text { get; set; }
        public SKColor Color { get; set; }
        public bool IsHide { get; set; }

        /// <summary>Whether the point (canvas pixels) falls on the shown bitmap.</summary>
        public bool HitTest(SKPoint point)
        {
            if (Bitmap == null || IsHide)
                return false;
            return Matrix.MapRect(new SKRect(0, 0, Bitmap.Width, Bitmap.Height)).Contains(point);
        }

        /// <summary>Moves the bitmap by the finger's move (canvas pixels), as its Mode allows.</summary>
        public void Pan(SKPoint delta)
        {
            if (Mode == TouchManipulationMode.None)
                return;
            Matrix = Matrix.PostConcat(SKMatrix.CreateTranslation(delta.X, delta.Y));
        }
    }
}
