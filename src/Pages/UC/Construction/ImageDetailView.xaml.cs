/*
 * Shows a report photo in a modal where it can be retaken with the camera, replaced from the
 * gallery or cleared. Edits go to a copy made in ShowModal, or to the instance passed to
 * setInitPhoto. The hasChanged field records whether the image was replaced or cleared. On close,
 * and in the callback handed to MainPage.Shared.ShowModal, that flag is written to the photo
 * before OnUpdateImage and Callback receive it.
 */
using System;
using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.Media.Abstractions;

using Zenvilix.Libs.Controllers;

using CyvoBex.Models;
using CyvoBex.Commons;

using Font = Xamarin.Forms.Font;

namespace CyvoBex.Pages.UC.Construction
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ImageDetailView : UCBase
	{
		public delegate void EditPhotoCallBack(ReportPhoto photo);

		ImageDetailView.EditPhotoCallBack _Callback;
		public ImageDetailView.EditPhotoCallBack Callback
		{
			get => _Callback; set => _Callback = value;
		}

		bool _EditableFlg = true;
		public bool EditableFlg
		{
			get => _EditableFlg;
			set
			{
				_EditableFlg = value;
				OnPropertyChanged();
			}
		}

		public event EditPhotoCallBack OnUpdateImage;

		private ReportPhoto _photo;
		public ReportPhoto photo
		{
			get => _photo;
			set
			{
				_photo = value;
				OnPropertyChanged();
			}
		}
		/// <summary>
		/// False by default on the ShowModal path, since the copy's HasChanged is never set from
		/// the source; setInitPhoto seeds it from the given photo instead.
		/// </summary>
		private bool hasChanged;

		public ImageDetailView()
		{
			BindingContext = this;

			InitializeComponent();

		}

		public void setInitPhoto(ReportPhoto _photo)
		{
			photo = _photo;
			// Closing without edits writes this same value back, so the photo's flag is kept.
			hasChanged = photo.HasChanged;
		}


		void closeButtonClicked(System.Object sender, System.EventArgs e)
		{
			MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, null);
			photo.HasChanged = hasChanged;
			OnUpdateImage?.Invoke(photo);
			Callback?.Invoke(photo);	
		}


		async void OnTakePhotoTapped(object sender, EventArgs e)
		{
			// The button stays disabled for the whole awaited capture, so repeated taps cannot
			// start a second one.
			btnTakePhoto.IsEnabled = false;

			if (!Utility.getImageProcessStatus())
			{
				byte[] imageBytes = await Utility.GetImageAsync(true, 2000);
				if (imageBytes != null)
				{
                    hasChanged = true;
                    // Compression quality is picked from the raw byte length before recompressing;
                    // a null result from GetImageAsync leaves the photo and flag untouched.
                    var per = Utility.GetCompresstionQuality(imageBytes.Length);
                    photo.ImageByte = MediaUtility.ImageReCompresstionQuality(imageBytes, per).imageBytes;
                    photo.PhotoDate = DateTime.Today;
				}
			}
			// Re-enabled even when getImageProcessStatus returned true and nothing was captured.
			btnTakePhoto.IsEnabled = true;
		}

		async void btnPickPhotoClicked(System.Object sender, System.EventArgs e)
		{
			btnPickPhoto.IsEnabled = false;

			if (!Utility.getImageProcessStatus())
			{
				byte[] imageBytes = await Utility.GetImageAsync(false, 2000);
				if (imageBytes != null)
				{
					hasChanged = true;
					var per = Utility.GetCompresstionQuality(imageBytes.Length);
					photo.ImageByte = MediaUtility.ImageReCompresstionQuality(imageBytes, per).imageBytes;
					// A gallery pick stamps today's date, as a camera shot does.
					photo.PhotoDate = DateTime.Today;
				}
			}

			btnPickPhoto.IsEnabled = true;

		}

		void btnDeleteClicked(System.Object sender, System.EventArgs e)
		{
			// Clearing a photo that already has no image does not mark it changed, unless a change
			// was already recorded.
			if (!hasChanged && photo.ImageByte != null) hasChanged = true;

			photo.ImageByte = null;
			photo.PhotoDate = null;
        }


		public static void Show(ReportPhoto _photo, ImageDetailView.EditPhotoCallBack callBack, bool bEditable = true)
        {
			 new ImageDetailView(){EditableFlg = bEditable}.ShowModal(_photo, callBack);
        }


        public void ShowModal(ReportPhoto _photo, ImageDetailView.EditPhotoCallBack callBack)
        {
            // Only the image, date and title are copied, so edits never reach the caller's object.
            photo = new ReportPhoto();
            photo.ImageByte = _photo.ImageByte;
            photo.PhotoDate = _photo.PhotoDate;
            photo.Title = _photo.Title;

            Callback = callBack;

            // The modal is opened on the UI thread, so ShowModal can be called from any thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                MainPage.Shared.ShowModal(this, Rectangle.Zero, MainPage.AnimationType.FaceInFaceOut, false, callback:
                () =>
                {
                    photo.HasChanged = hasChanged;
                    OnUpdateImage?.Invoke(photo);
                    Callback?.Invoke(photo);
                }, finished : null);
            });
        }

		void Handle_Tapped(object sender, System.EventArgs e)
        {
        }
    }
}
