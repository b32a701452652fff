using System;
using System.Collections.Generic;
using System.Linq;
using CyvoBex.Commons.TouchTracking;
using CyvoBex.ImageEditor;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Zenvilix.Libs.Helper;
using Zenvilix.Libs.ImageEditor;

namespace Zenvilix.Libs.ManipulationBitmap
{
    /// <summary>
    /// The image editor's canvas: the main image (fitted by the config's Aspect), the finger strokes
    /// above it (an eraser stroke clears strokes, not the image) and the texts and stickers on top.
    /// In selection mode a finger moves the layer under it; a tap on a text raises TextBitmapClicked.
    /// Touches come in view units from the page's touch effect; everything is kept in canvas pixels.
    /// </summary>
    class TouchManipulationCanvasView : SKCanvasView
    {
        private readonly ImageEditorConfig config;
        private readonly List<TouchManipulationBitmap> bitmapCollection = new List<TouchManipulationBitmap>();
        private readonly List<PaintedPath> completedPaths = new List<PaintedPath>();
        private readonly Dictionary<long, PaintedPath> inProgressPaths = new Dictionary<long, PaintedPath>();
        // The canvas size the main image was fitted to; it is fitted again at a new size.
        private SKSizeI placedFor;

        // The layer a finger moves in selection mode
        private TouchManipulationBitmap dragged;
        private long dragId;
        private SKPoint dragPoint;
        private bool dragMoved;

        public event Action<TouchManipulationBitmap> TextBitmapClicked;

        public TouchManipulationCanvasView(ImageEditorConfig config)
        {
            this.config = config ?? new ImageEditorConfig();
        }

        private TouchManipulationBitmap MainBitmap => bitmapCollection.FirstOrDefault(b => b.Type == BitmapType.Main);

        /// <summary>Canvas pixels per view unit.</summary>
        private double PixelScale => Width > 0 && CanvasSize.Width > 0 ? CanvasSize.Width / Width : 1;

        public float? ConvertToPixel(float? value) => value == null ? (float?)null : (float)(value.Value * PixelScale);

        public void AddBitmapToCanvas(SKBitmap bitmap, BitmapType type)
        {
            if (bitmap == null)
                return;
            var layer = new TouchManipulationBitmap(bitmap, type);
            if (type == BitmapType.Main)
            {
                layer.Mode = config.CanTransformMainBitmap ? TouchManipulationMode.PanOnly : TouchManipulationMode.None;
                bitmapCollection.Insert(0, layer);
                placedFor = SKSizeI.Empty;
            }
            else
            {
                layer.Matrix = Centre(bitmap);
                bitmapCollection.Add(layer);
            }
            InvalidateSurface();
        }

        /// <summary>Adds the text as a new layer in the centre (textSize in canvas pixels).</summary>
        public void AddBitmapToCanvas(string text, SKColor color, bool isFill, float? textSize)
        {
            if (!config.CanAddText)
                return;
            var bitmap = SKBitmapBuilder.FromText(text, color, isFill, textSize);
            if (bitmap == null)
                return;
            bitmapCollection.Add(new TouchManipulationBitmap(bitmap, BitmapType.Text) { Text = text, Color = color, Matrix = Centre(bitmap) });
            InvalidateSurface();
        }

        /// <summary>Removes a text or sticker layer (the main image stays).</summary>
        public void DeleteBitmap(TouchManipulationBitmap bitmap)
        {
            if (bitmap == null || bitmap.Type == BitmapType.Main)
                return;
            bitmapCollection.Remove(bitmap);
            bitmap.Bitmap?.Dispose();
            InvalidateSurface();
        }

        public void DeleteEndText() => DeleteBitmap(bitmapCollection.LastOrDefault(b => b.Type == BitmapType.Text));

        public void DeleteEndPath() => RemoveLastPath(false);

        public void UndoErasePath() => RemoveLastPath(true);

        private void RemoveLastPath(bool isEraser)
        {
            var index = completedPaths.FindLastIndex(p => p.IsEraser == isEraser);
            if (index < 0)
                return;
            completedPaths.RemoveAt(index);
            InvalidateSurface();
        }

        /// <summary>Removes every layer and stroke.</summary>
        public void Clear()
        {
            foreach (var bitmap in bitmapCollection)
                bitmap.Bitmap?.Dispose();
            bitmapCollection.Clear();
            completedPaths.Clear();
            inProgressPaths.Clear();
            dragged = null;
            InvalidateSurface();
        }

        /// <summary>
        /// The main image with the strokes, texts and stickers over it, at the config's out size or the
        /// image's own size (a new bitmap the caller disposes; null without a main image). The main image
        /// is taken to be scaled alike on both axes, as every aspect but Fill places it.
        /// </summary>
        public SKBitmap EditedBitmap
        {
            get
            {
                var main = MainBitmap;
                if (main?.Bitmap == null)
                    return null;
                int width = config.OutImageWidht ?? main.Bitmap.Width;
                int height = config.OutImageHeight ?? main.Bitmap.Height;
                var result = new SKBitmap(width, height);
                using (var canvas = new SKCanvas(result))
                {
                    canvas.Clear(SKColors.White);
                    float scale = width / (main.Bitmap.Width * main.Matrix.ScaleX);
                    DrawLayers(canvas, -main.Matrix.TransX, -main.Matrix.TransY, scale);
                }
                return result;
            }
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);
            var canvas = e.Surface.Canvas;
            var rect = new SKRect(0, 0, e.Info.Width, e.Info.Height);
            canvas.Clear();
            var main = MainBitmap;
            if (main != null)
            {
                if (placedFor != e.Info.Size)
                {
                    var fitted = Fit(main.Bitmap, rect);
                    // what is drawn over the image keeps its place on the image
                    if (!placedFor.IsEmpty && main.Matrix.TryInvert(out var inverse))
                        MoveLayers(fitted.PreConcat(inverse));
                    main.Matrix = fitted;
                    placedFor = e.Info.Size;
                }
                canvas.DrawBackground(main.Bitmap, rect, config);
            }
            DrawLayers(canvas, 0, 0, 1);
        }

