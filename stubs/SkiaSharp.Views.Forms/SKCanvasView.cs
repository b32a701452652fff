// Stand-in for SkiaSharp.Views.Forms.SKCanvasView: a Xamarin.Forms View whose InvalidateSurface paints at once,
// raising PaintSurface with a real SkiaSharp raster surface of the view's size in pixels.
using System;
using System.Globalization;
using SkiaSharp;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKCanvasView : View
    {
        public static readonly BindableProperty EnableTouchEventsProperty =
            BindableProperty.Create(nameof(EnableTouchEvents), typeof(bool), typeof(SKCanvasView), false);

        private readonly object gate = new object();
        private SKSurface surface;
        private bool painting;
        private bool repaintAsked;

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        public event EventHandler<SKTouchEventArgs> Touch;

        public bool EnableTouchEvents
        {
            get => (bool)GetValue(EnableTouchEventsProperty);
            set => SetValue(EnableTouchEventsProperty, value);
        }

        /// <summary>The size in pixels of the surface last painted (view size times the screen density).</summary>
        public SKSize CanvasSize { get; private set; }

        /// <summary>
        /// Pixels per view unit: the density of env CYVOBEX_SCREEN ("WIDTHxHEIGHT@DENSITY", default 2.625),
        /// the same setting the host's screen comes from.
        /// </summary>
        public static double Density
        {
            get
            {
                var text = Environment.GetEnvironmentVariable("CYVOBEX_SCREEN");
                var at = string.IsNullOrWhiteSpace(text) ? -1 : text.IndexOf('@');
                if (at >= 0 && double.TryParse(text.Substring(at + 1).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) && d > 0)
                    return d;
                return 2.625;
            }
        }

        /// <summary>
        /// Paints now, on the calling thread. A call made from inside a PaintSurface handler paints
        /// once more after that handler returns.
        /// </summary>
        public void InvalidateSurface()
        {
            lock (gate)
            {
                if (painting)
                {
                    repaintAsked = true;
                    return;
                }
                painting = true;
            }
            try
            {
                Paint();
                bool again;
                lock (gate)
                {
                    again = repaintAsked;
                    repaintAsked = false;
                }
                if (again)
                    Paint();
            }
            finally
            {
                lock (gate)
                {
                    painting = false;
                    repaintAsked = false;
                }
            }
        }

        private void Paint()
        {
            var density = Density;
            var w = Math.Max(1, (int)Math.Round(ViewSize(Width, WidthRequest) * density));
            var h = Math.Max(1, (int)Math.Round(ViewSize(Height, HeightRequest) * density));
            var info = new SKImageInfo(w, h);
            if (surface == null || CanvasSize.Width != w || CanvasSize.Height != h)
            {
                surface?.Dispose();
                surface = SKSurface.Create(info);
                if (surface == null)
                    throw new InvalidOperationException("SkiaSharp could not create a " + w + "x" + h + " surface");
                CanvasSize = new SKSize(w, h);
            }
            surface.Canvas.ResetMatrix();
            surface.Canvas.RestoreToCount(1);
            OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
            surface.Canvas.Flush();
        }

        /// <summary>As on the phone, a view laid out at a new size is painted again.</summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (width <= 0 || height <= 0)
                return;
            var density = Density;
            var w = Math.Max(1, (int)Math.Round(width * density));
            var h = Math.Max(1, (int)Math.Round(height * density));
            if (surface == null || CanvasSize.Width != w || CanvasSize.Height != h)
                InvalidateSurface();
        }

        private static double ViewSize(double laidOut, double requested) =>
            laidOut > 0 ? laidOut : requested > 0 ? requested : 1;

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e) => PaintSurface?.Invoke(this, e);

        protected virtual void OnTouch(SKTouchEventArgs e) => Touch?.Invoke(this, e);

        /// <summary>
        /// Delivers a touch (location in canvas pixels) as the platform would; for tests. Ignored when
        /// EnableTouchEvents is false. Returns e.Handled.
        /// </summary>
        public bool SendTouch(SKTouchEventArgs e)
        {
            if (e == null) throw new ArgumentNullException(nameof(e));
            if (!EnableTouchEvents)
                return false;
            OnTouch(e);
            return e.Handled;
        }

        /// <summary>What the last paint drew, or null before the first paint; for tests.</summary>
        public SKImage Snapshot()
        {
            lock (gate)
                return surface?.Snapshot();
        }
    }

    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }

        public SKImageInfo Info { get; }
    }
}
