/*
 * Draws the axis layer of a vertical chart onto a SkiaSharp canvas, using a non-scrolling
 * VerticalChart built from the control's bounds. SetData must run before Ready or a paint with
 * IsReady set, because both use ChartDefine. Each paint clears the canvas and draws axes only
 * while IsReady is true.
 */
using Plugin.Geolocator.Abstractions;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static CyvoBex.Pages.UC.Survey.VerticalChart;

namespace CyvoBex.Pages.UC.Survey
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerticalChartBackgound : UCBase
    {

        VerticalChart ChartDefine;
        bool IsReady = false;

        public VerticalChartBackgound()
        {
            InitializeComponent();
        }

        public void SetData(object define)
        {
            // The viewport is taken from Bounds when SetData runs; OnSizeAllocated only repaints
            // and does not rebuild it.
            ChartDefine = new VerticalChart
            {
                ForScrolling = false,
                InnerChart = new Thickness(40, 30, 25, 50),
                CurrentViewPort = new Rectangle(0, 0, Bounds.Width, Bounds.Height),
            };
            ChartDefine.SetData(define);
        }

        /// <summary>
        /// 再描画開始
        /// </summary>
        public void Ready(bool runAnimation)
        {
            IsReady = false;
            ChartDefine.KAnimation = 0.0f;
            // Stops any running "ChartAnimation" on this view so it cannot change KAnimation
            // afterwards.
            this.AbortAnimation("ChartAnimation");
            IsReady = true;

            // Queued on the main thread, KAnimation jumps to 1 and a repaint is requested, so the
            // axes are drawn in their final state.
            Device.BeginInvokeOnMainThread(() =>
            {
                ChartDefine.KAnimation = 1.0f;
                DrawCanvas.InvalidateSurface();
            });
        }

        public void Reset()
        {
            // The repaint then hits the early return and leaves a blank canvas.
            IsReady = false;
            DrawCanvas.InvalidateSurface();
        }

        /// <summary>
        /// コンポーネントの大きさが確定したら呼ばれる
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            DrawCanvas?.InvalidateSurface();
        }

        /// <summary>
        /// グラフ描画実体
        /// </summary>
        void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            var info = args.Info;
            var surface = args.Surface;
            var canvas = surface.Canvas;

            canvas.Clear();
            // Returning here after Clear shows an empty surface, which is how Reset hides the
            // chart.
            if (IsReady == false)
                return;
            // SetupDraw runs first on every paint so DrawAxis uses the current surface size.
            ChartDefine.SetupDraw(DrawCanvas, info, surface, canvas);
            ChartDefine.DrawAxis(info, surface, canvas);
        }
    }
}
