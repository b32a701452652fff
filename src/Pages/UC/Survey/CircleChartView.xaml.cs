/*
 * Draws a SkiaSharp circle chart whose progress value, KAnimation, runs from 0 to 1. SetData must
 * come first, then Ready, which either animates the value over 500 ms or sets it straight to 1,
 * redrawing each time; Reset blanks the canvas until Ready is called again.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Survey
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CircleChartView : UCBase
	{
		CircleChart ChartDefine;
		bool IsReady;

		public CircleChartView()
		{
			InitializeComponent();
		}

		public void SetData( object define )
		{
			// A define that isn't a CircleChart leaves this null, and Ready would then throw.
			ChartDefine = define as CircleChart;
		}

		public void Ready( bool runAnimation )
		{
			//	컨트롤러가 이 엘리먼트를 타입할 준비가 되었음을 알림
			IsReady = false;
			ChartDefine.KAnimation = 0;
			// Stopping a running animation keeps it from overwriting the value just reset to 0.
			this.AbortAnimation( "ChartAnimation" );
			IsReady = true;
			if ( runAnimation ) {
				var animation = new Animation( ( d ) => {
					ChartDefine.KAnimation = ( float ) d;
					DrawCanvas.InvalidateSurface();
				}, 0, 1, Easing.CubicInOut );
				animation.Commit( this, "ChartAnimation", length: 500 );
			}
			else {
				Device.BeginInvokeOnMainThread( () => {
					ChartDefine.KAnimation = ( float ) 1;
					DrawCanvas.InvalidateSurface();
				} );
			}
		}

		public void Reset()
		{
			IsReady = false;
			DrawCanvas.InvalidateSurface();
		}

		void OnCanvasViewPaintSurface( object sender, SKPaintSurfaceEventArgs args )
		{
			SKImageInfo info = args.Info;
			SKSurface surface = args.Surface;
			SKCanvas canvas = surface.Canvas;

			canvas.Clear();

			// Drawing nothing here leaves the canvas cleared, which is how Reset blanks the chart.
			if ( IsReady ) {
				//	차트정보 업데이트 및 그리기
				ChartDefine.SetupDraw( DrawCanvas, info, surface, canvas );
				ChartDefine.DrawCharts( info, surface, canvas );
			}

		}
	}
}
