/*
 * Setting SekoPhotoPath starts a background download on the main thread, and IsDownloading stays
 * true until it ends, which hides the camera and gallery buttons through ShowButton. The
 * downloaded bytes go into ImageByte only if it is still empty, so a photo taken or picked during
 * the download is kept. The ImageByte setter re-raises every value derived from the bytes, so
 * bindings to HasImage, ShowButton and both image sources refresh together.
 */
using System;
using System.IO;
using CyvoBex.Commons;
using CyvoBex.Resources;
using Xamarin.Forms;

namespace CyvoBex.Models
{
    /// <summary>
    /// One photo of a construction report: PhotoNo 0 is the sketch, 1-12 the photos. A stored photo
    /// (SekoPhotoPath, the address constructionDetail gives) is downloaded into ImageByte; a photo taken,
    /// picked or drawn here sets ImageByte and HasChanged, and is then uploaded.
    /// </summary>
    public class ReportPhoto : ModelBase
    {
        public int PhotoNo { get; set; }

        public bool IsRequired { get; set; }

        public string Title { get; set; }

        public string RequiredIcon
        {
            get { return IsRequired ? "*" : ""; }
        }

        public bool HasChanged { get; set; }

        private string _SekoPhotoPath;
        public string SekoPhotoPath
        {
            get { return _SekoPhotoPath; }
            // A null or empty path only clears the stored path; it leaves ImageByte and
            // IsDownloading as they are.
            set
            {
                _SekoPhotoPath = value;
                if (!string.IsNullOrEmpty(value))
                {
                    IsDownloading = true;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        var bytes = await Utility.DownloadFromUrl(value);
                        // If the download yields null, or the frame already holds bytes from the
                        // camera, gallery or an earlier download, the current image stays. Either
                        // way the flag below is cleared, so ShowButton is computed again.
                        if (bytes != null && ImageByte == null)
                        {
                            ImageByte = bytes;
                        }
                        IsDownloading = false;
                    });
                }
            }
        }

        private bool _IsDownloading;
        public bool IsDownloading
        {
            get { return _IsDownloading; }
            set
            {
                _IsDownloading = value;
                RaisePropertyChanged("IsDownloading");
                RaisePropertyChanged("ShowButton");
            }
        }

        private DateTime? _PhotoDate;
        public DateTime? PhotoDate
        {
            get { return _PhotoDate; }
            set
            {
                _PhotoDate = value;
                RaisePropertyChanged("PhotoDate");
                RaisePropertyChanged("PhotoDateDisplay");
            }
        }

        public string PhotoDateDisplay
        {
            get { return Utility.FormatDateTime(PhotoDate, AppResources.DTC_Date_format); }
        }

        private byte[] _ImageByte;
        public byte[] ImageByte
        {
            get { return _ImageByte; }
            // ImageBase64 is not raised here because it is computed from ImageByte each time it is
            // read.
            set
            {
                _ImageByte = value;
                RaisePropertyChanged("ImageByte");
                RaisePropertyChanged("HasImage");
                RaisePropertyChanged("ShowButton");
                RaisePropertyChanged("ImageSourceItem");
                RaisePropertyChanged("ImageSourceDetail");
            }
        }

        public string ImageBase64
        {
            get { return ImageByte == null ? null : Convert.ToBase64String(ImageByte); }
        }

        public bool HasImage
        {
            get { return ImageByte != null; }
        }

        /// <summary>The camera and gallery buttons show on an empty frame.</summary>
        public bool ShowButton
        {
            get { return !HasImage && !IsDownloading; }
        }

        /// <summary>The thumbnail of the photo tab.</summary>
        public ImageSource ImageSourceItem
        {
            // The thumbnail and the detail view build their sources the same way from the same
            // bytes.
            get { return ImageSourceDetail; }
        }

        /// <summary>The photo in the detail view.</summary>
        public ImageSource ImageSourceDetail
        {
            get
            {
                // The local copy lets the stream factory keep the array that was current when the
                // source was made. Each stream request opens a new MemoryStream over it, so the
                // image can be loaded more than once.
                var bytes = ImageByte;
                return bytes == null ? null : ImageSource.FromStream(() => new MemoryStream(bytes));
            }
        }
    }
}
