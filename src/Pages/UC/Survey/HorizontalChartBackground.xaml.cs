/*
 * A Xamarin.Forms view that draws only the axis of a horizontal chart on a SkiaSharp canvas, with
 * scrolling turned off. A definition arrives through the bindable ChartDefineSource or through
 * SetData, and either path builds a HorizontalChart and assigns ChartDefine. The ChartDefine
 * setter clears the canvas and, for a non-null chart, calls Ready, which sets KAnimation to 1 on
 * the main thread and asks for a repaint. The paint handler draws only while IsReady is true.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Essentials;

using SkiaSharp;
using SkiaSharp.Views.Forms;

using Newtonsoft.Json;

namespace CyvoBex.Pages.UC.Survey
{
	[XamlCompilationAttribute(XamlCompilationOptions.Compile)]
	public partial class HorizontalChartBackground : UCBase
	{
		public static readonly BindableProperty ChartDefineSourceProperty =
			BindableProperty.Create(propertyName: "ChartDefineSource",
									returnType: typeof(object),
									declaringType: typeof(HorizontalChartBackground),
									defaultValue: null,
									defaultBindingMode: BindingMode.OneWay,
									propertyChanged: (bindable, oldValue, newValue) =>
									{
										var _UC = (HorizontalChartBackground)bindable;

										// Values of any other type, null included, are ignored and
										// leave the current chart in place.
										if (newValue is HorizontalChart.HorizontalChartDefine)
										{
											var define = newValue as HorizontalChart.HorizontalChartDefine;

											var chartDefine = new HorizontalChart() { ForScrolling = false };
											chartDefine.SetData(define);
											_UC.ChartDefine = chartDefine;
											return;
										}
									});


		public object ChartDefineSource 
		{ 
			get => GetValue(ChartDefineSourceProperty); 
			set => SetValue(ChartDefineSourceProperty, value);
		}

		HorizontalChart _ChartDefine;
		public HorizontalChart ChartDefine
		{
			get => _ChartDefine;
			set
			{
				_ChartDefine = value;
				Reset();
				if (value != null)
					Ready(false);
			}
		}

		/// <summary>
		/// Gates painting, so a cleared canvas stays blank until Ready runs.
		/// </summary>
		bool IsReady = false;

		public HorizontalChartBackground()
		{
			InitializeComponent();
		}

		public void SetData(object define)
		{
			// The setter runs Ready before the next line loads the data, but the repaint Ready
			// queues on the main thread can still see it.
			ChartDefine = new HorizontalChart() { ForScrolling = false };
			ChartDefine.SetData(define);
		}

		public void Ready(bool runAnimation)
		{
			IsReady = false;

			ChartDefine.KAnimation = 0;
			// Stops any running animation with this name, so it cannot change KAnimation after the
			// reset.
			this.AbortAnimation("ChartAnimation");
			IsReady = true;


			Device.BeginInvokeOnMainThread(() =>
			{
				ChartDefine.KAnimation = 1;

				DrawCanvas.InvalidateSurface();
			});
		}

		public void Reset()
		{
			IsReady = false;
			DrawCanvas.InvalidateSurface();
		}


		/// <summary>
		/// A size change forces a redraw at the new canvas size.
		/// </summary>
		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);

			if (DrawCanvas!=null)
				DrawCanvas.InvalidateSurface();
		}

		void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
		{

			SKImageInfo info = args.Info;
			SKSurface surface = args.Surface;
			SKCanvas canvas = surface.Canvas;

			canvas.Clear();

			if (IsReady)
			{

				// SetupDraw must run before DrawAxis so the chart has the current canvas and
				// surface information.
				ChartDefine.SetupDraw(DrawCanvas, info, surface, canvas);
				ChartDefine.DrawAxis(info, surface, canvas);
			}

		}
	}
}
