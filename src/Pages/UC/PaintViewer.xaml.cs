/*
 * Runs a freehand drawing pad on two Skia canvases. Touches build one stroke per finger id in
 * inProgressPaths, which the canvasDrawing handler paints live. On release a stroke moves to
 * completedFigures, which the canvasDisplay handler paints over a background image or white,
 * snapshotting the result into imageToSave. Undo, clear and orientation rescaling edit
 * completedFigures. The save and encode methods read only that snapshot. On Android, enclosing
 * RScrollView ancestors stop scrolling while a finger is down.
 */
using CyvoBex.Commons;
using CyvoBex.Services;
using Zenvilix.Libs.Controllers;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static CyvoBex.Pages.UC.PaintView;

namespace CyvoBex.Pages.UC
{
	public partial class PaintViewer : UCBase
	{
		/// <summary>
		/// paint paints in drawColor; any other action paints white, which acts as the eraser.
		/// </summary>
		PainActions drawAction;
		/// <summary>
		/// Stroke widths in layout units, read from application resources and converted to canvas
		/// pixels when used.
		/// </summary>
		public float size_1;
		public float size_2;
		public float size_3;

		public void SetAction(PainActions action)
		{
			drawAction = action;
		}

		/// <summary>
		/// -1 means no width has been computed yet. The initializer of _drawSizeSelected does not
		/// run the setter, so the first touch falls back to size_1.
		/// </summary>
		private int sizeForDraw = -1;

		// Draw Variables

		private DrawSizes _drawSizeSelected = DrawSizes.size_3;
		private DrawSizes drawSizeSelected
		{
			get { return _drawSizeSelected; }
			set
			{
				_drawSizeSelected = value;
				// Converts the chosen width to pixels. For example, a canvas 1080 px wide shown at
				// 360 units turns size 3 into 9 px.
				switch (value)
				{
					case DrawSizes.size_1:
						sizeForDraw = (int)ConvertToPixel(size_1);
						break;
					case DrawSizes.size_2:
						sizeForDraw = (int)ConvertToPixel(size_2);
						break;
					case DrawSizes.size_3:
						sizeForDraw = (int)ConvertToPixel(size_3);
						break;
					default:
						break;
				}
			}
		}

		double CurrentCanvasWidth;
		double CurrentCanvasHeight;

		SKColor drawColor = SKColors.Black;

		/// <summary>
		/// Keyed by touch id, so several fingers draw separate strokes at the same time.
		/// </summary>
		Dictionary<long, DrawInfo> inProgressPaths = new Dictionary<long, DrawInfo>();
		List<DrawInfo> completedFigures = new List<DrawInfo>();

		SKImage imageToSave;
		SKImage backgroundImage;
		public bool initHasData = false;
		public bool hasChanged = false;
		/// <summary>
		/// Returned by SaveImage when nothing has changed since a file background was loaded.
		/// </summary>
		string previousImagePath = string.Empty;
		public PaintViewer()
		{

			// Parsing uses the current culture. A missing key or a non-numeric value throws here.
			size_1 = (float) double.Parse(Application.Current.Resources["SizePaintDrawSize1"].ToString());
			size_2 = (float) double.Parse(Application.Current.Resources["SizePaintDrawSize2"].ToString());
			size_3 = (float) double.Parse(Application.Current.Resources["SizePaintDrawSize3"].ToString());
			InitializeComponent();
			this.canvasDrawing.Touch += DrawCanvas_Touch;
			this.hasChanged = false;
		}


		List<Element> elements = new List<Element>();
		/// <summary>
		/// Walks every ancestor and collects each one whose exact type is RScrollView. Subclasses
		/// do not match.
		/// </summary>
		void getParentRScrollView()
		{
			for (Element p = this.Parent; p != null; p = p.Parent)
			{
				if (p.GetType() == typeof(RScrollView))
				{
					elements.Add(p);
				}
			}
		}

		/// <summary>
		/// Moves every unfinished stroke to completedFigures, for callers that need to end drawing
		/// without a release event.
		/// </summary>
		public void ResetInprogessPath()
		{
			if (inProgressPaths == null || inProgressPaths.Count == 0)
				return;

			foreach (var item in inProgressPaths.Values)
			{


				// A path holding only a MoveTo draws nothing. Repeating the point gives a
				// zero-length segment that the round cap renders as a dot.
				if (item.Path.Points.Length == 1)
					item.Path.LineTo(item.Path.Points[0]);

				completedFigures.Add(item);
			}
			inProgressPaths.Clear();
			canvasDisplay.InvalidateSurface();

			//enable rscroll view
			SetParentEnableScroll(true);
		}

		void SetParentEnableScroll(bool enabled)
		{
			if (Device.RuntimePlatform == Device.Android)
			{
				// The ancestor list is built once and cached. If the control moves to another
				// parent later, the change is not seen.
				if (elements.Count == 0)
					getParentRScrollView();

				foreach (var item in elements)
				{
					((RScrollView)item).EnableScroll = enabled;
				}
			}


		}

