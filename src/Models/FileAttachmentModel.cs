/*
 * Keeps one attachment's file, text and edit state for binding, and recomputes the page's view of
 * the file from three inputs: filePath, IsDownloading and isEnableEditFile. Setting any of them
 * calls RaiseFileChanged, which notifies every derived property and raises FileChangedEvent; a
 * video's path change also raises VideoSourceChangedEvent. Setting filePathServer starts a
 * download on the main thread that saves the bytes to a device file and sets filePath and
 * filePathRoot, unless a newer address or a file already in filePath supersedes it.
 */
using System;
using System.IO;
using CyvoBex.Commons;
using Xamarin.Forms;
using Zenvilix.Libs.Controllers;

namespace CyvoBex.Models
{
    /// <summary>
    /// One file of a Sw2 report (photo, video, other file or signature) as the input page shows it.
    /// filePath is the file on the device; a file stored on the server (filePathServer) is downloaded
    /// into filePath, IsDownloading while it comes.
    /// </summary>
    public class FileAttachmentModel : ModelBase
    {
        /// <summary>The file or its download state changed.</summary>
        public event EventHandler FileChangedEvent;

        /// <summary>A video's file changed.</summary>
        public event EventHandler VideoSourceChangedEvent;

        public string documentNO { get; set; }
        public string fileIndex { get; set; }
        public FileAttachmentTypes fileType { get; set; }
        public int attachnetId { get; set; }
        public string uuid { get; set; }
        public string fileName { get; set; }
        public bool isSw2AttachmentFile { get; set; }
        /// <summary>
        /// int.MaxValue means no limit until the caller sets a length.
        /// </summary>
        public int maxlenghtTitle { get; set; } = int.MaxValue;
        public int maxLenghtComment { get; set; } = int.MaxValue;
        public FileEditAction fileEditStatus { get; set; }

        private string _title;
        public string title { get { return _title; } set { _title = value; RaisePropertyChanged("title"); } }

        private string _comment;
        public string comment { get { return _comment; } set { _comment = value; RaisePropertyChanged("comment"); } }

        private bool _isRequired;
        public bool isRequired
        {
            get { return _isRequired; }
            // requiredCharacter is derived from this flag, so it is notified too.
            set { _isRequired = value; RaisePropertyChanged("isRequired"); RaisePropertyChanged("requiredCharacter"); }
        }

        public string requiredCharacter { get { return isRequired ? "*" : ""; } }

        private bool _isEnableEditTitle;
        public bool isEnableEditTitle { get { return _isEnableEditTitle; } set { _isEnableEditTitle = value; RaisePropertyChanged("isEnableEditTitle"); } }

        private bool _isEnableEditComment;
        public bool isEnableEditComment { get { return _isEnableEditComment; } set { _isEnableEditComment = value; RaisePropertyChanged("isEnableEditComment"); } }

        private bool _isEnableEditFile;
        public bool isEnableEditFile
        {
            get { return _isEnableEditFile; }
            // Both main buttons depend on this flag, hence the file-changed notifications.
            set { _isEnableEditFile = value; RaisePropertyChanged("isEnableEditFile"); RaiseFileChanged(); }
        }

        /// <summary>The file as taken, picked or downloaded, before any edit.</summary>
        public string filePathRoot { get; set; }

        private string _filePath;
        public string filePath
        {
            get { return _filePath; }
            set
            {
                // The field is set before the events so that handlers read the new path.
                _filePath = value;
                RaisePropertyChanged("filePath");
                RaiseFileChanged();
                if (fileType == FileAttachmentTypes.VIDEO)
                    VideoSourceChangedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        private bool _IsDownloading;
        public bool IsDownloading
        {
            get { return _IsDownloading; }
            set { _IsDownloading = value; RaisePropertyChanged("IsDownloading"); RaiseFileChanged(); }
        }

        private string _filePathServer;
        /// <summary>The stored file's address; setting it downloads the file into filePath.</summary>
        public string filePathServer
        {
            get { return _filePathServer; }
            set
            {
                _filePathServer = value;
                // The field is stored before the download starts, so the check inside the download
                // compares against the latest address; a null or empty address is stored without
                // downloading.
                if (!string.IsNullOrEmpty(value))
                    Download(value);
            }
        }

        public bool isTakenPhoto { get { return fileType == FileAttachmentTypes.PHOTO && !string.IsNullOrEmpty(filePath); } }
        public bool isTakenVideo { get { return fileType == FileAttachmentTypes.VIDEO && !string.IsNullOrEmpty(filePath); } }
        public bool isTakenOtherFile { get { return fileType == FileAttachmentTypes.OTHER_FILE && !string.IsNullOrEmpty(filePath); } }

        public string thumpFile { get { return isTakenPhoto ? filePath : null; } }

        /// <summary>
        /// Each read builds a new VideoSource from the current path.
        /// </summary>
        public VideoSource videoSource { get { return isTakenVideo ? VideoSource.FromFile(filePath) : null; } }

        /// <summary>The camera button stands in the file's place while there is none.</summary>
        public bool showMainShootButton
        {
            // Example: an editable photo with no path that is not downloading shows the button;
            // once a download starts or a path is set, it hides.
            get { return isEnableEditFile && fileType != FileAttachmentTypes.OTHER_FILE && string.IsNullOrEmpty(filePath) && !IsDownloading; }
        }

        public bool showMainGalleryButton { get { return isEnableEditFile && fileType != FileAttachmentTypes.OTHER_FILE; } }

        public string takeButtonIcon
        {
            get { return fileType == FileAttachmentTypes.VIDEO ? CyvoBex.Resources.AppResources.take_video : CyvoBex.Resources.AppResources.take_photo; }
        }

        /// <summary>
        /// A new property computed from filePath, IsDownloading or isEnableEditFile must be added
        /// here, or its binding won't refresh.
        /// </summary>
        private void RaiseFileChanged()
        {
            RaisePropertyChanged("isTakenPhoto");
            RaisePropertyChanged("isTakenVideo");
            RaisePropertyChanged("isTakenOtherFile");
            RaisePropertyChanged("thumpFile");
            RaisePropertyChanged("videoSource");
            RaisePropertyChanged("showMainShootButton");
            RaisePropertyChanged("showMainGalleryButton");
            FileChangedEvent?.Invoke(this, EventArgs.Empty);
        }

        private void Download(string url)
        {
            // Set before the work is queued, so the camera button hides at once.
            IsDownloading = true;
            Device.BeginInvokeOnMainThread(async () =>
            {
                // A null result saves nothing; the flag is still cleared below if this address is
                // current.
                byte[] data = await Utility.DownloadFromUrl(url);
                // A later address or a file taken meanwhile wins over this download.
                if (data != null && url == _filePathServer && string.IsNullOrEmpty(filePath))
                {
                    // Path.GetFileName drops any folders, so "a/b/c.jpg" becomes "c.jpg"; with no
                    // usable name, documentNO "D1" and fileIndex "3" give "D1_3".
                    string name = Path.GetFileName(fileName ?? "");
                    if (string.IsNullOrEmpty(name))
                        name = $"{documentNO}_{fileIndex}";
                    filePath = MediaUtility.SaveFile(data, name);
                    // Setting filePath above raises the file events; the root is then set to the
                    // same path, so it holds the file before any edit.
                    filePathRoot = filePath;
                }
                // Only the download of the current address clears the flag, so an older download
                // finishing does not end a newer one's busy state.
                if (url == _filePathServer)
                    IsDownloading = false;
            });
        }
    }
}
