/*
 * Shows an attached file's image as the background of the `paint` control and lets the user draw,
 * erase, undo or clear over it in landscape. The drawing area's size is set before
 * `InitializeComponent`, and the page binds to itself, so the XAML can bind to `PaintWidth` and
 * `PaintHeight`. `OnLoadData` must run before any save, since saving writes the new path and an
 * edited status into `inputData`.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using Zenvilix.Libs.Controllers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SignViewer : PageBase
	{
        /// <summary>
        /// Drawing height is this fraction of the drawing width.
        /// </summary>
        double PaintAspectRatio = 0.8;

        double _PaintWidth;
        public double PaintWidth
        {
            set
            {
                _PaintWidth = value;
                OnPropertyChanged("PaintWidth");
            }
            get { return _PaintWidth; }
        }

        double _PaintHeight;
        public double PaintHeight
        {
            set
            {
                _PaintHeight = value;
                OnPropertyChanged("PaintHeight");
            }
            get { return _PaintHeight; }
        }

        FileAttachmentModel _inputData;
        public FileAttachmentModel inputData
        {
            set
            {
                _inputData = value;
                OnPropertyChanged("inputData");
            }
            get { return _inputData; }
        }



        public SignViewer ()
		{
            SupportDeviceOrientation = DeviceOrientation.Landscape;
            // Sizes are computed before `InitializeComponent` so the bindings find them already
            // set when the XAML is built.
            BindingContext = this;

            // Init Size
            InitSignContentSize();
            InitializeComponent ();
		}


        private void InitSignContentSize()
        {
            double deviceH = UIUtils.DeviceHeight();
            double deviceW = UIUtils.DeviceWidth();
            // The page is landscape, so the longer side is taken as width: a 768x1024 report
            // becomes width 1024, giving a drawing area of 864 by 691.2.
            if (deviceW < deviceH)
            {
                double t = deviceW;
                deviceW = deviceH;
                deviceH = t;
            }
            PaintWidth = deviceW-160;
            this.PaintHeight = PaintWidth * PaintAspectRatio;
        }



        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }


        public override void OnLoadData()
        {
            base.OnLoadData();
            // `InputParameter` must be a `FileAttachmentModel`; its `filePath` supplies the
            // background image.
            inputData = InputParameter as FileAttachmentModel;
            paint.setBackgroundImageFromPath(inputData.filePath); 
        }


        void closeButtonClicked(object sender, EventArgs e)
        {
            MainPage.Shared.ClosePage();
        }
        void drawPaintClicked(object sender, EventArgs e)
        {
            paint.SetAction( PaintView.PainActions.paint );
        }

        void btnEraserClicked(object sender, EventArgs e)
        {
            paint.SetAction(PaintView.PainActions.eraser);
        }

        void btnUndoClicked(object sender, EventArgs e)
        {
            paint.DoUndo();
        }

        void btnClearClicked(object sender, EventArgs e)
        {
            paint.DoClearContent();
        }


        void btnSaveImageClicked(object sender, EventArgs e)
        {
            // The saved image's path replaces the model's `filePath`, and the status is set to
            // `EDITED` before the page closes.
            string path = paint.SaveImage(); 
            inputData.filePath = path;
            inputData.fileEditStatus = FileEditAction.EDITED;
            // Close the Paint Page
            MainPage.Shared.ClosePage();
        }


	}
}