		// Handle touch events on the drawing canvas

		void DrawCanvas_Touch(object sender, SKTouchEventArgs args)
		{
			if (sizeForDraw == -1)
			{
				sizeForDraw = (int)ConvertToPixel(size_1);
			}
			// SkiaSharp keeps sending Moved and Released events for a touch only when Pressed is
			// marked handled.
			args.Handled = true;

			switch (args.ActionType)
			{
				case SKTouchAction.Pressed:
					{
						//disable rscrollview 
						SetParentEnableScroll(false);
						// A second press with an id already in progress is ignored.
						if (!inProgressPaths.ContainsKey(args.Id))
						{
							SKPoint point = args.Location;
							DrawInfo dr = new DrawInfo();
							dr.Path.MoveTo(point);
							// Any action other than paint draws white, which erases.
							dr.SkColor = drawAction == CyvoBex.Pages.UC.PaintView.PainActions.paint ? drawColor : SKColors.White;
							dr.StrokeSize = sizeForDraw;
							inProgressPaths.Add(args.Id, dr);

							// Only the live layer is redrawn. The display canvas changes on
							// release.
							canvasDrawing.InvalidateSurface();
						}
						break;
					}
				case SKTouchAction.Moved:
					if (inProgressPaths.ContainsKey(args.Id))
					{
						inProgressPaths[args.Id].Path.LineTo(args.Location);

						canvasDrawing.InvalidateSurface();
					}
					break;

				case SKTouchAction.Released:
					if (inProgressPaths.ContainsKey(args.Id))
					{
						var info = inProgressPaths[args.Id];
						// A tap without movement becomes a dot at the release point.
						if (info.Path.Points.Length == 1)
							info.Path.LineTo(args.Location);
						completedFigures.Add(info);
						inProgressPaths.Remove(args.Id);
						// Both canvases are redrawn: the display gains the stroke and the live
						// layer drops it.
						canvasDisplay.InvalidateSurface();
						canvasDrawing.InvalidateSurface();
					}
					SetParentEnableScroll(true);

					break;

				// A cancelled stroke is thrown away, not kept.
				case SKTouchAction.Cancelled:
					if (inProgressPaths.ContainsKey(args.Id))
					{
						inProgressPaths.Remove(args.Id);
						canvasDisplay.InvalidateSurface();
						canvasDrawing.InvalidateSurface();
					}
					SetParentEnableScroll(true);
					break;
			}
		}
		// Handle painting on the canvases

		void OnCanvasDisplayPaintSurface(object sender, SKPaintSurfaceEventArgs args)
		{
			SKImageInfo info = args.Info;
			SKSurface surface = args.Surface;
			SKCanvas canvas = surface.Canvas;

			canvas.Clear();
			if (backgroundImage != null)
			{
				// The background is stretched to the whole surface without keeping its aspect
				// ratio.
				canvas.DrawImage(backgroundImage, new SKRect(0, 0, info.Width, info.Height));
			}
			else
			{
				canvas.DrawColor(SKColors.White, SKBlendMode.Src);
			}
			foreach (DrawInfo info1 in completedFigures)
			{
				using (SKPaint paint = new SKPaint
				{
					Style = SKPaintStyle.Stroke,
					Color = info1.SkColor,
					StrokeWidth = info1.StrokeSize,
					StrokeCap = SKStrokeCap.Round,
					StrokeJoin = SKStrokeJoin.Round
				})
				{
					canvas.DrawPath(info1.Path, paint);
				}
			}
			// With no strokes there is no snapshot, so a background alone is never saved.
			if (completedFigures.Count == 0)
			{
				this.imageToSave = null;
				return;
			}
			// Set on every repaint that has strokes, including the repaint after an undo.
			hasChanged = true;
			// The snapshot includes the background and all completed strokes.
			imageToSave = surface.Snapshot();

		}

		void OnCanvasDrawingPaintSurface(object sender, SKPaintSurfaceEventArgs args)
		{
			//image inprogress
			SKImageInfo info = args.Info;
			SKSurface surface = args.Surface;
			SKCanvas canvas = surface.Canvas;

			canvas.Clear();
			foreach (DrawInfo info1 in inProgressPaths.Values)
			{
				using (SKPaint paint = new SKPaint
				{
					Style = SKPaintStyle.Stroke,
					Color = info1.SkColor,
					StrokeWidth = info1.StrokeSize,
					StrokeCap = SKStrokeCap.Round,
					StrokeJoin = SKStrokeJoin.Round
				})
				{
					canvas.DrawPath(info1.Path, paint);
				}
			}
		}

