/*
 * Draws a vertical chart of survey statistics on a SkiaSharp canvas, with an optional intro
 * animation and an info box shown when a bar is tapped. SetData builds the chart object and keeps
 * the statistics list. Ready and Reset switch drawing on and off through IsReady, and the paint
 * handler draws the axis, the bars and, if shown, the info box. Releasing a touch hit-tests the
 * chart, and the index it returns selects the statistic shown in the box. SetData must run before
 * Ready, SetViewPort or any touch, since those use ChartDefine.
 */
using Xamarin.Forms;
using SkiaSharp.Views.Forms;
using System.Collections.Generic;
using CyvoBex.Models;
using SkiaSharp;
namespace CyvoBex.Pages.UC.Survey
{
    public partial class VerticalChartView : UCBase
    {
        private VerticalChart ChartDefine;
        private bool IsReady;
        private List<SurveyStatisticModel> surveyStatistic;
        /// <summary>
        /// True while the info box is drawn; a tap on empty space, any unhandled touch action,
        /// Reset or Ready clears it.
        /// </summary>
        private bool IsWindowInforShowing;
        private VerticalChart.VerticalChartData WindowInforChartInstance;
        private SKRect WindowInforRect;
        /// <summary>
        /// Start position of the slide animation when the box moves from one bar to another.
        /// </summary>
        private SKRect oldWindowInforRect;
        private int WindowInforIndex;
        private Chart.WindowInfoLayoutType IsWindowInfoLeft;
        /// <summary>
        /// Set by GetWindowInfoRect through ref and passed to DrawWindowInfo when painting.
        /// </summary>
        public Chart.WindowInfoLayoutType WindowInforPos;
        public VerticalChartView()
        {
            InitializeComponent();
            DrawCanvas.Touch += DrawCanvas_Touch;
            DrawCanvas.EnableTouchEvents = true;
        }

        public void SetData(VerticalChart.VerticalChartDefine define)
        {
            // The viewport comes from the view's size at the time of this call; SetViewPort can
            // replace it later.
            ChartDefine = new VerticalChart
            {
                ForScrolling = true,
                InnerChart = new Thickness(0, 30, 0, 50),
                CurrentViewPort = new Rectangle(0, 0, this.Bounds.Width, this.Bounds.Height)
            };
            ChartDefine.SetData(define);
            surveyStatistic = define.SurveyStatistics;
        }

        public void SetViewPort(Rectangle rect)
        {
            ChartDefine.CurrentViewPort = rect;
        }

