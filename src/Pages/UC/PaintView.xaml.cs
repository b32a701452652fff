/*
 * A two-layer sketch control drawn with SkiaSharp: touches on canvasDrawing build strokes live,
 * and finished strokes are redrawn on canvasDisplay over an optional downloaded background image.
 * Each touch id gets its own DrawInfo in inProgressPaths; on release it moves to completedFigures
 * and both canvases are invalidated, so the paint handlers redraw from these two collections.
 * Every repaint of canvasDisplay that has at least one stroke also snapshots the surface into
 * imageToSave, which the export methods encode. A lazily built PaintOptionView popup, opened
 * through MainPage.Shared modals, changes the tool, stroke size and color. On orientation change,
 * completed strokes are rescaled to the new canvas size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using CyvoBex.Commons.TouchTracking;
using Zenvilix.Libs.Controllers;
using CyvoBex.Commons;
using System.IO;
using System.Threading.Tasks;

namespace CyvoBex.Pages.UC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaintView : UCBase
    {
        /// <summary>
        /// Three stroke-width presets; the drawSizeSelected setter turns each into canvas pixels
        /// from the matching size_1..size_3 field.
        /// </summary>
        public enum DrawSizes
        {
            size_1 = 0,
            size_2,
            size_3,
        }
        private DrawSizes _drawSizeSelected;
        /// <summary>
        /// Setting this recomputes sizeForDraw through ConvertToPixel, so the width depends on
        /// canvasDisplay's current pixel ratio. Strokes already created keep the StrokeSize they
        /// captured at press time.
        /// </summary>
        DrawSizes drawSizeSelected
        {
            get
            {
                return _drawSizeSelected;
            }
            set
            {
                _drawSizeSelected = value;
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
                }
            }
        }

        /// <summary>
        /// Scroll offset subtracted from frameMenu's screen coordinates when the options popup is
        /// positioned, so the popup follows the scrolled menu; defaults to 0.
        /// </summary>
        public double ScrollPosX
        {
            set { SetValue(ScrollPosXProperty, value); }
            get { return (double)GetValue(ScrollPosXProperty); }
        }

        /// <summary>
        /// The change callback raises OnPropertyChanged("ScrollPosX") on the PaintView so bindings
        /// to the CLR property are notified.
        /// </summary>
        public static BindableProperty ScrollPosXProperty =
            BindableProperty.CreateAttached("ScrollPosX", typeof(double), typeof(PaintView), 0.0,
                propertyChanged: ScrollPosXPropertyChanged, defaultBindingMode: BindingMode.OneWay);

        static void ScrollPosXPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((PaintView)bindable).OnPropertyChanged("ScrollPosX");
        }

        public double ScrollPosY
        {
            set { SetValue(ScrollPosYProperty, value); }
            get { return (double)GetValue(ScrollPosYProperty); }
        }

        public static BindableProperty ScrollPosYProperty =
            BindableProperty.CreateAttached("ScrollPosY", typeof(double), typeof(PaintView), 0.0,
                propertyChanged: ScrollPosYPropertyChanged, defaultBindingMode: BindingMode.OneWay);

        static void ScrollPosYPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((PaintView)bindable).OnPropertyChanged("ScrollPosY");
        }

        /// <summary>
        /// paint strokes with drawColor; eraser strokes with white instead of removing pixels.
        /// </summary>
        public enum PainActions
        {
            paint = 0,
            eraser = 1,
        }

        private PainActions drawAction;

        PaintOptionView _paintOptionView;
        /// <summary>
        /// Created once on first access. The handler hides the popup, applies the chosen action,
        /// size or color together with the matching button icon, and then closes the modal. For
        /// Action, any value other than "paint" selects the eraser. Unknown size or color strings
        /// change nothing, but the modal still closes.
        /// </summary>
        public PaintOptionView paintOptionView
        {
            get
            {
                if (_paintOptionView == null)
                {
                    _paintOptionView = new PaintOptionView();
                    _paintOptionView.OptionSelectedEvent += (PaintOptionView.Options type, string selectedValue) =>
                    {
                        // Clearing isShowing first makes UpdateOptionView return early while the
                        // modal closes.
                        if (paintOptionView.isShowing){
                            paintOptionView.isShowing=false;
                        }
                        switch (type)
                        {
                            case PaintOptionView.Options.Action:
                                if (selectedValue.Equals("paint"))
                                {
                                    drawAction = PainActions.paint;
                                    btnAction.ImageSource = "paint_menu_icon.png";
                                }
                                else
                                {
                                    drawAction = PainActions.eraser;
                                    btnAction.ImageSource = "eraser_icon_selected.png";
                                }
                                break;

                            case PaintOptionView.Options.Size:
                                switch (selectedValue)
                                {
                                    case "size_1":
                                        btnSize.ImageSource = "paint_menu_size_icon.png";
                                        // Assigning through the property, not the field, is what
                                        // recomputes sizeForDraw.
                                        drawSizeSelected = DrawSizes.size_1;
                                        break;
                                    case "size_2":
                                        btnSize.ImageSource = "paint_size_2_selected.png";
                                        drawSizeSelected = DrawSizes.size_2;
                                        break;
                                    case "size_3":
                                        btnSize.ImageSource = "paint_size_3_selected.png";
                                        drawSizeSelected = DrawSizes.size_3;
                                        break;
                                }
                                break;

                            case PaintOptionView.Options.Color:
                                switch (selectedValue)
                                {
                                    case "red":
                                        btnColor.ImageSource = "paint_color_red_selected.png";
                                        drawColor = SKColors.Red;
                                        break;
                                    case "black":
                                        btnColor.ImageSource = "paint_menu_color_icon.png";
                                        drawColor = SKColors.Black;
                                        break;
                                    case "blue":
                                        btnColor.ImageSource = "paint_color_blue_selected.png";
                                        drawColor = SKColors.Blue;
                                        break;
                                }
                                break;
                        }

                        // Runs after every selection, including unrecognized values.
                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                    };
                }
                return _paintOptionView;
            }
        }
        //Draw color option
        int sizeForDraw = -1;
        private SKColor drawColor = SKColors.Black;


        /// <summary>
        /// Keyed by touch id, so several fingers draw independent strokes at the same time;
        /// rendered only on canvasDrawing.
        /// </summary>
        Dictionary<long, DrawInfo> inProgressPaths = new Dictionary<long, DrawInfo>();
        /// <summary>
        /// Finished strokes in the order they were completed; drawn in this order on canvasDisplay,
        /// so later strokes (and white eraser strokes) cover earlier ones. Undo removes the last
        /// entry.
        /// </summary>
        List<DrawInfo> completedFigures = new List<DrawInfo>();
        /// <summary>
        /// Stroke widths in layout units, read from application resources in the constructor and
        /// converted to canvas pixels when selected or first used.
        /// </summary>
        public float size_1;
        public float size_2;
        public float size_3;

        public PaintView()
        {
            // Resource values are parsed from their string form with double.Parse, so non-numeric
            // text throws during construction, before InitializeComponent.
            size_1 = (float)double.Parse(Application.Current.Resources["SizePaintDrawSize1"].ToString());
            size_2 = (float)double.Parse(Application.Current.Resources["SizePaintDrawSize2"].ToString());
            size_3 = (float)double.Parse(Application.Current.Resources["SizePaintDrawSize3"].ToString());
            InitializeComponent();
            // Only the drawing canvas receives touches; the display canvas is refreshed as a
            // result of them.
            canvasDrawing.Touch += DrawCanvas_Touch;
            // Becomes true on undo or on any display repaint that has strokes; clear resets it to
            // initHasData.
            hasChanged = false;
        }

        /// <summary>
        /// Cached RScrollView ancestors, filled on first need by getParentRScrollView.
        /// </summary>
        List<Element> elements = new List<Element>();
        /// <summary>
        /// Walks the whole Parent chain and adds every ancestor whose exact runtime type is
        /// RScrollView; subclasses do not match the GetType comparison.
        /// </summary>
        void getParentRScrollView()
        {
            Element parent = this.Parent;
            while (parent != null)
            {
                if (parent.GetType() == typeof(RScrollView))
                {
                    elements.Add(parent);
                }
                parent = parent.Parent;
            }
        }

        /*
         * Reset Inprogess Path + add lineto to make a dot
         */
        public void ResetInprogessPath()
        {
            // Commits every in-progress stroke as if its finger were released. With nothing in
            // progress it returns at once and leaves parent scrolling as it is.
            if (inProgressPaths == null || inProgressPaths.Count == 0)
            {
                return;
            }
            foreach (var value in inProgressPaths.Values)
            {
                // A single-point path would draw nothing; a zero-length LineTo with the round cap
                // renders a dot of StrokeSize width.
                if (value.Path.Points.Length == 1)
                {
                    value.Path.LineTo(value.Path.Points[0]);
                }
                completedFigures.Add(value);
            }

            inProgressPaths.Clear();
            canvasDisplay.InvalidateSurface();
            SetParentEnableScroll(true);
        }

        /// <summary>
        /// Acts only on Android. The ancestor list is searched when empty, so if no RScrollView
        /// exists the search repeats on each call.
        /// </summary>
        private void SetParentEnableScroll(bool enabled)
        {
            if (Device.RuntimePlatform == "Android")
            {
                if (elements.Count == 0)
                {    
                    getParentRScrollView();
                }
                foreach (Element ele in elements)
                {
                    ((RScrollView)ele).EnableScroll = enabled;
                }
            }

        }

        void DrawCanvas_Touch(object sender, SKTouchEventArgs args)
        {
            // sizeForDraw is -1 until a size is chosen or the first touch arrives; the default is
            // then size_1 converted with the canvas's current pixel ratio.
            if (sizeForDraw == -1)
            {
                sizeForDraw = (int)ConvertToPixel(size_1);
            }
            // Marking the event handled is what makes SkiaSharp keep delivering Moved and Released
            // events for this touch.
            args.Handled = true;

            switch (args.ActionType)
            {
                case SKTouchAction.Pressed:
                    // Locks the parent scroll views so finger movement draws instead of scrolling.
                    SetParentEnableScroll(false);
                    // A repeated Pressed for an id that is already tracked is ignored, keeping the
                    // existing stroke.
                    if (!inProgressPaths.ContainsKey(args.Id))
                    {
                        SKPoint locationInCanvas = args.Location;

                        DrawInfo drawInfo = new DrawInfo();
                        drawInfo.Path.MoveTo(locationInCanvas);
                        // The eraser is a white stroke, so over a background image it paints white
                        // rather than revealing the image.
                        drawInfo.SkColor = drawAction == PainActions.paint ? drawColor : SKColors.White;
                        // Size is captured per stroke; a later size change affects only new
                        // strokes.
                        drawInfo.StrokeSize = sizeForDraw;
                        inProgressPaths.Add(args.Id, drawInfo);

                        this.canvasDrawing.InvalidateSurface();
                    }

                    break;

                case SKTouchAction.Moved:
                    if (inProgressPaths.ContainsKey(args.Id))
                    {
                        // Moves for untracked ids (for example after Cancelled) are dropped.
                        inProgressPaths[args.Id].Path.LineTo(args.Location);
                        this.canvasDrawing.InvalidateSurface();
                    }
                    break;

                case SKTouchAction.Released:
                    if (inProgressPaths.ContainsKey(args.Id))
                    {
                        DrawInfo info = inProgressPaths[args.Id];

                        if (info.Path.Points.Length == 1)
                        {
                            //If tap on eraser without mark, it must be display
                            //apple  not show dot 
                            //ajouter un point sur l'endroit --> pour être compatible
                            info.Path.LineTo(args.Location);
                        }

                        // The stroke is moved from the live layer to the committed layer, and both
                        // canvases are redrawn so it leaves one and appears on the other.
                        completedFigures.Add(info);
                        inProgressPaths.Remove(args.Id);
                        canvasDisplay.InvalidateSurface();
                        canvasDrawing.InvalidateSurface();
                    }
                    // Re-enabled on every release, even if other fingers are still drawing.
                    SetParentEnableScroll(true);
                    break;

                case SKTouchAction.Cancelled:
                    // A cancelled touch discards its stroke instead of committing it.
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

        /// <summary>
        /// Snapshot of the last display render, or null when that render had no strokes; it is the
        /// only source for the export methods.
        /// </summary>
        SKImage imageToSave;
        SKImage backgroundImage;

        /// <summary>
        /// Redraws the committed layer from scratch: clear, then the background stretched to the
        /// full surface or a white fill, then every completed stroke with round caps and joins.
        /// </summary>
        void OnCanvasDisplayPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            canvas.Clear();
            if (backgroundImage != null)
            {
                canvas.DrawImage(backgroundImage, new SKRect(0, 0, info.Width, info.Height));
            }
            else
            {
                canvas.DrawColor(SKColors.White, SKBlendMode.Src); //DEFAULT
            }
            
            foreach (DrawInfo drawInfo in completedFigures)
            {
                using (SKPaint paint = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = drawInfo.SkColor,
                    StrokeWidth = drawInfo.StrokeSize,
                    StrokeCap = SKStrokeCap.Round,
                    StrokeJoin = SKStrokeJoin.Round
                })
                {
                    canvas.DrawPath(drawInfo.Path, paint);
                }
            }

            
            //If completedFigures.Count=0, Paint has been cleared, set imageToSave = null
            if (completedFigures.Count == 0)
                imageToSave = null;
            else
            {
                // Any repaint with strokes counts as a change, including repaints triggered by
                // resizing or a background arriving. With zero strokes imageToSave becomes null
                // even when a background is shown, so exports then return null.
                hasChanged = true;
                // Taken after all drawing, so the snapshot holds the background plus strokes at
                // the surface's pixel size.
                imageToSave = surface.Snapshot();
            }
        }

        void OnCanvasDrawingPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKSurface surface = args.Surface;
            SKCanvas canvas = surface.Canvas;

            // Only in-progress strokes are drawn here; the layer is cleared each time, so a
            // committed stroke disappears from it on the next repaint.
            canvas.Clear();

            foreach (DrawInfo drawInfo in inProgressPaths.Values)
            {
                using (SKPaint paint = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = drawInfo.SkColor,
                    StrokeWidth = drawInfo.StrokeSize,
                    StrokeCap = SKStrokeCap.Round,
                    StrokeJoin = SKStrokeJoin.Round
                })
                {
                    canvas.DrawPath(drawInfo.Path, paint);
                }
            }
        }

        public override void OnOrientationChanged(RContentPage.DeviceOrientation orientation)
        {
            base.OnOrientationChanged(orientation);

            // The first call only records the current size; later calls compare against it.
            if (CurrentCanvasWidth <= 0)
            {
                CurrentCanvasWidth = canvasDisplay.Width;
                CurrentCanvasHeight = canvasDisplay.Height;
            }
            else if (CurrentCanvasWidth != canvasDisplay.Width)
            {
                Task.Delay(100);
                // Scale factors per axis, for example width 400 to 800 gives 2 and height 600 to
                // 300 gives 0.5, so the point (100, 50) becomes (200, 25). StrokeSize and
                // in-progress strokes are not scaled.
                double resizeWidth = (canvasDisplay.Width / CurrentCanvasWidth);
                double resizeHeight = canvasDisplay.Height / CurrentCanvasHeight;
                CurrentCanvasWidth = canvasDisplay.Width;
                CurrentCanvasHeight = canvasDisplay.Height;

                foreach (DrawInfo drawInfo in completedFigures)
                {
                    // Points are read before Reset, then rebuilt with MoveTo for the first point
                    // and LineTo for the rest, which matches how strokes are built during touch.
                    SKPoint[] skPoints = drawInfo.Path.Points;
                    drawInfo.Path.Reset();
                    if (skPoints != null && skPoints.Length != 0)
                    {
                        for (int i = 0; i < skPoints.Length; i++)
                        {
                            SKPoint skPoint = new SKPoint((float)(skPoints[i].X * resizeWidth), (float)(skPoints[i].Y * resizeHeight));
                            if (i == 0)
                            {
                                drawInfo.Path.MoveTo(skPoint);
                            }
                            else
                            {
                                drawInfo.Path.LineTo(skPoint);
                            }
                        }
                    }
                }
                canvasDisplay.InvalidateSurface();

                // An open popup is closed, since its anchor moved; the callback flips isShowing
                // back.
                if (paintOptionView.isShowing)
                {
                    MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () =>
                    {
                        paintOptionView.isShowing = !paintOptionView.isShowing;
                    });
                }
            }
        }

        /// <summary>
        /// Conver point from pixel(the device pixel size) into canvas size
        /// </summary>
        /// <param name="pt">point from device</param>
        /// <returns></returns>
        SKPoint ConvertToPixel(Point pt)
        {
            // Scales each axis by canvas pixels per layout unit, for example a 360-unit width
            // backed by 1080 pixels gives a ratio of 3, so x = 10 becomes 30.
            return new SKPoint((float)(this.canvasDisplay.CanvasSize.Width *
                                       pt.X / this.canvasDisplay.Width),
                               (float)(this.canvasDisplay.CanvasSize.Height *
                                       pt.Y / this.canvasDisplay.Height));
        }

        /// <summary>
        /// Uses only the width ratio, for example size 4 with 1080 pixels over 360 units gives 12
        /// pixels.
        /// </summary>
        float ConvertToPixel(float fl)
        {
            return (float)(this.canvasDisplay.CanvasSize.Width * fl /
                                       this.canvasDisplay.Width);
        }

        /// <summary>
        /// The button's Tag picks which option list to show, preselecting the current value, and
        /// the popup is then placed just above frameMenu. An unrecognized Tag still shows the popup
        /// with its previous Type.
        /// </summary>
        private void paintOptionClicked(object sender, EventArgs e)
        {
            RButton ctr = sender as RButton;
            if (ctr != null)
            {
                switch (ctr.Tag.ToString())
                {
                    case "action":
                        paintOptionView.SelectedAction = drawAction == PainActions.paint ? "paint" : "eraser";
                        paintOptionView.Type = PaintOptionView.Options.Action;
                        break;
                    case "size":
                        // Maps the enum back to the popup's string values.
                        paintOptionView.SelectedSize = drawSizeSelected == DrawSizes.size_1 ? "size_1" : ( drawSizeSelected == DrawSizes.size_2 ? "size_2" : "size_3");
                        paintOptionView.Type = PaintOptionView.Options.Size;
                        break;
                    case "color":
                        // Any color other than black or red is reported as "blue".
                        paintOptionView.SelectedColor = drawColor == SKColors.Black ? "black" : (drawColor == SKColors.Red ? "red" : "blue");
                        paintOptionView.Type = PaintOptionView.Options.Color;
                        break;
                }

                paintOptionView.IsClippedToBounds = false;
                paintOptionView.IsClippedToBounds = true;
                Point screenCoord = UIUtils.GetScreenCoordinates(frameMenu);
                double posX = screenCoord.X - ScrollPosX;
                double posY = screenCoord.Y - ScrollPosY;
                // Overrides the first posY so the popup's top sits one unit above the frame's top
                // minus its height, for example screen Y 500, height 60 and scroll 100 give 339.
                posY = screenCoord.Y - frameMenu.Bounds.Height - 1 - ScrollPosY;
                paintOptionView.isShowing = true;
                // The width also adds ScrollPosX; dismissing the modal flips isShowing through the
                // callback.
                MainPage.Shared.ShowModal(paintOptionView, new Rectangle(posX, posY, frameMenu.Bounds.Width + ScrollPosX, paintOptionView.HeightRequest), MainPage.AnimationType.FaceInFaceOut, true, () => paintOptionView.isShowing = !paintOptionView.isShowing);
            }
        }


        /// <summary>
        /// Repositions an open popup relative to the main grid and hides it while its computed top
        /// is at or above the grid's top edge (posY &lt;= 0), showing it again once posY is
        /// positive.
        /// </summary>
        private void UpdateOptionView()
        {
            if (!paintOptionView.isShowing)
            {
                return;
            }
            Grid mainGrid = MainPage.Shared.getGridMain;
            Point screenCoord = UIUtils.GetScreenCoordinates(frameMenu);
            double posX = screenCoord.X - mainGrid.X - ScrollPosX;
            double posY = screenCoord.Y - frameMenu.Bounds.Height - 1 - ScrollPosY + mainGrid.Y;

            if (posY > 0)
            {
                if (!paintOptionView.IsVisible)
                {
                    paintOptionView.IsVisible = true;
                }
                Rectangle rect = new Rectangle(posX, posY, frameMenu.Bounds.Width, paintOptionView.HeightRequest);
                AbsoluteLayout.SetLayoutBounds(paintOptionView, rect);
            }
            else
            {
                if (paintOptionView.IsVisible)
                {
                    paintOptionView.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Removes only the most recent committed stroke; the background and in-progress strokes
        /// stay.
        /// </summary>
        private void btnUndoClicked(object sender, EventArgs e)
        {
            if (completedFigures == null || completedFigures.Count == 0)
            {
                return;
            }
            DrawInfo lastDraw = completedFigures[completedFigures.Count - 1];
            completedFigures.Remove(lastDraw);
            canvasDisplay.InvalidateSurface();
            // Marked changed even when the undo leaves the canvas empty.
            hasChanged = true;
        }

        /// <summary>
        /// Drops every stroke and the background as well. hasChanged reverts to initHasData, so a
        /// sketch that started from a background counts as changed after clearing.
        /// </summary>
        private void btnClearClicked(object sender, EventArgs e)
        {
            inProgressPaths.Clear();
            completedFigures.Clear();
            backgroundImage = null;
            imageToSave = null;
            canvasDisplay.InvalidateSurface();
            canvasDrawing.InvalidateSurface();
            hasChanged = initHasData;
        }

        /// <summary>
        /// Encodes the last snapshot (SkiaSharp's default is PNG); returns null when the last
        /// display render had no strokes.
        /// </summary>
        public byte[] getImageByte()
        {
            if (imageToSave == null)
            {
                return null;
            }

            using (SKData data = imageToSave.Encode())
            {
                return data.ToArray();
            }
        }

        /// <summary>
        /// Same encoded bytes as getImageByte, returned as a Base64 string.
        /// </summary>
        public string getImageBase64()
        {
            if (imageToSave == null)
            {
                return null;
            }

            using (SKData data = imageToSave.Encode())
            {
                return Convert.ToBase64String(data.ToArray());
            }
        }

        /// <summary>
        /// Set Background Sketch image
        /// </summary>
        /// <param name="url">Image to draw</param>
        public void setBackgroundImage(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            // Set before the download finishes and stays true even if the download returns
            // nothing.
            initHasData = true;
            

            // The download runs asynchronously; null bytes keep any previous background, otherwise
            // the image is decoded and the display redrawn.
            Device.BeginInvokeOnMainThread(async () =>
             {
                 var bytes = await Utility.DownloadFromUrl(url);

                 if (bytes != null)
                 {
                     backgroundImage = SKImage.FromEncodedData(SKData.CreateCopy(bytes));

                     canvasDisplay.InvalidateSurface();
                 }
             });
        }
        /// <summary>
        /// Last known display size in layout units, 0 until the first orientation change records
        /// it.
        /// </summary>
        double CurrentCanvasWidth = 0;
        double CurrentCanvasHeight = 0;

        /// <summary>
        /// True once setBackgroundImage got a non-empty url; it is the value hasChanged takes after
        /// clear.
        /// </summary>
        public bool initHasData;
        public bool hasChanged;
    }
}
