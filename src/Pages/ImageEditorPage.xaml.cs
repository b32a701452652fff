/*
 * Loads one image file into a touch-driven canvas so the user can draw, erase, add text or
 * stickers, then writes a resized JPEG back into the attachment model. OnLoadData takes the
 * attachment from InputParameter and passes a file path to InitEditView, which builds the canvas
 * and places it in the page's host grid. CurrentEditType is the mode that the whole page keys on:
 * its setter refreshes every panel flag, and touches reach the canvas together with that mode, the
 * current color and a stroke width. Tapping an existing text layer puts the page in Text mode with
 * that layer remembered, and ApplyChangesCommand then commits the text to a new or existing layer.
 * SaveCommand points the attachment at the saved file and closes the page.
 */
using CyvoBex.Commons;
using CyvoBex.Commons.TouchTracking;
using CyvoBex.ImageEditor;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Resources;
using Zenvilix.Libs.Helper;
using Zenvilix.Libs.ImageEditor;
using Zenvilix.Libs.ManipulationBitmap;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;
using Plugin.PushNotification;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zenvilix.Libs.Controllers;

namespace CyvoBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageEditorPage : PageBase
    {
        /// <summary>
        /// Holds the same object that arrives as InputParameter, so the new path and status set by
        /// SaveCommand are visible to whoever passed it in.
        /// </summary>
        private FileAttachmentModel _inputData;
        public FileAttachmentModel inputData
        {
            get => _inputData;
            set
            {
                _inputData = value;
                OnPropertyChanged("inputData");
            }
        }

        /// <summary>
        /// InputParameter must be a FileAttachmentModel; any other value makes inputData null and
        /// the path check below throws NullReferenceException.
        /// </summary>
        public override void OnLoadData()
        {
            base.OnLoadData();
            inputData = InputParameter as FileAttachmentModel;
            // The edited copy in filePath wins when it exists on disk; otherwise filePathRoot is
            // loaded. After a save, filePath names the "temp" file, so reopening the page
            // continues from the edited image.
            if (File.Exists(inputData.filePath))
                InitEditView(inputData.filePath);
            else
                InitEditView(inputData.filePathRoot);
        }

        #region new Editor

        /// <summary>
        /// ConfigVisible and CanAddStickers are not read by the methods of this page.
        /// </summary>
        public bool ConfigVisible { get; set; }
        public bool CanAddStickers { get; set; }
        /// <summary>
        /// OutImageHeight and OutImageWidht go unchanged into config.SetOutImageSize when the
        /// canvas is built, so they must be set before OnLoadData to take effect.
        /// </summary>
        public int? OutImageHeight { get; set; }
        public int? OutImageWidht { get; set; }
        
        /// <summary>
        /// Builds a new config and canvas from the file each time it runs. ClearCommand calls it
        /// again after removing the old canvas and its handler; without that removal two canvases
        /// would share grid cell 0,0 and text taps would be handled twice.
        /// </summary>
        private void InitEditView(string filePath)
        {
            // MainDisplayInfo gives the screen size in pixels; the casts below drop any fractional
            // part.
            DisplayInfo tabletSize = DeviceDisplay.MainDisplayInfo;

            var userName = true;
            var password = true;
            var email = true;

            config = new ImageEditorConfig(userName, password, email,
                default(float?),
                default(List<SKBitmapImageSource>),
                (int)tabletSize.Height,
                (int)tabletSize.Width,
                BBAspect.Auto,
                BackgroundType.StretchedImage,
                default(SKColor),
                true,
                "Wait",
                "Success",
                "Error");

            config.Stickers = null;
            config.SetOutImageSize(OutImageHeight, OutImageWidht);


            SKBitmap skbs = null;
            // The using block closes the file as soon as decoding ends, so the source file is not
            // held open while editing. If SKBitmap.Decode returns null, skbs.Copy() below throws.
            using (Stream inputStream = File.OpenRead(filePath))
            {
                skbs = SKBitmap.Decode(inputStream);
            }

            mainCanvas = new TouchManipulationCanvasView(config);
            // The canvas gets a copy tagged as the Main layer. TextBitmapClicked is how tapping an
            // existing text layer reopens Text mode.
            mainCanvas.AddBitmapToCanvas(skbs.Copy(), BitmapType.Main);
            mainCanvas.TextBitmapClicked += MainCanvas_TextBitmapClicked;

            ColorCollect = SkiaHelper.GetColors();

            Message = config?.LoadingText;
            // The canvas goes into row 0, column 0 of the host grid.
            canvasMainViewHost.Children.Add(mainCanvas, 0, 0);
        }

        /// <summary>
        /// Replaced on every InitEditView; the commands use it without a null check, so they rely
        /// on OnLoadData having run first.
        /// </summary>
        internal TouchManipulationCanvasView mainCanvas;

        /// <summary>
        /// Config for image editing
        /// </summary>
        public ImageEditorConfig config { get; set; } = new ImageEditorConfig();


        public bool UseSampleImage { get; set; } = true;

        /// <summary>
        /// Used when the user taps "Erase" button
        /// </summary>
        private int EraserStrokeWidth = 60;

        /// <summary>
        /// Aspects for using background image
        /// </summary>
        public List<BBAspect> Aspects { get; } = new List<BBAspect> 
        {
            BBAspect.Auto,
            BBAspect.AspectFill,
            BBAspect.AspectFit,
            BBAspect.Fill
        };

       
        /// <summary>
        /// Background types for changing background type
        /// </summary>
        public List<BackgroundType> BackgroundTypes { get; } = new List<BackgroundType> 
        {
            BackgroundType.Transparent,
            BackgroundType.StretchedImage,
            BackgroundType.Color
        };

        /// <summary>
        /// Colors for using
        /// </summary>
        public List<SKColor> Colors { get; } = new List<SKColor>() { SKColors.Red, SKColors.Green, SKColors.Blue };

        /// <summary>
        /// The page starts in SelectType, which shows the main buttons.
        /// </summary>
        private ImageEditType _CurrentEditType = ImageEditType.SelectType;
        private bool _TrashVisible;
        private bool _TrashBigVisible;
        private bool _IsMoved;
        private Color _CurrentColor = Color.Red;
        private string _CurrentText = "";
        private bool _CurrentTextIsFill;
        private ObservableCollection<Color> _ColorCollect;
        public string Message { get; private set; } = "";
        /// <summary>
        /// The default of 15 is the slider's base: Slider_ValueChanged sets 15 plus the slider
        /// value.
        /// </summary>
        private double _CurrentFontSize = 15;
        /// <summary>
        /// The default of 5 matches the first case in PaintSizeCommand, whose button is the
        /// selected one.
        /// </summary>
        private float _CurrentPaintSize = 5;
        public const string SIZE1 = "size_1";
        public const string SIZE2 = "size_2";
        public const string SIZE3 = "size_3";
        public ImageEditorPage()
        {
            InitializeComponent();
            // Binding to the page itself lets the XAML reach its properties and commands directly.
            BindingContext = this;
            isEdited = false;
        }

        /// <summary>
        /// The *Visible properties are computed and raise no events of their own, so this setter
        /// raises one for each of them. A flag left out of this list would leave its panel out of
        /// date after a mode change.
        /// </summary>
        public ImageEditType CurrentEditType
        {
            get
            {
                return _CurrentEditType;
            }
            set
            {
                _CurrentEditType = value;
 
                // Focusing the text editor on entering Text mode brings up the keyboard.
                if (value == ImageEditType.Text)
                {
                    textEditor.Focus();
                }

                OnPropertyChanged("CurrentEditType");
                OnPropertyChanged("CropVisible");
                OnPropertyChanged("MainVisible");
                OnPropertyChanged("TextVisible");
                OnPropertyChanged("StickersVisible");
                OnPropertyChanged("PaintVisible");
                OnPropertyChanged("InfoVisible");
                OnPropertyChanged("ButtonsVisible");
                OnPropertyChanged("EraseVisible");
            }
        }

        public bool CropVisible => CurrentEditType == ImageEditType.CropRotate;
        public bool MainVisible => !CropVisible;
        public bool TextVisible => CurrentEditType == ImageEditType.Text;
        public bool StickersVisible => CurrentEditType == ImageEditType.Stickers;
        /// <summary>
        /// While a finger is moving (IsMoved), the paint, button and erase panels are hidden.
        /// </summary>
        public bool PaintVisible => CurrentEditType == ImageEditType.Paint && !IsMoved;
        public bool InfoVisible => CurrentEditType == ImageEditType.Info;
        public bool ButtonsVisible => CurrentEditType == ImageEditType.SelectType && !IsMoved;
        public bool EraseVisible => CurrentEditType == ImageEditType.Erase && !IsMoved;

        public bool TrashVisible
        {
            get
            {
                return _TrashVisible;
            }
            set
            {
                _TrashVisible = value;
                OnPropertyChanged("TrashVisible");
            }
        }
        
        public bool TrashBigVisible
        {
            get
            {
                return _TrashBigVisible;
            }
            set
            {
                _TrashBigVisible = value;
                OnPropertyChanged("TrashBigVisible");
            }
        }

        public bool IsMoved
        {
            get
            {
                return _IsMoved;
            }
            set
            {
                _IsMoved = value;
                OnPropertyChanged("IsMoved");
                OnPropertyChanged("PaintVisible");
                OnPropertyChanged("ButtonsVisible");
            }
        }

        public Color CurrentColor
        {
            get
            {
                return _CurrentColor;

            }
            set
            {
                _CurrentColor = value;
                OnPropertyChanged("CurrentColor");
            }
        }

        public string CurrentText
        {
            get
            {
                return _CurrentText;

            }
            set
            {
                _CurrentText = value;
                OnPropertyChanged("CurrentText");
            }
        }

        public bool CurrentTextIsFill
        {
            get
            {
                return _CurrentTextIsFill;
            }
            set
            {
                _CurrentTextIsFill = value;
                OnPropertyChanged("CurrentTextIsFill");
            }
        }

        public ObservableCollection<Color> ColorCollect
        {
            get
            {
                return _ColorCollect;
            }
            set
            {
                _ColorCollect = value;
                OnPropertyChanged("ColorCollect");
            }
        }

        public double CurrentFontSize
        {
            get
            {
                return _CurrentFontSize;
            }
            set
            {
                _CurrentFontSize = value;
                OnPropertyChanged("CurrentFontSize");
            }
        }

        public float CurrentPaintSize
        {
            get
            {
                return _CurrentPaintSize;
            }
            set
            {
                _CurrentPaintSize = value;
                OnPropertyChanged("CurrentPaintSize");
            }
        }

        /// <summary>
        /// Only the parameter "apply" (any letter case) commits. Any other value just returns to
        /// SelectType, which drops uncommitted text because CurrentText stays in the editor but no
        /// layer is created. In Text mode, a null currentTextBitmap means a new text layer;
        /// otherwise the layer that was tapped is rebuilt in place.
        /// </summary>
        public ICommand ApplyChangesCommand => new Command<string>((string value) =>
        {
            if (!string.IsNullOrWhiteSpace(value) && value.ToLower() == "apply")
            {
                isEdited = true;
                if (CurrentEditType == ImageEditType.Text)
                {
                    if (currentTextBitmap == null)
                    {
                        // The font size is held in Forms units and turned into canvas pixels by
                        // ConvertToPixel before the text is drawn.
                        mainCanvas.AddBitmapToCanvas(CurrentText, CurrentColor.ToSKColor(), CurrentTextIsFill, mainCanvas.ConvertToPixel(new float?((float)CurrentFontSize)));
                    }
                    else
                    {
                        // The old bitmap is disposed before it is replaced so its native memory is
                        // freed.
                        currentTextBitmap.Bitmap?.Dispose();
                        currentTextBitmap.Bitmap = null;
                        currentTextBitmap.Bitmap = SKBitmapBuilder.FromText(CurrentText, CurrentColor.ToSKColor(), CurrentTextIsFill, mainCanvas.ConvertToPixel(new float?((float)CurrentFontSize)));
                        currentTextBitmap.Text = CurrentText;
                        currentTextBitmap.IsHide = false;
                        currentTextBitmap.Color = CurrentColor.ToSKColor();

                        // If no bitmap could be built from the text, the layer is removed from the
                        // canvas.
                        if (currentTextBitmap.Bitmap == null)
                        {
                            mainCanvas.DeleteBitmap(currentTextBitmap);
                        }

                        mainCanvas?.InvalidateSurface();
                    }

                    // Clearing the reference makes the next apply create a new layer instead of
                    // overwriting this one.
                    currentTextBitmap = null;
                    CurrentText = "";
                }

            }
            CurrentEditType = ImageEditType.SelectType;
        });

        /// <summary>
        /// The parameter "earse" undoes the last erase path in any mode. Without it, Paint mode
        /// removes the last painted path, and Text mode either deletes the layer being edited (with
        /// "delete") and returns to SelectType, or removes the last text. In other modes nothing
        /// happens.
        /// </summary>
        public ICommand CancelCommand => new Command<string>((string value) =>
        {
            if (!string.IsNullOrEmpty(value) && value.ToLower() == "earse")
            {
                mainCanvas.UndoErasePath();
            }
            else if (CurrentEditType == ImageEditType.Paint)
            {
                mainCanvas.DeleteEndPath();
            }
            else if (CurrentEditType == ImageEditType.Text)
            {
                if (value?.ToLower() == "delete")
                {
                    mainCanvas.DeleteBitmap(currentTextBitmap);
                    this.CurrentText = "";
                    currentTextBitmap = null;
                    CurrentEditType = ImageEditType.SelectType;
                }
                else
                {
                    mainCanvas.DeleteEndText();
                }
            }
        });

        /// <summary>
        /// int.Parse throws FormatException for non-numeric parameters. Choosing the current size
        /// returns early. Each of the sizes 5, 10, 15, 30 and 40 highlights one button; for example
        /// "30" shows btnSize3 as selected and the other four as plain. Any other number changes
        /// the width but leaves the button images as they were.
        /// </summary>
        public ICommand PaintSizeCommand => new Command<string>((string value) =>
        {
            var size = int.Parse(value);
            if (CurrentPaintSize == size) return;
            CurrentPaintSize = size;
            switch (size)
            {
                case 5:
                    btnSize0.Source = "paint_0_selected";
                    btnSize1.Source = "paint_1";
                    btnSize2.Source = "paint_2";
                    btnSize3.Source = "paint_3";
                    btnSize4.Source = "paint_4";
                    break;
                case 10:
                    btnSize0.Source = "paint_0";
                    btnSize1.Source = "paint_1_selected";
                    btnSize2.Source = "paint_2";
                    btnSize3.Source = "paint_3";
                    btnSize4.Source = "paint_4";
                    break;
                case 15:
                    btnSize0.Source = "paint_0";
                    btnSize1.Source = "paint_1";
                    btnSize2.Source = "paint_2_selected";
                    btnSize3.Source = "paint_3";
                    btnSize4.Source = "paint_4";
                    break;
                case 30:
                    btnSize0.Source = "paint_0";
                    btnSize1.Source = "paint_1";
                    btnSize2.Source = "paint_2";
                    btnSize3.Source = "paint_3_selected";
                    btnSize4.Source = "paint_4";
                    break;
                case 40:
                    btnSize0.Source = "paint_0";
                    btnSize1.Source = "paint_1";
                    btnSize2.Source = "paint_2";
                    btnSize3.Source = "paint_3";
                    btnSize4.Source = "paint_4_selected";
                    break;
            }
        });

        /// <summary>
        /// Dispatches on the runtime type of the parameter. A sticker source is cast to SKBitmap
        /// through SKBitmapImageSource's explicit conversion and added as a Stickers layer. Null or
        /// any other type returns to SelectType.
        /// </summary>
        public ICommand SelectItemCommand => new Command<object>((object valueObj) =>
        {
            switch (valueObj)
            {
                case ImageEditType value:
                    CurrentEditType = value;
                    break;
                case Color value:
                    CurrentColor = value;
                    break;
                case SKBitmapImageSource value:
                    mainCanvas.AddBitmapToCanvas((SKBitmap)value, BitmapType.Stickers);
                    CurrentEditType = ImageEditType.SelectType;
                    break;
                default:
                    CurrentEditType = ImageEditType.SelectType;
                    break;
            }
        });

        public ICommand EditFinishCommand => new Command<string>((string value) =>
        {
            // Passes true only for the parameter "save", in any letter case.
            EditFinish((!string.IsNullOrWhiteSpace(value) && value.ToLower() == "save") ? true : false);
        });

        public ICommand ChangeTextTypeCommand => new Command<string>((string value) =>
        {
            // The parameter is ignored; every call flips the fill flag used when text is rendered.
            CurrentTextIsFill = !CurrentTextIsFill;
        });

        /// <summary>
        /// Asks for confirmation only after an edit. The callback always closes the dialog first,
        /// and then closes the page unless the user chose Cancel.
        /// </summary>
        public ICommand CloseCommand => new Command(() =>
        {
            if (isEdited)
            {
                MessageBox.Show("", AppResources.paint_close_confirm, MessageBox.ButtonType.OkCancel,
                (MessageBox instance, MessageBox.MessageResult result) =>
                {
                    MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, null);
                    if (result == MessageBox.MessageResult.Cancel) { return; }
                    MainPage.Shared.ClosePage();
                },
                null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
            }
            else
            {
                MainPage.Shared.ClosePage();
            }
        });

        /// <summary>
        /// Throws away all edits by rebuilding the canvas from filePathRoot. Unsubscribing first
        /// stops the discarded canvas from calling back into the page. isEdited is set to true, so
        /// closing afterwards still asks for confirmation.
        /// </summary>
        public ICommand ClearCommand => new Command(() =>
        {
            mainCanvas.Clear();
            mainCanvas.TextBitmapClicked -= MainCanvas_TextBitmapClicked;
            canvasMainViewHost.Children.Remove(mainCanvas);
            this.InitEditView(inputData.filePathRoot);
            isEdited = true;
        });

        /// <summary>
        /// Switches to Info mode so its panel shows, then renders the edited bitmap and resizes it
        /// with 1500 by 1500 limits as a JPEG. It saves the result under a name with "temp" in
        /// front and points the attachment at that file, marked EDITED.
        /// </summary>
        public ICommand SaveCommand => new Command<string>((string value) =>
        {
            CurrentEditType = ImageEditType.Info;
            var outputImage = mainCanvas.EditedBitmap;

            // The name comes from the current filePath, so repeated saves keep adding to it:
            // "a.jpg" becomes "tempa.jpg", then "temptempa.jpg".
            string originalFile = new FileInfo(this.inputData.filePath).Name;
            this.inputData.filePath = MediaUtility.SaveFile(MediaUtility.ResizeImage(SkiaHelper.SKBitmapToBytes(outputImage), 1500, 1500, false, true, 1f, ImageTypes.Jpeg).imageBytes, "temp" + originalFile);
            this.inputData.fileEditStatus = FileEditAction.EDITED;

            // The rendered bitmap can be large, so it is disposed and a collection is forced
            // before the page closes.
            outputImage?.Dispose();
            outputImage = null;
            GC.Collect();

            MainPage.Shared.ClosePage();
        });

        private void EditFinish(bool isSave)
        {
            if (!this.lockFinish)
            {
                this.lockFinish = true;
            }
        }


        private bool lockFinish;
        private bool disposedValue;
        #endregion

        /// <summary>
        /// Back from any tool mode returns to SelectType; back from SelectType goes to
        /// EditFinish(false).
        /// </summary>
        private void OnBackPressed()
        {
            if (CurrentEditType != ImageEditType.SelectType)
            {
                CurrentEditType = ImageEditType.SelectType;
            }
            else
            {
                EditFinish(false);
            }
        }

        private void TouchEffect_TouchAction(object sender, TouchActionEventArgs args)
        {
            // IsMoved is true only for Moved events on platforms other than UWP. Every other event
            // type resets it, so hidden panels come back when the finger lifts.
            IsMoved = Device.RuntimePlatform != "UWP" && args.Type == TouchActionType.Moved;
            // In CropRotate mode touches are not passed to the canvas.
            if (CurrentEditType != ImageEditType.CropRotate)
            {
                mainCanvas?.OnTouchEffectTouchAction(args, CurrentEditType, CurrentColor.ToSKColor(), CurrentEditType == ImageEditType.Erase ? EraserStrokeWidth : CurrentPaintSize);
            }
        }

        private bool isEdited;
        TouchManipulationBitmap currentTextBitmap;

        private void MainCanvas_TextBitmapClicked(TouchManipulationBitmap value)
        {
            // A null layer gives black and empty text. Because currentTextBitmap is then null,
            // ApplyChangesCommand treats the text as a new layer.
            CurrentColor = value != null ? value.Color.ToFormsColor() : Color.Black;
            CurrentText = value?.Text ?? "";
            CurrentEditType = ImageEditType.Text;
            currentTextBitmap = value;
        }

        private void MainCanvas_TrashVisebled(bool arg1, bool arg2, bool arg3)
        {
            // The trash flags change only in SelectType. The third argument triggers a haptic
            // click.
            if (CurrentEditType == ImageEditType.SelectType)
            {
                TrashVisible = arg1;
                TrashBigVisible = arg2;
                if (arg3)
                {
                    HapticFeedback.Perform(HapticFeedbackType.Click);
                }

            }
        }

        private void RImageButton_Clicked(object sender, EventArgs e)
        {
            // The sender must be an RImageButton, since the cast result is used without a check. A
            // tag other than "text", "paint" or "erase", or no tag, falls through to SelectType.
            var tag = (sender as RImageButton).Tag as string;
            if (tag != null)
            {

                switch (tag)
                {
                    case "text":
                        CurrentEditType = ImageEditType.Text;
                        return;
                    case "paint":
                        CurrentEditType = ImageEditType.Paint;
                        return;
                    case "erase":
                        CurrentEditType = ImageEditType.Erase;
                        return;
                }
            }
            CurrentEditType = ImageEditType.SelectType;
        }

        private void Slider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // The slider value is an offset from 15: a slider at 10 gives a font size of 25.
            CurrentFontSize = 15 + e.NewValue;
        }
    }
}