        public void Ready(bool runAnimation)
        {
            // KAnimation is zeroed and any running animation under the shared name is aborted, so
            // an earlier animation cannot keep writing KAnimation.
            IsReady = false;
            ChartDefine.KAnimation = 0.0f;
            IsWindowInforShowing = false;
            this.AbortAnimation("ChartAnimation");
            IsReady = true;
            if (runAnimation)
            {
                var animation = new Animation((d) =>
                {
                    ChartDefine.KAnimation = (float)d;
                    DrawCanvas.InvalidateSurface();
                }, 0.0, 1.0, Easing.CubicInOut);
                // KAnimation runs from 0 to 1 with ease-in-out over 500 ms, one step every 16 ms,
                // and each step redraws.
                animation.Commit(this, "ChartAnimation", 16, 500);
            }
            else
            {
                // Without animation the chart is drawn complete (KAnimation 1) on the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ChartDefine.KAnimation = 1.0f;
                    DrawCanvas.InvalidateSurface();
                });

            }

        }

        public void Reset()
        {
            // The paint handler clears the canvas and draws nothing while IsReady is false, so
            // this blanks the chart.
            IsReady = false;
            IsWindowInforShowing = false;
            DrawCanvas.InvalidateSurface();
        }


        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (DrawCanvas != null)
                DrawCanvas.InvalidateSurface();

        }


        private void DrawCanvas_Touch(object sender, SKTouchEventArgs e)
        {
            // Marking the event handled keeps later touch actions coming to this handler.
            e.Handled = true;

            if (e.ActionType == SKTouchAction.Pressed)
            {
                var x = e.Location.X;
                var y = e.Location.Y;
            }
            else
            if (e.ActionType == SKTouchAction.Moved)
            {
            }

            else
            if (e.ActionType == SKTouchAction.Released)
            {
                var p = e.Location;
                object chartInstance = null;
                float x = 0, y = 0;
                int index = 0;
                // On a hit, this fills the bar instance, the statistic index and the x and y used
                // to place the box.
                if (ChartDefine.HitTestForWindow(p, ref chartInstance, ref index, ref x, ref y))
                {
                    // Reset to left before each call, because GetWindowInfoRect can change it
                    // through ref. A null rect becomes an empty rect.
                    WindowInforPos = Chart.WindowInfoLayoutType.left;
                    SKRect rect = ChartDefine.GetWindowInfoRect(x, y, surveyStatistic[index],
                        ref WindowInforPos) ?? new SKRect(0, 0, 0, 0);
                    if (IsWindowInforShowing)
                    {
                        oldWindowInforRect = WindowInforRect;
                        // Tapping the bar whose box is already shown gives the same rect, so the
                        // box is hidden instead.
                        if (oldWindowInforRect == rect)
                        {
                            IsWindowInforShowing = false;
                            DrawCanvas.InvalidateSurface();
                            return;
                        }

                        // Slides the box from its old to its new position while keeping the new
                        // size. For example, an old Left of 10 and a new Left of 110 give Left 60
                        // at d = 0.5. The bar, index and layout switch past halfway, so the
                        // content changes mid-slide.
                        Animation animation = new Animation((d) =>
                        {
                            WindowInforRect.Left = oldWindowInforRect.Left + (rect.Left - oldWindowInforRect.Left) * (float)d;
                            WindowInforRect.Top = oldWindowInforRect.Top + (rect.Top - oldWindowInforRect.Top) * (float)d;
                            WindowInforRect.Right = WindowInforRect.Left + rect.Width;
                            WindowInforRect.Bottom = WindowInforRect.Top + rect.Height;
                            if (d > 0.5)
                            {
                                WindowInforChartInstance = (VerticalChart.VerticalChartData)chartInstance;
                                WindowInforIndex = index;
                                IsWindowInfoLeft = WindowInforPos;
                            }

                            DrawCanvas.InvalidateSurface();
                        }, 0.0, 1.0, Easing.CubicInOut);
                        // Reuses the intro animation's name, so both are tracked under one handle.
                        animation.Commit(this, "ChartAnimation", 16, 300);
                    }
                    else
                    {
                        WindowInforChartInstance = (VerticalChart.VerticalChartData)chartInstance;
                        WindowInforRect = rect;
                        IsWindowInfoLeft = WindowInforPos;
                        WindowInforIndex = index;
                        IsWindowInforShowing = true;
                        DrawCanvas.InvalidateSurface();
                    }
                }
                else
                {
                    IsWindowInforShowing = false;
                    DrawCanvas.InvalidateSurface();
                }
            }
            else
            {
                // Any touch action other than press, move or release hides the box.
                IsWindowInforShowing = false;
                DrawCanvas.InvalidateSurface();
            }
        }

        private void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;
            canvas.Clear();

            if (IsReady)
            {
                // SetupDraw runs before the axis and bars, and the info box is drawn last so it
                // sits on top.
                ChartDefine.SetupDraw(DrawCanvas, info, surface, canvas);
                ChartDefine.DrawAxis(info, surface, canvas);
                ChartDefine.DrawCharts(info, surface, canvas);
                if (IsWindowInforShowing)
                {
                    ChartDefine.DrawWindowInfo(canvas, surveyStatistic[WindowInforIndex], WindowInforRect, WindowInforPos);
                }
            }

        }
    }
}
