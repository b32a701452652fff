// Stands in for Xamarin.Forms.GoogleMaps.UiSettings: which of the map's own controls the renderer would show.
namespace Xamarin.Forms.GoogleMaps
{
    public sealed class UiSettings : BindableObject
    {
        public static readonly BindableProperty CompassEnabledProperty = BindableProperty.Create(nameof(CompassEnabled), typeof(bool), typeof(UiSettings), true);

        public static readonly BindableProperty MyLocationButtonEnabledProperty = BindableProperty.Create(nameof(MyLocationButtonEnabled), typeof(bool), typeof(UiSettings), false);

        public bool CompassEnabled
        {
            get { return (bool)GetValue(CompassEnabledProperty); }
            set { SetValue(CompassEnabledProperty, value); }
        }

        public bool MyLocationButtonEnabled
        {
            get { return (bool)GetValue(MyLocationButtonEnabledProperty); }
            set { SetValue(MyLocationButtonEnabledProperty, value); }
        }
    }
}
