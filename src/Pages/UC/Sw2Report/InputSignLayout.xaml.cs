/*
 * Signature input control that shows a signature image from a file attachment, sized from the
 * device's shorter screen side, and lets the user clear, draw or rotate it. Each button handler
 * edits the shared attachment model in place, setting its file path and an edit status that marks
 * it deleted or edited.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Sw2Report
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InputSignLayout : UCBase
    {
        #region Styles
        FileAttachmentModel _inputData;
        public FileAttachmentModel inputData { get { return _inputData; } set { _inputData = value; OnPropertyChanged("inputData"); } }

        double _SignImageWidth = 0;
        public double SignImageWidth { get { return _SignImageWidth; } set { _SignImageWidth = value; OnPropertyChanged("SignImageWidth"); } }

        private double PaintAspectRatio = 0.8;
        /// <summary>
        /// Computed on each read from the width, so a width of 300 gives a height of 240.
        /// </summary>
        public double PaintHeight { get { return SignImageWidth * PaintAspectRatio; } }
        #endregion 

        public EventHandler BtnPaintClicked;

		public InputSignLayout (FileAttachmentModel _inputData)
		{
            inputData = _inputData;
            BindingContext = this;
            
            double wi = UIUtils.DeviceWidth();
            double hi = UIUtils.DeviceHeight();
            double MinWidth = Math.Min(wi, hi);

            // Using the shorter side keeps the size the same in either orientation, so a 393-wide
            // portrait screen gives 300.
            SignImageWidth = MinWidth - 93;

            InitializeComponent(); 
        }

        #region EventHandlers  
        void btnClearClicked(object sender, EventArgs e)
        {
            // The model is kept and marked DELETE rather than dropped.
            inputData.filePath = null;
            inputData.fileEditStatus = FileEditAction.DELETE;
        }

        void drawPaintClicked(object sender, EventArgs e)
        {
            // Subscribers are notified before the viewer opens, and the viewer gets this same
            // inputData object.
            this.BtnPaintClicked?.Invoke(sender, e);

            // show paint view
            MainPage.Shared.Show("SignViewer", MainPage.AnimationType.FaceInFaceOut, false, inputData);
        }

        void rotateSignClicked(object sender, EventArgs e)
        {
            // Nothing happens unless a path is set and the file exists on disk.
            if(string.IsNullOrEmpty(inputData.filePath) == false && System.IO.File.Exists(inputData.filePath))
            {
                btnRotation.IsEnabled = false;
                // rotate
                string oldFilePath = inputData.filePath;

                inputData.filePath = null;
                inputData.filePath = MediaUtility.RotateRightImage(oldFilePath);
                inputData.fileEditStatus = FileEditAction.EDITED;

                btnRotation.IsEnabled = true;
            } 
        }
        #endregion
    }
}
