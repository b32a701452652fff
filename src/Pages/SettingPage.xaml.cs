/*
 * Settings page that serves as its own binding source, shrinks a spacer on narrow iOS landscape
 * screens, resets the bottom bar whenever data loads, and opens the display or log page from
 * button taps, logging each tap first.
 */
using CyvoBex.Commons;
using Zenvilix.Libs.Controllers;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingPage : PageBase
    {
        private double _SpaceHeight = 60;

        public SettingPage()
        {
            // Binding to the page itself lets the XAML read SpaceHeight and showUnitSetting
            // directly from these properties.
            BindingContext = this;
            SupportDeviceOrientation = RContentPage.DeviceOrientation.All;
            InitializeComponent();
        }

        public override void OnOrientationChanged(RContentPage.DeviceOrientation orientation)
        {
            base.OnOrientationChanged(orientation);
            // Only iOS landscape with a main page width of 568 or less drops the height to 20.
            // Landscape on other platforms or wider screens keeps the current value, and any
            // non-landscape orientation restores 60.
            if (orientation == RContentPage.DeviceOrientation.Landscape)
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    if (Application.Current.MainPage.Width <= 568) //iPhone
                    {
                        SpaceHeight = 20;
                    }
                }
            }
            else
            {
                SpaceHeight = 60;
            }
        }

        public override void OnLoadData()
        {
            base.OnLoadData();
            // Runs after the base load so the bottom bar's buttons start reset on every load.
            bottomBar.ResetButtons();
        }

        public double SpaceHeight
        {
            get { return _SpaceHeight; }
            // Raising the change notification makes bound views pick up the new height.
            set { _SpaceHeight = value; OnPropertyChanged(nameof(SpaceHeight)); }
        }

        public bool showUnitSetting
        {
            get
            {
                // Controls whether the display settings button is visible; it shows only for the
                // CyvoBex system flag.
                return GlobalData.SystemFlg == GlobalData.SystemFlgs.CyvoBex;
            }
        }

        private void btnDisplayClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnDisplayClicked");
            MainPage.Shared.Show("DisplayPage", MainPage.AnimationType.FaceInFaceOut);
        }

        private void btnLogClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnLogClicked");
            MainPage.Shared.Show("LogPage", MainPage.AnimationType.FaceInFaceOut);
        }
    }
}
