using System;
using System.Linq;
using SkiaSharp;

namespace Zenvilix.Libs.Helper
{
    /// <summary>Makes the bitmaps the image editor places on its canvas.</summary>
    public static class SKBitmapBuilder
    {
        private const float DEFAULT_TEXT_SIZE = 40f;

        /// <summary>
        /// The text (one line per line break) drawn in color; with isFill, white text on a box of that
        /// colour. textSize is in canvas pixels. Null for an empty text.
        /// </summary>
        public static SKBitmap FromText(string text, SKColor color, bool isFill, float? textSize)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;

            using (var paint = new SKPaint { IsAntialias = true, TextSize = textSize ?? DEFAULT_TEXT_SIZE, Color = isFill ? SKColors.White : color })
            {
                var lines = text.Replace("\r", "").Split('\n');
                var metrics = paint.FontMetrics;
                var lineHeight = metrics.Descent - metrics.Ascent;
                var padding = paint.TextSize / 4;
                var width = (int)Math.Ceiling(lines.Max(l => paint.MeasureText(l)) + padding * 2);
                var height = (int)Math.Ceiling(lineHeight * lines.Length + padding * 2);

                var bitmap = new SKBitmap(Math.Max(1, width), Math.Max(1, height));
                using (var canvas = new SKCanvas(bitmap))
                {
                    canvas.Clear(isFill ? color : SKColors.Transparent);
                    for (int i = 0; i < lines.Length; i++)
                    {
                        canvas.DrawText(lines[i], padding, padding - metrics.Ascent + lineHeight * i, paint);
                    }
                }
                return bitmap;
            }
        }
    }
}
