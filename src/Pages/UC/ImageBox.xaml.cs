/*
 * A modal popup whose properties supply its size and OK button text: a platform-dependent width
 * and height and a label that defaults to the shared OK string. Show queues the modal onto the
 * shared main page on the UI thread, and the button handler closes it with the FaceInFaceOut
 * animation.
 */
using System;
using CyvoBex.Resources;
using Zenvilix.Libs.Controllers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageBox : UCBase
    {
        public int ImageWidth
        {
            get
            {
                // iOS gives 300 and Android 270; any other platform falls through to 400.
                if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
                {
                    if (Device.RuntimePlatform == Device.iOS) return 300;
                    return 270;
                }
                return 400;
            }
        }

        public int ImageHeight
        {
            get
            {
                // iOS gives 400 and Android 250; other platforms also get 400.
                if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
                {
                    if (Device.RuntimePlatform == Device.iOS) return 400;
                    return 250;
                }
                return 400;
            }
        }

        private string _OKButtonText = AppResources.Common_Ok;
        public string OKButtonText { get { return _OKButtonText; } set { _OKButtonText = value; } }

        public ImageBox()
        {
            InitializeComponent();

            // The control is its own binding context, so bindings resolve against these
            // properties.
            BindingContext = this;            
        }

        void ProcessButton1(object sender, EventArgs e)
        {
            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
        }

        public void Show()
        {
            // Marshalled to the main thread so Show can be called from background work.
            Device.BeginInvokeOnMainThread(() =>
            {
                MainPage.Shared.ShowModal(this);
            });
        }
    }
}
