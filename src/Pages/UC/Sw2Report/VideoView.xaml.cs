/*
 * A XAML user control that exposes a bindable VideoSource property and hands out its videoPlayer
 * element so outside code can drive playback.
 */
using CyvoBex.Pages.UC;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoView : UCBase
    {
        #region members
        /// <summary>
        /// Defaults to null and binds one way, so values flow from the binding source into this
        /// control only.
        /// </summary>
        public static readonly BindableProperty VideoSourceProperty =
        BindableProperty.Create("VideoSource", typeof(VideoSource), typeof(VideoView), null, BindingMode.OneWay);

        /// <summary>
        /// The wrapper stores through GetValue and SetValue, so bindings and direct assignments
        /// share one value.
        /// </summary>
        public VideoSource VideoSource { get { return (VideoSource)GetValue(VideoSourceProperty); } set { SetValue(VideoSourceProperty, value); } }
        #endregion members

        #region get / set
        public VideoPlayer GetVideoPlayer() { return videoPlayer; }
        #endregion

        #region ctor
        public VideoView()
        {
            // Loads the XAML markup, which assigns its named elements.
            InitializeComponent();
        }
        #endregion ctor
    }
}