		public override void OnOrientationChanged(RContentPage.DeviceOrientation orientation)
		{
			base.OnOrientationChanged(orientation);

			// The first call only records the canvas size. Later calls rescale strokes when the
			// width has changed.
			if (this.CurrentCanvasWidth <= 0)
			{
				this.CurrentCanvasWidth = this.canvasDisplay.Width;
				this.CurrentCanvasHeight = this.canvasDisplay.Height;
			}
			else
			{
				//check new size;
				if (this.CurrentCanvasWidth != this.canvasDisplay.Width)
				{
					Task.Delay(100);
					// For example, a width going from 400 to 800 and a height from 600 to 300 maps
					// the point (100,50) to (200,25).
					double ratioW = this.canvasDisplay.Width / this.CurrentCanvasWidth; ;
					double ratioH = this.canvasDisplay.Height / this.CurrentCanvasHeight;

					this.CurrentCanvasWidth = this.canvasDisplay.Width;
					this.CurrentCanvasHeight = this.canvasDisplay.Height;

					foreach (var item in this.completedFigures)
					{
						// The points are read before Reset and then rebuilt as MoveTo plus LineTo
						// segments. Stroke widths and in-progress paths are not scaled.
						var ps = item.Path.Points;
						item.Path.Reset();
						if (ps != null && ps.Length > 0)
						{
							for (int i = 0; i < ps.Length; i++)
							{
								var newPoint = new SKPoint((float)(ps[i].X * ratioW), (float)(ps[i].Y * ratioH));
								if (i == 0)
								{
									item.Path.MoveTo(newPoint);
								}
								else
								{
									item.Path.LineTo(newPoint);
								}
							}
						}
					}

					this.canvasDisplay.InvalidateSurface();
				}
			}
		}

		private SKPoint ConvertToPixel(Point pt)
		{
			// Maps layout units to canvas pixels, using each axis's ratio of pixel size to view
			// size.
			return new SKPoint((float)((canvasDisplay.CanvasSize.Width * pt.X) / canvasDisplay.Width),
							  (float)((canvasDisplay.CanvasSize.Height * pt.Y) / canvasDisplay.Height));
		}

		private float ConvertToPixel(float fl)
		{
			// Uses only the horizontal ratio.
			return (float)((canvasDisplay.CanvasSize.Width * fl) / canvasDisplay.Width);
		}

		public void DoUndo()
		{
			if (this.completedFigures == null || this.completedFigures.Count == 0)
				return;

			// Removes the most recent completed stroke. The next display repaint refreshes the
			// snapshot, or sets it to null if no strokes remain.
			DrawInfo info = completedFigures[completedFigures.Count - 1];
			this.completedFigures.Remove(info);
			this.canvasDisplay.InvalidateSurface();
			this.hasChanged = true;
		}

		public void DoClearContent()
		{
			this.inProgressPaths.Clear();
			this.completedFigures.Clear();
			this.backgroundImage = null;
			this.imageToSave = null;
			this.canvasDisplay.InvalidateSurface();
			this.canvasDrawing.InvalidateSurface();
			// Resets the changed flag to the load state. If a background was loaded, SaveImage
			// returns null until new strokes are drawn; otherwise it returns previousImagePath.
			this.hasChanged = this.initHasData;
		}

		public string SaveImage()
		{
			// When nothing has changed, the loaded path is returned and no new file is written.
			if (!this.hasChanged)
				return previousImagePath;

			if (this.imageToSave == null)
				return null;

			return MediaUtility.SaveFile(getImageByte(), "sign_image.jpg");
		}

		public byte[] getImageByte()
		{
			if (this.imageToSave == null)
				return null;

			// Encodes the last snapshot with SkiaSharp's default Encode settings.
			using (SKData d = this.imageToSave.Encode())
				return d.ToArray();
		}

		public string getImageBase64()
		{
			if (this.imageToSave == null)
				return null;
			return Convert.ToBase64String(getImageByte());
		}

		public void setBackgroundImage(string url)
		{
			if (string.IsNullOrEmpty(url))
				return;

			// Set before the download finishes, even if it later fails.
			this.initHasData = true;
			// The download runs on the main thread, so the background appears only after the
			// awaited data arrives.
			Device.BeginInvokeOnMainThread(async () =>
			{
				var imageData = await Utility.DownloadFromUrl(url);
				if (imageData != null)
				{
					// If the bytes cannot be decoded, the background stays null and the display
					// paints white.
					using (SKData d = SKData.CreateCopy(imageData))
						this.backgroundImage = SKImage.FromEncodedData(d);

					this.canvasDisplay.InvalidateSurface();
				}
			});
		}

		public void setBackgroundImageFromPath(string path)
		{
			if (string.IsNullOrEmpty(path))
				return;

			if (File.Exists(path))
			{
				// Recorded so SaveImage can return this file until the user draws.
				this.previousImagePath = path;
				this.initHasData = true;



				byte[] imageData;

				imageData = File.ReadAllBytes(path);
				if (imageData != null)
				{
					using (SKData d = SKData.CreateCopy(imageData))
						this.backgroundImage = SKImage.FromEncodedData(d);

					this.canvasDisplay.InvalidateSurface();
				}
			}
		}

	}
}
