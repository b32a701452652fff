/*
 * Shows one photo or video attachment in a modal dialog and lets the user replace it by capturing
 * or picking a new file, delete it, rotate it, or open an editor. The dialog is its own binding
 * context. Setting inputData raises change notifications for the derived flags and icons so the
 * view refreshes. Show creates a fresh dialog, ShowModal assigns the attachment and opens it
 * through MainPage.Shared. Every handler writes straight into the passed model, so the caller sees
 * each change without a return value.
 */
using System;
using CyvoBex.Commons;
using CyvoBex.Models;
using Plugin.Media;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageViewDialog : UCBase
    {
        private FileAttachmentModel _inputData;

        /// <summary>
        /// Setting this also raises notifications for isTakenPhoto, isTakenVideo, takeFileIcon and
        /// galleryIcon, because their getters read it and bound views would otherwise keep stale
        /// values.
        /// </summary>
        public FileAttachmentModel inputData
        {
            get
            {
                return _inputData;
            }
            set
            {
                _inputData = value;

                OnPropertyChanged("inputData");

                OnPropertyChanged("isTakenPhoto");
                OnPropertyChanged("isTakenVideo");

                OnPropertyChanged("takeFileIcon");
                OnPropertyChanged("galleryIcon");
            }
        }

        /// <summary>
        /// False while no attachment is set; otherwise mirrors the model's own flag.
        /// </summary>
        public bool isTakenPhoto
        {
            get {
                return inputData != null && inputData.isTakenPhoto; 
            }
        }

        public bool isTakenVideo
        {
            get
            {
                return inputData != null && inputData.isTakenVideo;
            }
        }


        /// <summary>
        /// The video resource string is used only for VIDEO attachments; any other type, or a null
        /// attachment, gets the photo string.
        /// </summary>
        public string takeFileIcon
        {
            get
            {
                if(inputData != null && inputData.fileType == FileAttachmentTypes.VIDEO)
                {
                    return CyvoBex.Resources.AppResources.take_video;
                }
                else
                {
                    return CyvoBex.Resources.AppResources.take_photo;
                }
            }
        }


        /// <summary>
        /// Chosen by the same rule as takeFileIcon, returning an image file name instead of a
        /// resource string.
        /// </summary>
        public string galleryIcon
        {
            get
            {
                if (inputData != null && inputData.fileType == FileAttachmentTypes.VIDEO)
                {
                    return "video_gallery.png";
                }
                else
                {
                    return "gallery.png";
                }
            }
        }

        public ImageViewDialog()
        {
            // Assigned before InitializeComponent so bindings declared in the XAML resolve against
            // this instance's properties.
            BindingContext = this;

            InitializeComponent();
        }

        private void closeButtonClicked(object sender, EventArgs e)
        {
            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
        }

        private async void OnTakePhotoTapped(object sender, EventArgs e)
        {
            // The button stays disabled across the awaited capture, so repeated taps cannot start
            // a second one.
            btnTakePhoto.IsEnabled = false;

            // Capture runs only when Utility.getImageProcessStatus() returns false; otherwise the
            // handler just re-enables the button and collects.
            if (!Utility.getImageProcessStatus())
            {
                inputData.IsDownloading = true;

                string resultFileName = "";

                if(inputData.fileType == FileAttachmentTypes.PHOTO)
                {
                    // Target name is documentNO_fileIndex, with "0" substituted for a null index:
                    // documentNO "D1" and a null index give "D1_0"; the value 2000 is passed
                    // through unchanged.
                    resultFileName = await Utility.TakePhoto(string.Format("{0}_{1}", inputData.documentNO, inputData.fileIndex ?? "0"), "CyvoBexFile", 2000);
                }
                else if (inputData.fileType == FileAttachmentTypes.VIDEO)
                {
                    // Playback is stopped before recording starts.
                    if(videoPlayer.Status == VideoStatus.Playing)
                    {
                        videoPlayer.Stop();
                    }
                    resultFileName = await Utility.TakeVideo(string.Format("{0}_{1}.mp4", inputData.documentNO, inputData.fileIndex ?? "0"), "CyvoBexFile");
                }

                // A null or empty result leaves the existing paths and edit status untouched.
                if (!string.IsNullOrEmpty(resultFileName))
                {
                    inputData.filePath = resultFileName;
                    inputData.fileEditStatus = FileEditAction.EDITED;
                    inputData.filePathRoot = resultFileName;
                }

                inputData.IsDownloading = false;
            }

            btnTakePhoto.IsEnabled = true;

            // A forced full collection runs after every attempt, including ones skipped by the
            // status check.
            GC.Collect(2, GCCollectionMode.Forced);
        }

        /// <summary>
        /// Mirrors OnTakePhotoTapped, but calls the picker methods and toggles btnPickPhoto.
        /// </summary>
        private async void btnPickPhotoClicked(object sender, System.EventArgs e)
        {
            btnPickPhoto.IsEnabled = false;

            if (!Utility.getImageProcessStatus())
            {
                inputData.IsDownloading = true;

                string resultFileName = "";

                if (inputData.fileType == FileAttachmentTypes.PHOTO)
                {
                    resultFileName = await Utility.PickPhoto(inputData.documentNO + "_" + inputData.fileIndex);
                }
                else if (inputData.fileType == FileAttachmentTypes.VIDEO)
                {
                    if (videoPlayer.Status == VideoStatus.Playing)
                    {
                        videoPlayer.Stop();
                    }
                    resultFileName = await Utility.PickVideo(string.Format("{0}_{1}.mp4", inputData.documentNO, inputData.fileIndex ?? "0"));
                }

                if (!string.IsNullOrEmpty(resultFileName))
                {
                    inputData.filePath = resultFileName;
                    inputData.fileEditStatus = FileEditAction.EDITED;
                    inputData.filePathRoot = resultFileName;
                }

                inputData.IsDownloading = false;
            }

            btnPickPhoto.IsEnabled = true;

            GC.Collect(2, GCCollectionMode.Forced);
        }

        private void btnDeleteClicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(inputData.filePath))
            {
                string localPath = inputData.filePath.Replace("file:///private", "");
                if (System.IO.File.Exists(localPath))
                {
                    // Status becomes DELETE and both paths are cleared only when the file was
                    // found; a missing file changes nothing.
                    inputData.fileEditStatus = FileEditAction.DELETE;
                    System.IO.File.Delete(localPath);
                    inputData.filePath = null;
                    inputData.filePathRoot = null;
                }
            }
        }

        public static void Show(object data)
        {
            ImageViewDialog modalPage = new ImageViewDialog();
            modalPage.ShowModal(data);
        }

        public void ShowModal(object data)
        {
            // Any argument that is not a FileAttachmentModel leaves inputData null, and the
            // getters then fall back to photo icons and false flags.
            inputData = data as FileAttachmentModel;

            MainPage.Shared.ShowModal(this, Rectangle.Zero, MainPage.AnimationType.FaceInFaceOut, false);
        }

        private void btnRotate_Clicked(object sender, EventArgs e)
        {
            // Rotation applies only to photo attachments whose filePath exists on disk.
            if (inputData != null && !string.IsNullOrEmpty(inputData.filePath) && System.IO.File.Exists(inputData.filePath) && inputData.fileType == FileAttachmentTypes.PHOTO)
            {
                btnRotate.IsEnabled = false;
                // filePath takes the path returned by RotateRightImage, while filePathRoot keeps
                // its previous value.
                string newFile = MediaUtility.RotateRightImage(inputData.filePath);
                inputData.filePath = newFile;
                inputData.fileEditStatus = FileEditAction.EDITED;
                System.Threading.Tasks.Task.Delay(1000);
                btnRotate.IsEnabled = true;
            }
        }

        private void btnEditImage_Clicked(object sender, EventArgs e)
        {
            btnEditImage.IsEnabled = false;
            // The same model instance is handed to the editor page, so edits made there land on
            // this attachment.
            MainPage.Shared.Show("ImageEditorPage", MainPage.AnimationType.FaceInFaceOut, false, inputData);
            btnEditImage.IsEnabled = true;
        }
    }
}
