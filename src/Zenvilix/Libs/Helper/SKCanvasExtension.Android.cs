/*
 * Canvas extension methods that render editor layers with SkiaSharp: a background fill or
 * stretched image, movable bitmaps placed through their own matrices plus a shared offset and
 * scale, freehand and eraser strokes, a circle outline and a filled band around a rectangle. Each
 * method creates and disposes its own SKPaint, so calls share nothing but the canvas. Eraser
 * strokes use the Clear blend mode and remove pixels already on the canvas, so they affect only
 * what was drawn before them, and callers must draw layers in order.
 */
using System.Collections.Generic;
using Zenvilix.Libs.ManipulationBitmap;
using SkiaSharp;

namespace Zenvilix.Libs.Helper
{
    internal static class SKCanvasExtension
    {
        /// <summary>
        /// Draws the bitmaps in list order, so later entries appear on top, all with the same
        /// offset and scale.
        /// </summary>
        internal static void DrawBitmap(this SKCanvas canvas, List<TouchManipulationBitmap> bitmapCollection, float transX = 0f, float transY = 0f, float scale = 1)
        {
            using (var paint = new SKPaint())
            {
                paint.IsAntialias = true;

                foreach (TouchManipulationBitmap bitmap in bitmapCollection)
                {
                    canvas.DrawBitmap(bitmap, transX, transY, scale);
                }
            }
        }

        internal static void DrawBitmap(this SKCanvas canvas, TouchManipulationBitmap bitmap, float transX = 0f, float transY = 0f, float scale = 1)
        {
            using (var paint = new SKPaint())
            {
                paint.IsAntialias = true;

                // Hidden bitmaps are skipped entirely.
                if (!bitmap.IsHide)
                {
                    // Save and Restore bracket SetMatrix so the replaced transform does not carry
                    // into later drawing on this canvas.
                    canvas.Save();

                    var matrix = bitmap.Matrix;
                    // The offset is added to the bitmap's translation before scaling, so the whole
                    // layer scales about the canvas origin: translation 10 with transX 5 and scale
                    // 2 places the bitmap at 30.
                    SKMatrix transformedMatrix = new SKMatrix(matrix.ScaleX * scale, matrix.SkewX * scale, (matrix.TransX + transX) * scale,
                                                              matrix.SkewY * scale, matrix.ScaleY * scale, (matrix.TransY + transY) * scale,
                                                               0, 0, 1);
                    // SetMatrix replaces the canvas's current transform rather than combining with
                    // it.
                    canvas.SetMatrix(transformedMatrix);

                    // Drawing at 0,0 lets the matrix alone position, rotate and scale the bitmap.
                    canvas.DrawBitmap(bitmap.Bitmap, 0, 0, paint);
                    canvas.Restore();
                }
            }

        }

        /// <summary>
        /// A null config does not equal Transparent, so it gets the dark grey fill. Any type other than
        /// Transparent or Color also fills dark grey.
        /// </summary>
        internal static void DrawBackground(this SKCanvas canvas, SKBitmap bitmap, SKRect rect, Zenvilix.Libs.ImageEditor.ImageEditorConfig config)
        {
            using (var paint = new SKPaint())
            {
                paint.IsAntialias = true;

                if (config?.BackgroundType != Zenvilix.Libs.ImageEditor.BackgroundType.Transparent)
                {
                    // The comparison is evaluated first, so config.BackgroundColor is read only
                    // when config is non-null and set to Color.
                    paint.Color = config?.BackgroundType == Zenvilix.Libs.ImageEditor.BackgroundType.Color ? config.BackgroundColor : new SKColor(0xFF1F1F1F);
                    paint.Style = SKPaintStyle.Fill;
                    canvas.DrawRect(rect, paint);
                }

                // For StretchedImage the bitmap is stretched over rect on top of the fill, which shows only
                // where the bitmap is transparent.
                if (Zenvilix.Libs.ImageEditor.BackgroundType.StretchedImage == config?.BackgroundType)
                {
                    canvas.DrawBitmap(bitmap, rect, paint);
                }
            }
        }

        /// <summary>
        /// Outlines a circle with a fixed 2-unit dark grey round-capped stroke and leaves the
        /// interior unfilled.
        /// </summary>
        internal static void DrawCirclePath(this SKCanvas canvas, SKPoint point, float radius)
        {
            using (var paint = new SKPaint())
            {
                paint.Style = SKPaintStyle.Stroke;
                paint.StrokeCap = SKStrokeCap.Round;
                paint.StrokeJoin = SKStrokeJoin.Round;
                paint.StrokeWidth = 2f;
                paint.Color = SKColors.DarkGray;

                canvas.DrawCircle(point, radius, paint);
            }
        }

