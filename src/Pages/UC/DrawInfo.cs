/*
 * Holds one stroke: its path, stroke width and color. The parameterless constructor creates an
 * empty SKPath for touch drawing. The other constructor sets a point list and leaves Path null.
 */
namespace CyvoBex.Pages.UC
{
    using System.Collections.Generic;
    using SkiaSharp;

    class DrawInfo
    {
        public DrawInfo(List<SKPoint> pressPoint, int strokeSize, SKColor sKColor)
        {
            this.PressPoint = pressPoint;
            this.StrokeSize = strokeSize;
            this.SkColor = sKColor;
        }
        public DrawInfo()
        {
            Path = new SKPath();
        }
        public List<SKPoint> PressPoint { get; private set; }
        public int StrokeSize { get; set; }
        public SKColor SkColor { get; set; }
        public SKPath Path { get; set; }
    }
}
