/*
 * A popup control that shows car and walking durations and distances as four strings and is
 * displayed modally through the shared main page. Static Show creates an instance and calls
 * ShowModal, which fills the four bindable properties and then hands the control and the caller's
 * callback to MainPage.Shared.ShowModal.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoBex.Commons;
using CyvoBex.Pages;

namespace CyvoBex.Pages.UC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectionMessageBox : UCBase
    {

        /// <summary>
        /// Each setter raises OnPropertyChanged with a literal name, which must match the property
        /// name exactly or bound XAML elements will not refresh.
        /// </summary>
        private string _car_duration;
        public string car_duration
        {
            get { return _car_duration; }
            set
            {
                _car_duration = value;
                OnPropertyChanged("car_duration");
            }
        }
        private string _car_distance;
        public string car_distance
        {
            get { return _car_distance; }
            set
            {
                _car_distance = value;
                OnPropertyChanged("car_distance");
            }
        }
        private string _walk_duration;
        public string walk_duration
        {
            get { return _walk_duration; }
            set
            {
                _walk_duration = value;
                OnPropertyChanged("walk_duration");
            }
        }
        private string _walk_distance;
        public string walk_distance
        {
            get { return _walk_distance; }
            set
            {
                _walk_distance = value;
                OnPropertyChanged("walk_distance");
            }
        }

        public DirectionMessageBox()
        {
            InitializeComponent();
            // The control is its own binding context, so its XAML bindings read these four
            // properties directly.
            this.BindingContext = this;
        }

        public void ShowModal(string CarDuration, string CarDistance, string WalkDuration, string WalkDistance, System.Action callback)
        {
            // Values are assigned before the modal is shown, so the popup already holds them when
            // it appears.
            car_distance = CarDistance;
            car_duration = CarDuration;
            walk_distance = WalkDistance;
            walk_duration = WalkDuration;
            MainPage.Shared.ShowModal(this,Rectangle.Zero, CyvoBex.MainPage.AnimationType.None, true, callback, null);
        }
        public static void Show(string car_duration, string car_distance, string walk_duration,string walk_distance, System.Action callback)
        {
            // Each call builds a fresh instance, so values from an earlier popup are never reused.
            var messageBox = new DirectionMessageBox();
            messageBox.ShowModal(car_duration, car_distance, walk_duration, walk_distance, callback);
        }
    }
}
