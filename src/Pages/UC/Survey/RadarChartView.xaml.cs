/*
 * Hosts a SkiaSharp canvas that draws a radar chart and a tappable info window over it. A
 * RadarChartDefine bound to ChartDefineSource is wrapped in a new RadarChart, whose assignment
 * blanks the canvas through Reset and, after about 400 ms, calls Ready to replay a grow-in
 * animation by driving KAnimation from 0 to 1. The paint handler draws only while IsReady is set.
 * Touches hit-test the chart and then show, hide or slide the info window, whose rectangles and
 * index are kept in fields that the paint handler reads.
 */
using Zenvilix.Libs.Controllers;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Survey
{
    /// <summary>
    /// RadarChartView
    /// </summary>
    public partial class RadarChartView : UCBase
    {
        /// <summary>
        /// Only a RadarChart.RadarChartDefine value builds a chart; null or any other type leaves
        /// the current chart as it is.
        /// </summary>
        public static readonly BindableProperty ChartDefineSourceProperty = BindableProperty.Create("ChartDefineSource", typeof(object), typeof(RadarChartView), null, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            RadarChartView bctrl = bindable as RadarChartView;
            if (newValue != null && newValue is RadarChart.RadarChartDefine)
            {
                var M = newValue as RadarChart.RadarChartDefine;

                RadarChart R = new RadarChart();
                // Each new define gets a fresh chart with a 10-unit inner margin on every side
                // before its data is set.
                R.InnerChart = new Thickness(10, 10, 10, 10);
                R.SetData(M);
                bctrl.ChartDefine = R;
            }
        });
        public object ChartDefineSource
        {
            get { return GetValue(ChartDefineSourceProperty); }
            set { SetValue(ChartDefineSourceProperty, value); }
        }
        /// <summary>
        /// Radar Chart資料來源
        /// </summary>
        public RadarChart ChartDefine
        {
            get { return _ChartDefine; }
            set
            {
                _ChartDefine = value;
                this.Reset();
                // The delay runs in a background task, so the blank canvas left by Reset shows for
                // about 400 ms before Ready starts the animation.
                Task.Factory.StartNew(async () =>
                {
                    await Task.Delay(400);
                    this.Ready(true);
                });
            }
        }
        RadarChart _ChartDefine;

        public RadarChartView()
        {
            InitializeComponent();
            DrawCanvas.Touch += DrawCanvas_Touch;
            DrawCanvas.EnableTouchEvents = true;
        }

        /// <summary>
        /// 置換
        /// </summary>
        public void Ready(bool runAnimation)
        {
            IsReady = false;
            // KAnimation is the progress value the chart draws with, set back to 0 so drawing
            // restarts from the beginning of the animation.
            ChartDefine.KAnimation = 0f;
            IsWindowInforShowing = false;
            // The name "ChartAnimation" is shared with the info-window slide in DrawCanvas_Touch,
            // so this also stops a slide that is in progress.
            this.AbortAnimation("ChartAnimation");
            IsReady = true;

            if (runAnimation)
            {
                Animation animation = new Animation(new Action<double>(d =>
                  {
                      ChartDefine.KAnimation = (float)d;
                      DrawCanvas.InvalidateSurface();
                  }), 0, 1, Easing.CubicOut, null);
                // Ticks of 16 ms over 400 ms give about 25 redraws, each setting KAnimation to the
                // eased value and invalidating the canvas.
                animation.Commit(this, "ChartAnimation", 16, 400, null, null, null);
            }
            else
            {
                // Without animation the chart jumps straight to its final state, and the canvas
                // opacity is also set to 1.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ChartDefine.KAnimation = 1f;
                    DrawCanvas.Opacity = 1d;
                    DrawCanvas.InvalidateSurface();
                });
            }
        }
        /// <summary>
        /// 重置不動作
        /// </summary>
        public void Reset()
        {
            IsReady = false;
            IsWindowInforShowing = false;
            DrawCanvas.InvalidateSurface();
        }

        /// <summary>
        /// 繪圖處理
        /// </summary>
        private void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;
            canvas.Clear();

            // Clearing first means a reset or not-yet-ready chart leaves a blank surface instead
            // of the last frame.
            if (!IsReady) return;

            // SetupDraw runs before DrawCharts on every paint, so layout follows the current
            // surface size.
            ChartDefine.SetupDraw(DrawCanvas, info, surface, canvas);
            ChartDefine.DrawCharts(info, surface, canvas, false);

            if (IsWindowInforShowing)
                ChartDefine.DrawWindowInfo(canvas, WindowInforIndex, WindowInforRect, WindowInfoContent, IsWindowInforUP);
        }

        public override void OnOrientationChanged(RContentPage.DeviceOrientation orientation)
        {
            base.OnOrientationChanged(orientation);

            // The first orientation notification only sets the flag; later ones redraw the
            // existing chart at full progress without animation.
            if (isFirstLoaded == true)
            {
                if (ChartDefine != null)
                    Ready(false);
            }
            else
            {
                isFirstLoaded = true;
            }
        }

        /// <summary>
        /// Touch
        /// </summary>
        private void DrawCanvas_Touch(object sender, SKTouchEventArgs e)
        {
            float Left = 0;
            float Top = 0;
            int WindowInfoIndex = 0;
            object ca = null;

            if (ChartDefine == null) return;

            // HitTestForWindow fills the index and anchor position through its ref arguments; a
            // miss hides any open window.
            if (ChartDefine.HitTestForWindow(e.Location, ref ca, ref WindowInfoIndex, ref Left, ref Top))
            {
                SKRect TempWindowInfoContent = new SKRect();
                var Info = ChartDefine.CalculationWindowInfoRect(WindowInfoIndex, Left, Top, ref TempWindowInfoContent, ref IsWindowInforUP);
                if (!IsWindowInforShowing)
                {
                    WindowInforRect = Info;
                    WindowInfoContent = TempWindowInfoContent;
                    WindowInforIndex = WindowInfoIndex;
                    IsWindowInforShowing = true;
                    DrawCanvas.InvalidateSurface();
                    return;
                }

                oldWindowInforRect = WindowInforRect;
                oldWindowInfoContent = WindowInfoContent;

                // Tapping again where the shown window's rect would be recomputed unchanged
                // toggles the window off.
                if (oldWindowInforRect == Info)
                {
                    IsWindowInforShowing = false;
                    DrawCanvas.InvalidateSurface();
                    return;
                }

                // Slides the window from the old rect to the new one. For example, with old Left
                // 20 and new Left 120, Left is 70 at d = 0.5. Width and height come from the new
                // rect, so the size changes at once while the position moves.
                Animation animation = new Animation(new Action<double>(d =>
                {
                    WindowInforRect.Left = oldWindowInforRect.Left + (Info.Left - oldWindowInforRect.Left) * (float)d;
                    WindowInforRect.Top = oldWindowInforRect.Top + (Info.Top - oldWindowInforRect.Top) * (float)d;
                    WindowInforRect.Right = WindowInforRect.Left + Info.Width;
                    WindowInforRect.Bottom = WindowInforRect.Top + Info.Height;

                    WindowInfoContent.Left = oldWindowInfoContent.Left + (TempWindowInfoContent.Left - oldWindowInfoContent.Left) * (float)d;
                    WindowInfoContent.Top = oldWindowInfoContent.Top + (TempWindowInfoContent.Top - oldWindowInfoContent.Top) * (float)d;
                    WindowInfoContent.Right = WindowInfoContent.Left + TempWindowInfoContent.Width;
                    WindowInfoContent.Bottom = WindowInfoContent.Top + TempWindowInfoContent.Height;

                    // The shown index switches halfway through the slide, so the content changes
                    // mid-move.
                    if (d > 0.5f) WindowInforIndex = WindowInfoIndex;

                    DrawCanvas.InvalidateSurface();
                }), 0, 1, Easing.CubicInOut, null);
                animation.Commit(this, "ChartAnimation", 16, 300, null, null, null);
            }
            else
            {
                IsWindowInforShowing = false;
                DrawCanvas.InvalidateSurface();
            }
        }

        private bool isFirstLoaded = false;
        private bool IsReady = false;

        private bool IsWindowInforShowing = false;
        /// <summary>
        /// Set through ref by CalculationWindowInfoRect and passed on to DrawWindowInfo on each
        /// paint.
        /// </summary>
        private bool IsWindowInforUP = false;
        private int WindowInforIndex = 0;

        /// <summary>
        /// Start rects captured when a slide begins; the animation interpolates from these toward
        /// the new rects.
        /// </summary>
        private SKRect oldWindowInforRect;
        private SKRect WindowInforRect;
        private SKRect oldWindowInfoContent;
        private SKRect WindowInfoContent;
    }
}
