/*
 * Implements a Xamarin.Forms view that edits one FileAttachmentModel: capturing or picking a photo
 * or video, rotating or editing an image, focusing the title and comment inputs, and opening the
 * attachment. The view is its own BindingContext, so the XAML binds to inputData, isLastItem and
 * videoDuration. When the model raises VideoSourceChangedEvent, the view re-announces
 * videoDuration, and every read of that property on Android also re-seeks the player. Capture and
 * pick handlers write the new path into both filePath and filePathRoot and mark the model EDITED.
 * Non-media files are opened through the Essentials Launcher, with http paths downloaded to a
 * local folder first.
 */
using System;
using CyvoBex.Commons;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using xct = Xamarin.Essentials;
using Stream = System.IO.Stream;

namespace CyvoBex.Pages.UC.Sw2Report
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InputFileAttachmentLayout : UCBase
	{
       /// <summary>
       ///  main input data
       /// </summary>
       //  main input data
        CyvoBex.Models.FileAttachmentModel _inputData;
        /// <summary>
        /// Change notification fires only when the model instance is replaced, not when its own
        /// properties change.
        /// </summary>
        public CyvoBex.Models.FileAttachmentModel inputData { get { return _inputData; } set { _inputData = value; OnPropertyChanged("inputData"); } }

        // flag for process
        bool _isLastItem;
        public bool isLastItem { get { return _isLastItem; } set { _isLastItem = value; OnPropertyChanged("isLastItem"); } }


        /// <summary>
        /// Formats the video length as two-digit minutes and seconds, e.g. 45 gives "00:45" and 75
        /// gives "01:15". From 6000 on, the minutes part exceeds two digits, so 6000 gives
        /// "100:00".
        /// </summary>
        public string videoDuration
        {
            get
            {
               
                if (inputData.isTakenVideo)
                {
                    // The value is handled as whole seconds by the formatting below.
                    int _duration = CyvoBex.Commons.MediaUtility.GetVideoLenght(inputData.filePath);
                    string timeLine = _duration.ToString();
                    if (_duration < 60) timeLine = "00:" + _duration.ToString().PadLeft(2, '0');
                    if(_duration > 59)
                    {
                        int _habit = _duration / 60;
                        int _mode = _duration % 60;
                        timeLine =  _habit.ToString().PadLeft(2,'0') + ":" + _mode.ToString().PadLeft(2, '0');
                    }
                    // Reading the property also starts the Android position nudge, so each binding
                    // refresh seeks the player again.
                    updateVideoPosition();

                    return timeLine;
                }
                else return "";
            }
        }

       /// <summary>
       /// fix for android don't show video image
       /// </summary>
        private async void updateVideoPosition()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                // On Android only, waits one second and then seeks to 1.2 s, so a frame is shown
                // instead of a blank player; other platforms do nothing.
                await Task.Delay(1000);
                videoPlayer.Position = TimeSpan.FromSeconds(1.2);
            }
        }

        /// <summary>
        /// resume event
        /// </summary>
        public void onResume()
        {
            updateVideoPosition();
        }

        public InputFileAttachmentLayout(CyvoBex.Models.FileAttachmentModel _inputData)
        {
            // BindingContext and inputData are set before InitializeComponent, so the XAML
            // bindings find the model on their first evaluation.
            BindingContext = this;
            this.inputData = _inputData;
            InitializeComponent();
            // The handler below raises videoDuration, so the duration text and the Android seek
            // refresh when the model's video source changes.
            inputData.VideoSourceChangedEvent += fileChanged;
        }

            void fileChanged(object sender,EventArgs e)
        {
            OnPropertyChanged("videoDuration");
        }

        // view media action
        void OpenMediaViewer_Tapped(object sender, EventArgs e)
        {
            // Any attachment that is not OTHER_FILE goes to ImageViewDialog; other files are
            // opened by an external app.
            if (inputData.fileType != Models.FileAttachmentTypes.OTHER_FILE)
            {
                ImageViewDialog.Show(inputData);
            }
            else
            {
                if (string.IsNullOrEmpty(inputData.filePath)) return;
                Console.WriteLine("open other file [" + inputData.filePath + "] FileName =" + inputData.fileName);
                Device.BeginInvokeOnMainThread(
                    async () =>
                    {
                        // Starts as the stored path and is replaced by the downloaded copy when
                        // the path contains "http".
                        string _fileTragetPath = inputData.filePath;
                        // if file path is url (online file)
                       
                        if (inputData.filePath.Contains("http"))
                        {
                           
                            // The loading indicator is closed again on every early return below
                            // and after the write.
                            MainPage.Shared.ShowLoadingIndcator();
                            // download file to app data folder then open file
                            byte[] _fileData = await Utility.DownloadFromUrl(inputData.filePath);
                            // Downloads go to a "FileAttachments" folder under MyDocuments, which
                            // is created if missing.
                            string _appDataFolder = Path.Combine(
                                Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                                "FileAttachments");
                                
                            if (!Directory.Exists(_appDataFolder.ToString())) {
                                Directory.CreateDirectory(_appDataFolder);
                            }
                            if(_fileData == null)
                            {
                                MainPage.Shared.CloseLoadingIndcator();
                                Console.WriteLine("can not download file");
                                return;
                            }
                            string _baseFolder = Path.GetFullPath(_appDataFolder);
                            // GetFileName drops directory parts and GetFullPath normalizes the
                            // result; the check below accepts only a path directly inside the base
                            // folder. For example, "a/../b.pdf" becomes "b.pdf", while ".."
                            // resolves to the parent folder and is rejected.
                            _appDataFolder = Path.GetFullPath(Path.Combine(_baseFolder, Path.GetFileName(inputData.fileName)));
                            if (!_appDataFolder.StartsWith(_baseFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                            {
                                MainPage.Shared.CloseLoadingIndcator();
                                Console.WriteLine("invalid file name [" + inputData.fileName + "]");
                                return;
                            }
                            // Any earlier copy is deleted before writing, so each open stores a
                            // fresh download.
                            if (File.Exists(_appDataFolder))
                            {

                                File.Delete(_appDataFolder);
 
                            }
                            File.WriteAllBytes(_appDataFolder, _fileData);
                            MainPage.Shared.CloseLoadingIndcator();
                            Console.WriteLine(inputData.filePath + " downloaded to " + _appDataFolder);
                            _fileTragetPath = _appDataFolder;
                        }
                        // If the target file does not exist, nothing is launched and no message is
                        // shown.
                        if (File.Exists(_fileTragetPath)){
                            var _file = new xct.ReadOnlyFile(_fileTragetPath);
                            var _req = new xct.OpenFileRequest();
                            _req.File = _file;
                            await xct.Launcher.OpenAsync(_req);
                        }
                    }
                );
                    
            }
        }

        /// <summary>
        /// Focus is moved only when the model allows editing of the field.
        /// </summary>
        public void FocusTitleInput()
        {
            // focus
            if (inputData.isEnableEditTitle)
            {
                txtTitle.Focus();
            }

        }

        public void FocusCommentInput()
        {
            // focus
            if (inputData.isEnableEditComment)
            {
                txtComment.Focus();
            }
        }

        async void takeButton_Clicked(object sender, EventArgs e)
        {
            // Disabling the button blocks repeated taps while the capture runs; it is re-enabled
            // on every path.
            btnShoot.IsEnabled = false;
            // When Utility.getImageProcessStatus() returns true, the capture is skipped.
            if (!Utility.getImageProcessStatus())
            {
                inputData.IsDownloading = true;
                string _newFilePath = "";

                if (inputData.fileType == CyvoBex.Models.FileAttachmentTypes.PHOTO)
                {
                    // The file name is built from documentNO and fileIndex, with "0" used for a
                    // null index. For example, "D1" and a null index give "D1_0" here and
                    // "D1_0.mp4" for a video.
                    _newFilePath = await CyvoBex.Commons.Utility.TakePhoto($"{inputData.documentNO}_{inputData.fileIndex ?? "0"}", "CyvoBexFile", 2000);
                }else if(inputData.fileType == Models.FileAttachmentTypes.VIDEO)
                {
                    _newFilePath = await CyvoBex.Commons.Utility.TakeVideo($"{inputData.documentNO}_{inputData.fileIndex ?? "0"}.mp4", "CyvoBexFile");
                }
                
                inputData.IsDownloading = false;

                // An empty path, from a capture that returns no file or from another file type,
                // leaves the model unchanged.
                if (!String.IsNullOrEmpty(_newFilePath))
                {
                    inputData.filePath = _newFilePath;
                    inputData.filePathRoot = _newFilePath;
                    inputData.fileEditStatus = Models.FileEditAction.EDITED;
                }
                    
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            btnShoot.IsEnabled = true;
        }
        async void btnPickPhotoClicked(object sender, EventArgs e)
        {
            btnPickPhoto.IsEnabled = false;
            if (!Utility.getImageProcessStatus())
            {
                inputData.IsDownloading = true;
                string _newFilePath = "";

                if (inputData.fileType == CyvoBex.Models.FileAttachmentTypes.PHOTO)
                {
                    // Uses fileIndex with no "0" fallback, so a null index gives a name like
                    // "D1_".
                    _newFilePath = await CyvoBex.Commons.Utility.PickPhoto(inputData.documentNO + "_" + inputData.fileIndex);
                }else if (inputData.fileType == Models.FileAttachmentTypes.VIDEO){
                    _newFilePath = await CyvoBex.Commons.Utility.PickVideo($"{inputData.documentNO}_{inputData.fileIndex ?? "0"}.mp4");
                }

                if (!string.IsNullOrEmpty(_newFilePath))
                {
                    inputData.filePath = _newFilePath;
                    inputData.filePathRoot = _newFilePath;
                    inputData.fileEditStatus = Models.FileEditAction.EDITED;
                }
                // Unlike the capture handler, the flag is cleared only after the new path has been
                // stored.
                inputData.IsDownloading = false;
              
            }
            btnPickPhoto.IsEnabled = true;
            GC.Collect(2, GCCollectionMode.Forced);
        }

        void btnClearClicked(object sender, EventArgs e)
        {
            // Clearing sets the comment to null, not to an empty string.
            inputData.comment = null;
        }

        void btnRotate_Clicked(object sender, EventArgs e)
        {
            // Rotation runs only for an existing local PHOTO file.
            if (inputData == null || String.IsNullOrEmpty(inputData.filePath) || !File.Exists(inputData.filePath) ||inputData.fileType != Models.FileAttachmentTypes.PHOTO) return;
            btnRotate.IsEnabled = false;
            string _willUpdateFilePath = CyvoBex.Commons.MediaUtility.RotateRightImage(inputData.filePath);

            // Only filePath takes the rotated file; filePathRoot keeps the earlier path.
            inputData.filePath = _willUpdateFilePath;
           
            inputData.fileEditStatus = Models.FileEditAction.EDITED;
            Task.Delay(1000);
            btnRotate.IsEnabled = true;
           
           
        }
        void btnEditImage_Clicked(object sender, EventArgs e)
		{
            btnEditImage.IsEnabled = false;
            // The model is passed to ImageEditorPage, and the button is re-enabled as soon as Show
            // returns.
            MainPage.Shared.Show("ImageEditorPage", MainPage.AnimationType.FaceInFaceOut, false, inputData);
            btnEditImage.IsEnabled = true;
		}

    }
}