        /// <summary>
        /// Replays completed strokes first, then in-progress ones, so strokes still being drawn
        /// appear above finished ones. Normal and eraser strokes share one loop, so each eraser
        /// stroke clears only what was painted before it in that order.
        /// </summary>
        internal static void DrawPath(this SKCanvas canvas, List<PaintedPath> completedPaths, Dictionary<long, PaintedPath> inProgressPaths)
        {
            using (var paint = new SKPaint())
            using (var eraserPaint = new SKPaint())
            {
                paint.Style = SKPaintStyle.Stroke;
                paint.StrokeCap = SKStrokeCap.Round;
                paint.StrokeJoin = SKStrokeJoin.Round;
                paint.IsAntialias = true;

                eraserPaint.Style = SKPaintStyle.Stroke;
                eraserPaint.StrokeCap = SKStrokeCap.Round;
                eraserPaint.StrokeJoin = SKStrokeJoin.Round;
                eraserPaint.IsAntialias = true;
                eraserPaint.Color = SKColors.Transparent;
                // Clear blend mode zeroes the pixels under the stroke, so the transparent color
                // itself adds nothing.
                eraserPaint.BlendMode = SKBlendMode.Clear;

                if (completedPaths != null)
                {
                    foreach (PaintedPath path in completedPaths)
                    {
                        if (path.IsEraser)
                        {
                            eraserPaint.StrokeWidth = path.StrokeWidth;
                            canvas.DrawPath(path.Path, eraserPaint);
                        }
                        else
                        {
                            // Color and width are set again for each path because both paints are
                            // reused across the loops.
                            paint.Color = path.Color;
                            paint.StrokeWidth = path.StrokeWidth;
                            canvas.DrawPath(path.Path, paint);
                        }
                    }
                }
                if (inProgressPaths != null)
                {
                    // Values are enumerated without sorting by key, so overlapping in-progress
                    // strokes are drawn in the dictionary's enumeration order.
                    foreach (PaintedPath path in inProgressPaths?.Values)
                    {
                        if (path.IsEraser)
                        {
                            eraserPaint.StrokeWidth = path.StrokeWidth;
                            canvas.DrawPath(path.Path, eraserPaint);
                        }
                        else
                        {
                            paint.Color = path.Color;
                            paint.StrokeWidth = path.StrokeWidth;
                            canvas.DrawPath(path.Path, paint);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Same two-phase replay as DrawPath, completed then in-progress, but every stroke here
        /// erases whatever the canvas already holds under it.
        /// </summary>
        internal static void DrawEarserPath(this SKCanvas canvas, List<PaintedPath> completedEarserPaths, Dictionary<long, PaintedPath> inProgressEarserPaths)
        {
            using (var paint = new SKPaint())
            {
                paint.Style = SKPaintStyle.Stroke;
                paint.StrokeCap = SKStrokeCap.Round;
                paint.StrokeJoin = SKStrokeJoin.Round;
                paint.IsAntialias = true;
                paint.Color = SKColors.Transparent;
                paint.BlendMode = SKBlendMode.Clear;

                if (completedEarserPaths != null)
                {
                    foreach (PaintedPath path in completedEarserPaths)
                    {
                        paint.StrokeWidth = path.StrokeWidth;
                        canvas.DrawPath(path.Path, paint);
                    }
                }
                if (inProgressEarserPaths != null)
                {
                    foreach (PaintedPath path in inProgressEarserPaths?.Values)
                    {
                        paint.StrokeWidth = path.StrokeWidth;
                        canvas.DrawPath(path.Path, paint);
                    }
                }
            }

        }

        /// <summary>
        /// Fills the band between outerRect and innerRect with four rectangles: top and bottom span
        /// the outer width, while left and right cover only the inner height, so corners are not
        /// painted twice. Example: outer 0,0,100,100 and inner 20,20,80,80 gives top y 0–20, bottom
        /// y 80–100, and sides x 0–20 and x 80–100 between y 20 and 80.
        /// </summary>
        internal static void DrawSurrounding(this SKCanvas canvas, SKRect outerRect, SKRect innerRect, SKColor color)
        {
            using (var paint = new SKPaint())
            {
                paint.Color = color;
                paint.IsAntialias = true;
                paint.Style = SKPaintStyle.Fill;

                var leftRect = new SKRect(outerRect.Left, innerRect.Top, innerRect.Left, innerRect.Bottom);
                var topRect = new SKRect(outerRect.Left, outerRect.Top, outerRect.Right, innerRect.Top);
                var rightRect = new SKRect(innerRect.Right, innerRect.Top, outerRect.Right, innerRect.Bottom);
                var bottomRect = new SKRect(outerRect.Left, innerRect.Bottom, outerRect.Right, outerRect.Bottom);

                canvas.DrawRect(topRect, paint);
                canvas.DrawRect(bottomRect, paint);
                canvas.DrawRect(leftRect, paint);
                canvas.DrawRect(rightRect, paint);
            }
        }
    }
}
