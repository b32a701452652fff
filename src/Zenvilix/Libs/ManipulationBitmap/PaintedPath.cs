using SkiaSharp;

namespace Zenvilix.Libs.ManipulationBitmap
{
    /// <summary>One finger stroke of the image editor, in canvas pixels; an eraser stroke clears the strokes under it.</summary>
    class PaintedPath
    {
        public PaintedPath(SKPoint start, SKColor color, float strokeWidth, bool isEraser)
        {
            Path.MoveTo(start);
            Color = color;
            StrokeWidth = strokeWidth;
            IsEraser = isEraser;
        }

        public SKPath Path { get; } = new SKPath();
        public SKColor Color { get; }
        public float StrokeWidth { get; set; }
        public bool IsEraser { get; }
    }
}
