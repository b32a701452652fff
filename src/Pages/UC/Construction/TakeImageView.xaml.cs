/*
 * Lets the user take or pick one report photo, recompress it and open it in a detail view for
 * editing. The view is its own binding context and exposes the photo, an edit flag and fixed size
 * strings. The button handler disables both source frames while an image is fetched, then stores
 * the recompressed bytes with today's date and marks the photo changed. The tap handler opens the
 * detail view and, when it closes, copies back an image only if it was changed there.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoBex.Models;
using CyvoBex.Commons;
using Zenvilix.Libs.Controllers;
using System.Net.Http;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;

namespace CyvoBex.Pages.UC.Construction
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TakeImageView : UCBase
    {
        #region 変数
        ReportPhoto _Photo;
        #endregion

        #region プロパティ
        public string ScreenWidth
        {
            get
            {
                return "200";
            }
        }
        string _ScreenHeight = "200";
        public string ScreenHeight
        {
            get
            {
                return _ScreenHeight;
            }
            set
            {
                _ScreenHeight = value;
            }
        }
        public ReportPhoto Photo
        {
            get 
            {
                // The first read creates an empty photo, so the handlers can assign to Photo
                // without a null check.
                if (_Photo == null)
                {
                    _Photo = new ReportPhoto();
                }
                return _Photo;
            }
            set 
            {
                _Photo = value;
                OnPropertyChanged("Photo");
            }
        }
        bool _EditableFlg = true;
        public bool EditableFlg
        {
            get
            {
                return _EditableFlg;
            }
            set
            {
                _EditableFlg = value;
                OnPropertyChanged("EditableFlg");
            }
        }
        #endregion

        #region コンストラクタ
        public TakeImageView()
        {
            // XAML bindings resolve against this view's own properties.
            BindingContext = this;
            InitializeComponent();
        }
        #endregion

        #region メッソド
        private async void getImageButtonClicked(object sender, EventArgs e)
        {
            // 画像を選択できないように
            pickImageFrame.IsEnabled = false;
            takeImageFrame.IsEnabled = false;
            RButton btn = sender as RButton;
            if (btn != null)
            {
                object tag = btn.Tag;
                // Nothing is fetched while another image process is reported running; a "camera"
                // tag selects the camera, and any other tag selects the library.
                if (!Utility.getImageProcessStatus()) 
                { 
                    var imageByte = await Utility.GetImageAsync(tag.Equals("camera"), 2000);
                    if (imageByte != null)
                    {
                        // Quality is chosen from the original byte length before the image is
                        // recompressed.
                        float quality = Utility.GetCompresstionQuality(imageByte.Length);
                        Photo.ImageByte = MediaUtility.ImageReCompresstionQuality(imageByte, quality).imageBytes;
                        Photo.PhotoDate = DateTime.Today;
                        Photo.HasChanged = true;
                    }
                }
            }
            // 画像を撮る、写真を選択
            pickImageFrame.IsEnabled = true;
            takeImageFrame.IsEnabled = true;
        }
        void OnDetailTapped(object sender, EventArgs e)
        {
            // The image stays disabled until the detail callback runs, which stops repeated opens;
            // EditableFlg is passed on to the detail view.
            img.IsEnabled = false;
            ImageDetailView.Show(Photo, (photo) => 
            {
                if (photo.HasChanged)
                {
                    Photo.ImageByte = photo.ImageByte;
                    Photo.HasChanged = true;
                    Photo.PhotoDate = DateTime.Today;
                }
                img.IsEnabled = true;
            }, EditableFlg);
        }
        #endregion
    }
}
