/*
 * Draws a chart's axes as a background layer on a SkiaSharp canvas view. SetData builds a
 * non-scrolling Chart with fixed inner margins, Ready marks it drawable and queues a repaint on
 * the main thread, and Reset blanks the surface. The paint handler draws only while the ready flag
 * is set, and SetData must run before Ready because Ready uses the Chart it creates.
 */
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace CyvoBex.Pages.UC.Report
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChartBackground : UCBase
	{
		private Chart ChartDefine;
		private bool IsReady;
		public ChartBackground()
		{
			InitializeComponent();
		}
		public void SetData( Chart.ChartDefine define )
		{
			ChartDefine = new Chart();
			ChartDefine.ForScrolling = false;
			ChartDefine.InnerChart = new Thickness( 35, 30, 35, 25 );
			// The viewport uses the control's bounds at the moment of the call and is not updated
			// again when the control is resized.
			this.ChartDefine.CurrentViewPort = new Rectangle( 0, 0,Bounds.Width ,Bounds.Height );
			ChartDefine.SetData( define );
		}
		public void Ready( bool runAnimation )
		{
			IsReady = false;
			// The animation factor goes back to zero and any running named animation is stopped,
			// so the posted callback's value of 1 is the one used by the next paint.
			ChartDefine.KAnimation = 0f;
			this.AbortAnimation( "ChartAnimation" );
			IsReady = true;
			Device.BeginInvokeOnMainThread( () =>
		   {
			   ChartDefine.KAnimation = 1f;
			   DrawCanvas.InvalidateSurface();
		   } );
		}
		public new void Reset()
		{
			IsReady = false;
			this.DrawCanvas.InvalidateSurface();
		}
		protected override void OnSizeAllocated( double width , double height )
		{
			base.OnSizeAllocated( width , height );
			if( this.DrawCanvas != null )
			{
				this.DrawCanvas.InvalidateSurface();
			}
		}
		void OnCanvasViewPaintSurface( object sender , SKPaintSurfaceEventArgs args )
		{
			SKImageInfo info = args.Info;
			SKSurface surface = args.Surface;
			SKCanvas canvas = surface.Canvas;
			// Clearing comes before the ready check, so after a Reset the repaint leaves an empty
			// surface instead of the last chart.
			canvas.Clear();
			if( IsReady == false )
				return;
			ChartDefine.SetupDraw( DrawCanvas ,info ,surface ,canvas );
			ChartDefine.DrawAxis( info ,surface ,canvas );
		}
		/// <summary>
		/// Fills a circle of radius 10 in orange at the surface centre and outlines it in blue; the
		/// translation stays on the canvas after this returns.
		/// </summary>
		void DrawChartElement( SKImageInfo info , SKSurface surface , SKCanvas canvas )
		{
			int radius = 10;
			using( SKPath path = new SKPath() )
			{
				path.AddCircle( 0 ,0 ,radius );
				using( SKRegion clipPath = new SKRegion() )
				{
					// The rectangle spans the circle's bounds, from −10 to 10 on each axis.
					clipPath.SetRect( new SKRectI( -radius ,-radius ,radius ,radius ) );
					clipPath.SetPath( path );
					canvas.Translate( info.Width / 2 ,info.Height / 2 );
					using( SKPaint paint = new SKPaint() )
					{
						paint.Style = SKPaintStyle.Fill;
						paint.Color = SKColors.Orange;
						canvas.DrawRegion( clipPath ,paint );
					}
					using( SKPaint paintPath = new SKPaint() )
					{
						paintPath.Style = SKPaintStyle.Stroke;
						paintPath.Color = SKColors.Blue;
						paintPath.StrokeWidth = 0.1f;
						canvas.DrawPath( path ,paintPath );
					}
				}
			}
		}
	}
}
