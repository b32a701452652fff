/*
 * Draws a radar chart's axes and plots onto a SkiaSharp canvas from a definition supplied by
 * binding. Setting ChartDefineSource to a RadarChart.RadarChartDefine builds a RadarChart with a
 * 10-unit inner margin, loads the definition into it and assigns it to ChartDefine. That setter
 * clears the ready flag and repaints, then marks the chart ready and queues a repaint on the main
 * thread. The paint handler clears the canvas each time and draws only when the flag is set, so
 * nothing appears until ChartDefine has been assigned.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using SkiaSharp.Views.Forms;
using SkiaSharp;
namespace CyvoBex.Pages.UC.Survey
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RadarChartBackground : UCBase
    {
        public static readonly BindableProperty ChartDefineSourceProperty =
            BindableProperty.Create("ChartDefineSource", typeof(object), typeof(RadarChartBackground),
                defaultBindingMode: BindingMode.OneWay, defaultValue: null,
                    propertyChanged: (bindable, oldValue, newValue) =>
                    {
                        var _self = (RadarChartBackground)bindable;
                        // Values of any other type, including null, are ignored and leave the
                        // current chart in place.
                        if (newValue is RadarChart.RadarChartDefine)
                        {
                            var chartDefinition = newValue as RadarChart.RadarChartDefine;

                            var chart = new RadarChart()
                            {
                                InnerChart =  new Thickness(10,10,10,10)
                            };

                            chart.SetData(chartDefinition);

                            _self.ChartDefine = chart;
                        }
                    });

        public object ChartDefineSource
        {
            get
            {
                return GetValue(ChartDefineSourceProperty);
            }
            set
            {
                SetValue(ChartDefineSourceProperty, value);
            }
        }

        private RadarChart _ChartDefine;
        public RadarChart ChartDefine
        {
            get
            {
                return this._ChartDefine;
            }
            set
            {
                _ChartDefine = value;

                // A null value is stored, but Reset and Ready are not called.
                if (value != null)
                {
                    Reset();
                    Ready(false);
                }
            }
        }

        /// <summary>
        /// Gates drawing in OnCanvasViewPaintSurface and is set to true only inside Ready.
        /// </summary>
        private bool IsReady;

        public RadarChartBackground()
        {
            this.InitializeComponent();
        }

        private void Ready(bool runAnimation)
        {
            IsReady = false;

            // The factor is zeroed and any running "ChartAnimation" is aborted, then the queued
            // action raises the factor to 1 before repainting.
            ChartDefine.KAnimation = 0f;

            this.AbortAnimation("ChartAnimation"); 

            IsReady = true;

            // Posting defers the final factor and the invalidation until the current main-thread
            // work returns.
            Device.BeginInvokeOnMainThread(() => {

                ChartDefine.KAnimation = 1;

                DrawCanvas.InvalidateSurface();
            });
        }

        private void Reset()
        {
            IsReady = false;

            this.DrawCanvas.InvalidateSurface();
        }

        private void OnCanvasViewPaintSurface(object sender, SkiaSharp.Views.Forms.SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;

            SKSurface surface = args.Surface;

            SKCanvas canvas = surface.Canvas;

            canvas.Clear();
 
            if (IsReady)
            {
                // Setup runs first, then the axes, then the charts, so the plots are painted over
                // the axes.
                ChartDefine.SetupDraw(this.DrawCanvas, info, surface, canvas);
                ChartDefine.DrawAxis(info, surface, canvas);
                ChartDefine.DrawCharts(info, surface, canvas, true);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // A resize triggers a repaint so the chart is drawn at the new size, but only once the
            // canvas exists.
            if (DrawCanvas != null)
            {
                DrawCanvas.InvalidateSurface();
            }
        }
    }
}
