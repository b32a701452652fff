/*
 * Lets the user answer a survey question with a photo, taken by camera or picked from the gallery,
 * and shows a small preview of it. If the question already has an answer image URL, the
 * constructor downloads that image into the preview. A capture goes through CapturePicAsync, which
 * calls CreateImageAsync to fill chooseImageBytes and LogoImage, then saves a resized copy and
 * stores its path in the question's AnswerFreeInput. Deleting clears the answer and hides the
 * preview, using HasLogo to decide whether that counts as a change.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zenvilix.Libs.Controllers;
using CyvoBex.Pages.UC;
using System.Threading.Tasks;

namespace CyvoBex.Pages.UC.Anketo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PatternCamera : UCBase
	{
		QuestionModel _Question;
		public QuestionModel Question
		{
			get
			{
				return _Question;
			}
			set
			{
				_Question = value;
				OnPropertyChanged();
			}
		}
		ImageSource _LogoImage;
		public ImageSource LogoImage
		{
			get
			{
				return _LogoImage;
			}
			set
			{
				_LogoImage = value;
				OnPropertyChanged();
			}
		}
        /// <summary>
        /// Raw bytes of the last captured or picked image. Only CreateImageAsync sets it, and
        /// CapturePicAsync reads it afterwards to build the saved file.
        /// </summary>
        byte[] chooseImageBytes;
        /// <summary>
        /// True only when the constructor loaded an existing answer image, so deleting that image
        /// marks the answer as changed.
        /// </summary>
        bool HasLogo = false;

        ScreenMode _ScreenMode;
		public ScreenMode ScreenMode
		{
			get
			{
				return _ScreenMode;
			}
			set
			{
				_ScreenMode = value;
				OnPropertyChanged();
			}
		}
		public PatternCamera(QuestionModel question, ScreenMode enableEdit)
		{
            ScreenMode = enableEdit;
			InitializeComponent();
			Question = question;
            //if has image answer init
            if (!string.IsNullOrEmpty(Question.AnswerImageUrl))
            {
                // The download runs in a queued main-thread callback, so the constructor returns
                // at once and the view updates happen on the UI thread. A null download leaves the
                // preview and delete button hidden.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    byte[] image = await Utility.DownloadFromUrl(Question.AnswerImageUrl);
                    if (image != null)
                    {
                        CameraPatternPhoto.IsVisible = true;
                        var resultimg = MediaUtility.ResizeImage(image, 300, 100, true, true);
                        var img = resultimg.imageBytes;
                        // The bytes are captured in the lambda, so each load of the image source
                        // opens a fresh stream over them.
                        LogoImage = ImageSource.FromStream(() => new MemoryStream(img));
                        HasLogo = true;
                        btnDelete.IsVisible = true;
                    }
                });
            }
        }
		
		private async void CapturePicAsync(object sender, EventArgs e)
		{
            RButton button = sender as RButton;
            if (button != null)
            {
                string tagName = button.Tag.ToString();
                // A tag of "camera" uses the camera, and any other tag picks from the gallery. The
                // answer is touched only when an image was actually obtained.
                if (await CreateImageAsync(tagName.Equals("camera")))
                {
                    if (!Question.ImageAnswerChanged)
                    {
                        Question.ImageAnswerChanged = true;
                    }
                    if (chooseImageBytes != null)
                    {
                        // The name depends only on the question ID, so ID 12 always gives
                        // "survey12.jpg" and a second capture for the same question reuses that
                        // name.
                        string imagename = "survey" + Question.ID.ToString() + ".jpg";
                        // The stored copy is re-encoded as JPEG, bounded by 2000 by 2000,
                        // separately from the 300 by 100 preview.
                        var resultimg = MediaUtility.ResizeImage(chooseImageBytes, 2000, 2000, false, true, 1, ImageTypes.Jpeg);
                        string fileurl = MediaUtility.SaveFile(resultimg.imageBytes, imagename);
                        Question.AnswerFreeInput = fileurl;
                    }
                    else
                    {
                        Question.AnswerFreeInput = null;
                    }
                    CameraPatternPhoto.IsVisible = true;
                    btnDelete.IsVisible = true;
                }
            }
        }
        /// <summary>
        /// Returns false when a permission is refused, the device does not support the action, or
        /// the user cancels. It returns true only after chooseImageBytes and LogoImage are set. The
        /// gallery branch checks CrossMedia support but picks through MediaPicker.
        /// </summary>
        private async Task<bool> CreateImageAsync(bool isUsingCamera = false)
        {
            if (isUsingCamera)
            {
                if (!await Utility.RequestPermissionCameraAsync())
                {
                    return false;
                }
                if (!CrossMedia.Current.IsTakePhotoSupported)
                {
                    return false;
                }
                var mf = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()
                {
                    PhotoSize = PhotoSize.Full
                });
                if (mf == null)
                {
                    return false;
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    var stream = mf.GetStream();
                    mf.Dispose();
                    stream.CopyTo(ms);
                    var imgsize = ms.Length;
                    chooseImageBytes = ms.ToArray();
                    var resultimg = MediaUtility.ResizeImage(chooseImageBytes, 300, 100, true, true);
                    var img = resultimg.imageBytes;
                    LogoImage = ImageSource.FromStream(() => new MemoryStream(img));
                    return true;
                }
            }
            else
            {
                // Picking needs both the photo and storage permissions, requested in that order,
                // and stops at the first refusal.
                if (!await Utility.RequestPermissionPhotoAsync())
                {
                    return false;
                }
                if (!await Utility.RequestPermissionStorageAsync())
                {
                    return false;
                }
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    return false;
                }

                var mf = await MediaPicker.PickPhotoAsync();
                if (mf == null)
                {
                    return false;
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    using (Stream stream = await mf.OpenReadAsync())
                    {
                        stream.CopyTo(ms);
                    }
                    var imgsize = ms.Length;
                    chooseImageBytes = ms.ToArray();
                    var resultimg = MediaUtility.ResizeImage(chooseImageBytes, 300, 100, true, true);
                    var img = resultimg.imageBytes;
                    LogoImage = ImageSource.FromStream(() => new MemoryStream(img));
                    return true;
                }
            }
        }
        private void btnDeleteimageClicked(object sender, EventArgs e)
        {
            Question.AnswerFreeInput = string.Empty;
            // Sets the flag from HasLogo, so removing a newly captured image over no earlier
            // answer leaves the answer unchanged from its original empty state.
            Question.ImageAnswerChanged = HasLogo;
            LogoImage = null;
            btnDelete.IsVisible = false;
            CameraPatternPhoto.IsVisible = false;
        }
    }
}
