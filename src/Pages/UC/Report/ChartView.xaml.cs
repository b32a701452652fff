/*
 * Draws a chart on a SkiaSharp canvas and shows an info window for a chart element the user taps.
 * SetData builds the Chart sized to the control's current bounds, and Ready moves the chart's
 * KAnimation value from 0 to 1, either animated or at once. The paint handler draws the axis and
 * charts, then the info window while one is shown. A released touch hit-tests the chart: a hit
 * opens the window, a hit on the same rectangle closes it, and a hit elsewhere slides it to the
 * new place. SetData must run before Ready, SetViewPort, touches or a ready paint, because
 * ChartDefine stays null until then.
 */
using CyvoBex.Models;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChartView : UCBase
    {
        /// <summary>
        /// Null until SetData; SetViewPort, Ready, the touch handler and a ready paint all
        /// dereference it.
        /// </summary>
        Chart ChartDefine = null;
        /// <summary>
        /// Gates drawing; while false the paint handler only clears the canvas.
        /// </summary>
        bool IsReady = false;
        /// <summary>
        /// Indexed by WindowInforIndex when the info window is painted, so hit-test indexes must
        /// stay inside this list.
        /// </summary>
        List<Operation> machineOperations;
        bool IsWindowInforShowing;

        Chart.ChartData WindowInforChartInstance;
        /// <summary>
        /// The rectangle the window is drawn in; during a slide it is rewritten on every animation
        /// frame.
        /// </summary>
        SKRect WindowInforRect;
        int WindowInforIndex;
        public enum WindowInfoLayoutType
        {
            left,
            middle,
            right
        }

        /// <summary>
        /// Holds the layout passed to DrawWindowInfo, copied from WindowInforPos once the window's
        /// content is switched.
        /// </summary>
        WindowInfoLayoutType IsWindowInfoLeft;
        SKRect oldWindowInforRect;
        /// <summary>
        /// Reset to left before each GetWindowInfoRect call, which may change it through its ref
        /// parameter.
        /// </summary>
        public WindowInfoLayoutType WindowInforPos;


        public ChartView()
        {
            InitializeComponent();

            DrawCanvas.Touch += DrawCanvas_Touch;
            // Without this, Touch is not raised for the canvas.
            DrawCanvas.EnableTouchEvents = true;
        }

        public void SetData(Chart.ChartDefine define)
        {
            ChartDefine = new Chart();
            ChartDefine.ForScrolling = true;
            ChartDefine.InnerChart = new Thickness(0, 30, 0, 25);
            // Uses Bounds at call time; SetViewPort can replace this viewport later.
            ChartDefine.CurrentViewPort = new Rectangle(0, 0, Bounds.Width, Bounds.Height);
            ChartDefine.SetData(define);
            this.machineOperations = define.machineOperatons;
        }

        public void SetViewPort(Rectangle rect)
        {
            ChartDefine.CurrentViewPort = rect;
        }

        public void Ready(bool runAnimation)
        {
            this.IsReady = false;
            ChartDefine.KAnimation = 0;
            this.IsWindowInforShowing = false;

            // Stops any running "ChartAnimation"; the window slide uses the same name, so Ready
            // cancels a slide in progress as well.
            this.AbortAnimation("ChartAnimation");
            this.IsReady = true;

            if (runAnimation)
            {
                var animation = new Animation(
                    (d) =>
                    {
                        ChartDefine.KAnimation = (float)d;
                        DrawCanvas.InvalidateSurface();
                    },
                    0, 1,
                    Easing.CubicInOut);
                // Runs at a 16 ms frame rate for 500 ms, redrawing each frame as KAnimation goes
                // from 0 to 1.
                animation.Commit(this, "ChartAnimation", 16, 500);
            }
            else
            {
                // Deferred to the main thread, so the full chart is drawn at once on the next
                // frame without animating.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ChartDefine.KAnimation = 1;
                    DrawCanvas.InvalidateSurface();
                });
            }
        }

        public void Reset()
        {
            // Hides the chart and the window; the redraw then only clears the canvas until Ready
            // runs again.
            this.IsReady = false;
            this.IsWindowInforShowing = false;
            DrawCanvas.InvalidateSurface();
        }


        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // DrawCanvas may not yet be assigned if layout happens before InitializeComponent.
            if (DrawCanvas != null)
                DrawCanvas.InvalidateSurface();
        }

        private void DrawCanvas_Touch(object sender, SKTouchEventArgs e)
        {
            // Marks the event handled so the canvas keeps sending the later events of the same
            // touch, such as Released.
            e.Handled = true;

            switch (e.ActionType)
            {
                case SKTouchAction.Pressed:
                    {
                        float x = e.Location.X;
                        float y = e.Location.Y;
                    }
                    break;
                case SKTouchAction.Moved:
                    break;
                case SKTouchAction.Released:
                    {
                        Chart.ChartData chartInstance = null;
                        float eventStart = 0;
                        float eventEnd = 0;
                        int index = 0;

                        // On a hit, fills the chart data, the element index and the element's
                        // start and end through the ref arguments.
                        if (ChartDefine.HitTestForWindow(e.Location, ref chartInstance, ref index, ref eventStart, ref eventEnd))
                        {
                            WindowInforPos = WindowInfoLayoutType.left;
                            var rect = ChartDefine.GetWindowInfoRect(eventStart, eventEnd, ref WindowInforPos);

                            if (this.IsWindowInforShowing)
                            {
                                oldWindowInforRect = this.WindowInforRect;

                                // Tapping the element whose window is already open produces the
                                // same rectangle, so the window is closed instead.
                                if (oldWindowInforRect == rect)
                                {
                                    this.IsWindowInforShowing = false;
                                    DrawCanvas.InvalidateSurface();
                                }
                                else
                                {
                                    Animation ani = new Animation(
                                    d =>
                                    {
                                        // Interpolates the position; for example, old Left 100,
                                        // new Left 200 and d = 0.25 give 100 + 100 × 0.25 = 125.
                                        WindowInforRect.Left = oldWindowInforRect.Left + (rect.Left - oldWindowInforRect.Left) * (float)d;
                                        WindowInforRect.Top = oldWindowInforRect.Top + (rect.Top - oldWindowInforRect.Top) * (float)d;
                                        // Width and height are taken from the new rectangle, so
                                        // the size changes at once and only the position slides.
                                        WindowInforRect.Right = WindowInforRect.Left + rect.Width;
                                        WindowInforRect.Bottom = WindowInforRect.Top + rect.Height;

                                        // The content switches halfway, so the window keeps its
                                        // old data for the first half of the 300 ms slide.
                                        if (d > 0.5)
                                        {
                                            this.WindowInforChartInstance = chartInstance;
                                            this.WindowInforIndex = index;
                                            this.IsWindowInfoLeft = WindowInforPos;
                                        }
                                        DrawCanvas.InvalidateSurface();
                                    },
                                    0, 1,
                                    Easing.CubicInOut);
                                    ani.Commit(this, "ChartAnimation", 16, 300);
                                }
                                // Returns here so that the close at the end of the case does not
                                // undo the toggle or the slide.
                                return;
                            }
                            else
                            {
                                this.WindowInforChartInstance = chartInstance;
                                this.WindowInforRect = rect;
                                this.IsWindowInfoLeft = WindowInforPos;
                                this.WindowInforIndex = index;

                                this.IsWindowInforShowing = true;

                                DrawCanvas.InvalidateSurface();
                                return;
                            }
                        }

                        // Reached only on a miss: tapping empty chart space closes the window.
                        this.IsWindowInforShowing = false;
                        DrawCanvas.InvalidateSurface();
                    }
                    break;
                default:
                    // Any other touch action, such as a cancel, also closes the window.
                    this.IsWindowInforShowing = false;
                    DrawCanvas.InvalidateSurface();
                    break;
            }
        }

        void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            // Clears on every paint, so a frame that is not ready stays blank.
            canvas.Clear();

            if (IsReady)
            {
                // SetupDraw runs before the axis and the charts are drawn; the window is drawn
                // last so it sits on top.
                ChartDefine.SetupDraw(DrawCanvas, info, surface, canvas);
                ChartDefine.DrawAxis(info, surface, canvas);
                ChartDefine.DrawCharts(info, surface, canvas);

                if (this.IsWindowInforShowing)
                {
                    ChartDefine.DrawWindowInfo(canvas, this.machineOperations[this.WindowInforIndex], this.WindowInforRect, this.IsWindowInfoLeft);
                }
            }
        }


        void DrawChartElement(SKImageInfo info, SKSurface surface, SKCanvas canvas)
        {
            // Radius in canvas units, so the square set on the region below runs from -10 to 10 on
            // each axis.
            int radius = 10;

            // 그리기에 사용할 패스를 정의
            using (SKPath path = new SKPath())
            {
                path.AddCircle(0, 0, radius);

                using (SKRegion region = new SKRegion())
                {
                    region.SetRect(new SKRectI(-radius, -radius, radius, radius));

                    // region (convex)을 원 경로로 한다
                    region.SetPath(path);

                    // 좌표계의 원점을 캔버스의 중앙으로
                    canvas.Translate(info.Width / 2, info.Height / 2);

                    // 패스를 채움
                    using (SKPaint paint = new SKPaint())
                    {
                        paint.Style = SKPaintStyle.Fill;
                        paint.Color = SKColors.Orange;

                        canvas.DrawRegion(region, paint);
                    }

                    // 그 위에 패스의 선을 그림
                    using (SKPaint paint = new SKPaint())
                    {
                        paint.Style = SKPaintStyle.Stroke;
                        paint.Color = SKColors.Blue;
                        // A 0.1 width gives a very thin blue outline over the orange fill.
                        paint.StrokeWidth = 0.1f;

                        canvas.DrawPath(path, paint);
                    }
                }
            }
        }
    }
}
