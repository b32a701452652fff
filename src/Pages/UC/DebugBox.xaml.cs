/*
 * A modal debug panel that shows editable latitude, longitude and auto-navigation speed, writes
 * parseable edits back to DebugSettings, and can toggle a RouteDirector's auto-navigation. Show
 * creates a fresh instance, fills it on the main thread and pushes it through MainPage.Shared.
 * Each button handler ends by closing the modal.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Zenvilix.Libs.Controllers;
using CyvoBex.Commons;

namespace CyvoBex.Pages.UC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugBox : UCBase
    {
        /// <summary>
        /// Set by ShowModal. When null, the start button is hidden and Start_Clicked only saves and
        /// closes.
        /// </summary>
        RouteDirector routeDirector;

        public DebugBox()
        {
            InitializeComponent();
        }

        public void ShowModal(RouteDirector routeDirector, double lat, double lon)
        {
            this.routeDirector = routeDirector;

            // The fields and button state are filled before MainPage.Shared.ShowModal runs, so the
            // panel appears already populated.
            Device.BeginInvokeOnMainThread(() =>
            {
                this.txtLat.Text = lat.ToString();
                this.txtLon.Text = lon.ToString();
                this.txtSpeed.Text = DebugSettings.AutoNavigationSpeed.ToString();

                if (routeDirector != null)
                {
                    if (routeDirector.IsAutoNativationRunning)
                    {
                        this.btnStart.Text = "Stop";
                    }
                    else
                    {
                        this.btnStart.Text = "Start";
                    }

                    this.btnStart.IsVisible = true;
                }
                else
                {
                    this.btnStart.IsVisible = false;
                }

                MainPage.Shared.ShowModal(this);
            });
        }

        public static void Show(RouteDirector routeDirector, double lat, double lon)
        {
            var dlg = new DebugBox();
            dlg.ShowModal(routeDirector, lat, lon);
        }

        void Save()
        {
            double val;

            // Each field is parsed on its own, and text that fails to parse leaves that setting
            // unchanged. For example, "abc" in the speed field keeps the old speed while valid
            // coordinates are still saved.
            if (double.TryParse(this.txtLat.Text, out val))
            {
                DebugSettings.Latitude = val;
            }

            if (double.TryParse(this.txtLon.Text, out val))
            {
                DebugSettings.Longitude = val;
            }

            if (double.TryParse(this.txtSpeed.Text, out val))
            {
                DebugSettings.AutoNavigationSpeed = val;
            }
        }

        void Start_Clicked(object sender, EventArgs e)
        {
            Save();

            if (routeDirector != null)
            {
                if (routeDirector.IsAutoNativationRunning)
                {
                    routeDirector.StopAutoNavigation();
                }
                else
                {
                    routeDirector.StartAutoNavigation();
                }

                // The label is read back from the director after the toggle rather than assumed
                // from which call was made.
                if (routeDirector.IsAutoNativationRunning)
                {
                    this.btnStart.Text = "Stop";
                }
                else
                {
                    this.btnStart.Text = "Start";
                }

                this.btnStart.IsVisible = true;
            }

            MainPage.Shared.CloseModal();
        }

        void Save_Clicked(object sender, EventArgs e)
        {
            Save();
            MainPage.Shared.CloseModal();
        }

        void Close_Clicked(object sender, EventArgs e)
        {
            MainPage.Shared.CloseModal();
        }
    }
}
