/*
 * Draws a horizontal bar chart with SkiaSharp on DrawCanvas and shows an info window for a tapped
 * bar. A define arrives through the bound ChartDefineSource or through SetData, which builds a
 * fresh HorizontalChart from it. Ready must follow to mark the view drawable, then either animates
 * KAnimation from 0 to 1 over 500 ms or sets it straight to 1. Each paint clears the canvas and,
 * only once the view is ready, sets the viewport, draws the bars and then any open info window.
 * Touches record which bar's window shows and request a repaint.
 */
using System.Collections.Generic;
using CyvoBex.Models;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Survey
{
    /// <summary>
    /// The bars and lines of a HorizontalChart, drawn over a HorizontalChartBackground that holds the
    /// axes (the pair of VerticalChartView / VerticalChartBackgound for the horizontal charts). The
    /// define comes through ChartDefineSource (bound) or SetData; a tap on a bar shows its info window.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HorizontalChartView : UCBase
    {
        public static readonly BindableProperty ChartDefineSourceProperty = BindableProperty.Create(nameof(ChartDefineSource), typeof(object), typeof(HorizontalChartView), null,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                var view = (HorizontalChartView)bindable;
                // Values of any other type, null included, are ignored and the current chart
                // stays.
                if (newValue is HorizontalChart.HorizontalChartDefine define)
                {
                    view.SetData(define);
                    view.Ready(view.AnimationEnabled);
                }
            });

        public static readonly BindableProperty AnimationEnabledProperty = BindableProperty.Create(nameof(AnimationEnabled), typeof(bool), typeof(HorizontalChartView), false);

        public object ChartDefineSource
        {
            get => GetValue(ChartDefineSourceProperty);
            set => SetValue(ChartDefineSourceProperty, value);
        }

        public bool AnimationEnabled
        {
            get => (bool)GetValue(AnimationEnabledProperty);
            set => SetValue(AnimationEnabledProperty, value);
        }

        private HorizontalChart ChartDefine;
        /// <summary>
        /// Kept beside ChartDefine for its SurveyStatistics and ViewPort, which the touch and paint
        /// code read.
        /// </summary>
        private HorizontalChart.HorizontalChartDefine define;
        /// <summary>
        /// An explicit viewport from SetViewPort. SetData clears it, so a new define falls back to
        /// its own viewport or the view size.
        /// </summary>
        private Rectangle? viewPort;
        private bool IsReady;
        private bool IsWindowInforShowing;
        private int WindowInforIndex;
        private SKRect WindowInforRect;
        private Chart.WindowInfoLayoutType WindowInforPos;

        public HorizontalChartView()
        {
            InitializeComponent();
            DrawCanvas.Touch += DrawCanvas_Touch;
        }

        public void SetData(HorizontalChart.HorizontalChartDefine chartDefine)
        {
            define = chartDefine;
            viewPort = null;
            ChartDefine = new HorizontalChart();
            ChartDefine.SetData(chartDefine);
        }

        public void SetViewPort(Rectangle rect)
        {
            viewPort = rect;
        }

        public void Ready(bool runAnimation)
        {
            IsReady = false;
            ChartDefine.KAnimation = 0f;
            IsWindowInforShowing = false;
            // Stops any running animation so that two animations never drive KAnimation at once.
            this.AbortAnimation("ChartAnimation");
            IsReady = true;
            if (runAnimation)
            {
                // Ticks every 16 ms for 500 ms with cubic easing, and each tick redraws at the new
                // fraction.
                new Animation(d =>
                {
                    ChartDefine.KAnimation = (float)d;
                    DrawCanvas.InvalidateSurface();
                }, 0.0, 1.0, Easing.CubicInOut).Commit(this, "ChartAnimation", 16, 500);
            }
            else
            {
                // Without animation the full chart is drawn in one pass on the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ChartDefine.KAnimation = 1f;
                    DrawCanvas.InvalidateSurface();
                });
            }
        }

        public void Reset()
        {
            // Leaves the canvas blank: paint clears it and returns while the view is not ready,
            // until Ready runs again.
            IsReady = false;
            IsWindowInforShowing = false;
            DrawCanvas.InvalidateSurface();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Redraws on resize, since the fallback viewport comes from Width and Height.
            if (DrawCanvas != null)
                DrawCanvas.InvalidateSurface();
        }

        private void DrawCanvas_Touch(object sender, SKTouchEventArgs e)
        {
            e.Handled = true;
            // Only the end of a touch acts. Press and move are marked handled and otherwise
            // ignored.
            if (e.ActionType == SKTouchAction.Pressed || e.ActionType == SKTouchAction.Moved)
                return;

            object chartInstance = null;
            float x = 0, y = 0;
            int index = 0;
            List<SurveyStatisticModel> statistics = define?.SurveyStatistics;
            // The window opens only for a released touch that hits a bar whose index is within
            // statistics. Any other ending, such as a cancelled touch or a miss, closes it.
            if (e.ActionType == SKTouchAction.Released && IsReady && statistics != null &&
                ChartDefine.HitTestForWindow(e.Location, ref chartInstance, ref index, ref x, ref y) && index < statistics.Count)
            {
                // Starts at left; GetWindowInfoRect may change it through the ref argument.
                WindowInforPos = Chart.WindowInfoLayoutType.left;
                SKRect rect = ChartDefine.GetWindowInfoRect(x, y, statistics[index], ref WindowInforPos) ?? new SKRect();
                // A second tap on the bar whose window is open closes it.
                IsWindowInforShowing = !(IsWindowInforShowing && WindowInforIndex == index);
                WindowInforIndex = index;
                WindowInforRect = rect;
            }
            else
            {
                IsWindowInforShowing = false;
            }
            DrawCanvas.InvalidateSurface();
        }

        private void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKCanvas canvas = args.Surface.Canvas;
            canvas.Clear();
            if (!IsReady)
                return;

            // The viewport comes from SetViewPort first, then the define's ViewPort, then the
            // whole view.
            ChartDefine.CurrentViewPort = viewPort ?? define?.ViewPort ?? new Rectangle(0, 0, Width, Height);
            ChartDefine.SetupDraw(DrawCanvas, args.Info, args.Surface, canvas);
            ChartDefine.DrawCharts(args.Info, args.Surface, canvas);
            // The info window is drawn after the bars, so it appears over them.
            if (IsWindowInforShowing)
                ChartDefine.DrawWindowInfo(canvas, define.SurveyStatistics[WindowInforIndex], WindowInforRect, WindowInforPos);
        }
    }
}