        private void MoveLayers(SKMatrix move)
        {
            foreach (var path in completedPaths.Concat(inProgressPaths.Values))
            {
                path.Path.Transform(move);
                path.StrokeWidth *= move.ScaleX;
            }
            foreach (var bitmap in bitmapCollection.Where(b => b != MainBitmap))
                bitmap.Matrix = bitmap.Matrix.PostConcat(move);
        }

        /// <summary>The main image, the strokes on a layer of their own, then the texts and stickers.</summary>
        private void DrawLayers(SKCanvas canvas, float transX, float transY, float scale)
        {
            var main = MainBitmap;
            if (main != null)
                canvas.DrawBitmap(main, transX, transY, scale);
            canvas.SetMatrix(SKMatrix.CreateScale(scale, scale).PreConcat(SKMatrix.CreateTranslation(transX, transY)));
            canvas.SaveLayer();
            canvas.DrawPath(completedPaths, inProgressPaths);
            canvas.Restore();
            canvas.DrawBitmap(bitmapCollection.Where(b => b != main).ToList(), transX, transY, scale);
        }

        /// <summary>Places the main image in the rectangle as the config's Aspect says, centred (Auto: fitted when larger).</summary>
        private SKMatrix Fit(SKBitmap bitmap, SKRect rect)
        {
            float sx = rect.Width / bitmap.Width, sy = rect.Height / bitmap.Height;
            switch (config.Aspect)
            {
                case BBAspect.Fill:
                    return SKMatrix.CreateScale(sx, sy);
                case BBAspect.AspectFill:
                    sx = sy = Math.Max(sx, sy);
                    break;
                case BBAspect.AspectFit:
                    sx = sy = Math.Min(sx, sy);
                    break;
                default:
                    sx = sy = Math.Min(1, Math.Min(sx, sy));
                    break;
            }
            return SKMatrix.CreateScale(sx, sy).PostConcat(SKMatrix.CreateTranslation(
                (rect.Width - bitmap.Width * sx) / 2, (rect.Height - bitmap.Height * sy) / 2));
        }

        private SKMatrix Centre(SKBitmap bitmap) =>
            SKMatrix.CreateTranslation((CanvasSize.Width - bitmap.Width) / 2, (CanvasSize.Height - bitmap.Height) / 2);

        /// <summary>A touch of the page's touch effect (view units): paints or erases, or moves a layer in selection mode.</summary>
        public void OnTouchEffectTouchAction(TouchActionEventArgs args, ImageEditType editType, SKColor color, float strokeWidth)
        {
            var point = new SKPoint((float)(args.Location.X * PixelScale), (float)(args.Location.Y * PixelScale));
            switch (editType)
            {
                case ImageEditType.Paint:
                case ImageEditType.Erase:
                    if (config.CanFingerPaint)
                        Paint(args, point, color, ConvertToPixel(strokeWidth).Value, editType == ImageEditType.Erase);
                    break;
                case ImageEditType.SelectType:
                    Select(args, point);
                    break;
            }
            InvalidateSurface();
        }

        private void Paint(TouchActionEventArgs args, SKPoint point, SKColor color, float strokeWidth, bool isEraser)
        {
            switch (args.Type)
            {
                case TouchActionType.Pressed:
                    inProgressPaths[args.Id] = new PaintedPath(point, color, strokeWidth, isEraser);
                    break;
                case TouchActionType.Moved:
                    if (inProgressPaths.TryGetValue(args.Id, out var moving))
                        moving.Path.LineTo(point);
                    break;
                case TouchActionType.Released:
                    if (inProgressPaths.TryGetValue(args.Id, out var done))
                    {
                        // a tap without a move leaves a dot
                        done.Path.LineTo(point);
                        completedPaths.Add(done);
                        inProgressPaths.Remove(args.Id);
                    }
                    break;
                case TouchActionType.Cancelled:
                    inProgressPaths.Remove(args.Id);
                    break;
            }
        }

        private void Select(TouchActionEventArgs args, SKPoint point)
        {
            switch (args.Type)
            {
                case TouchActionType.Pressed:
                    if (dragged != null)
                        return;
                    dragged = bitmapCollection.LastOrDefault(b => b.Mode != TouchManipulationMode.None && b.HitTest(point));
                    dragId = args.Id;
                    dragPoint = point;
                    dragMoved = false;
                    break;
                case TouchActionType.Moved:
                    if (dragged == null || args.Id != dragId)
                        return;
                    dragged.Pan(point - dragPoint);
                    dragPoint = point;
                    dragMoved = true;
                    break;
                case TouchActionType.Released:
                case TouchActionType.Cancelled:
                    if (dragged == null || args.Id != dragId)
                        return;
                    var tapped = dragged;
                    dragged = null;
                    if (args.Type == TouchActionType.Released && !dragMoved && tapped.Type == BitmapType.Text)
                        TextBitmapClicked?.Invoke(tapped);
                    break;
            }
        }
    }
}
