global using static Zenvilix.Libs.Controllers.RContentPage;
using Xamarin.Forms;

namespace Zenvilix.Libs.Controllers
{
    /// <summary>
    /// The app's single Forms page. It holds the interaction flag that its content binds to and
    /// asks the platform for the orientations the page on top supports.
    /// </summary>
    public class RContentPage : ContentPage
    {
        public enum DeviceOrientation
        {
            Portrait,
            Landscape,
            All
        }

        private bool _EnableInteraction = true;
        public bool EnableInteraction
        {
            get { return _EnableInteraction; }
            set { _EnableInteraction = value; OnPropertyChanged(nameof(EnableInteraction)); }
        }

        public void SetEnableInteraction(bool enable)
        {
            EnableInteraction = enable;
        }

        private DeviceOrientation _SupportDeviceOrientation = DeviceOrientation.Portrait;
        public virtual DeviceOrientation SupportDeviceOrientation
        {
            get { return _SupportDeviceOrientation; }
            set { _SupportDeviceOrientation = value; }
        }

        /// <summary>Applies the supported orientation of the page on top to the screen.</summary>
        public void OnValidatingOrientation()
        {
            CyvoBex.Commons.UIUtils.SetScreenOrientation(SupportDeviceOrientation);
        }
    }
}
