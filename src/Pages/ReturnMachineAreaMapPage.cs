/*
 * Lets the user pick a search centre on a map and a radius given as a metre string, then writes
 * both into CommonArea.CustomerArea. On appearing, the map is centred from the stored coordinates
 * if both exist, otherwise from the customer area name via CustomerAddressService and Geocoder,
 * otherwise from the device location, and each path ends by fading AreaMap in. Tapping the map
 * sets Latitude and Longitude and redraws the marker and circle. The determine handler stores
 * Radius, Latitude and Longitude and closes the page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zenvilix.Libs.Controllers;
using CyvoBex.Models;
using Plugin.Geolocator.Abstractions;
using Plugin.Geolocator;
using Xamarin.Forms.GoogleMaps;
using System.Linq;
using CyvoBex.Services;
using CyvoBex.Commons;

namespace CyvoBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnMachineAreaMapPage : PageBase
    {
        /// <summary>
        /// 検索範囲　（ｍ）
        /// </summary>
        private string _Radius;

        /// <summary>
        /// Each set recomputes RadiusByKm and redraws the marker and circle at the current
        /// coordinates, so RadiusByKm follows Radius.
        /// </summary>
        public string Radius
        {
            get { return _Radius; }
            set {
                _Radius = value;
                OnPropertyChanged("Radius");
                int radius;
                // "1500" parses to 1500 and gives 1.5 km; null, empty or non-integer text such as
                // "1.5" gives 0.
                if (int.TryParse(Radius, out radius)) {
                    RadiusByKm = radius / 1000.0;
                }
                else {
                    RadiusByKm = 0;
                }
                AreaMap.DrawMarkerAndRadius(Longitude, Latitude, RadiusByKm);
            }
        }

        /// <summary>
        /// 検索範囲　（ｋｍ）
        /// </summary>
        private double RadiusByKm;

        private double? _Latitude;
        public double? Latitude
        {
            get { return _Latitude; }
            set {
                _Latitude = value;
                OnPropertyChanged("Latitude");
            }
        }

        private double? _Longitude;
        public double? Longitude
        {
            get { return _Longitude; }
            set
            {
                _Longitude = value;
                OnPropertyChanged("Longitude");
            }
        }

        /// <summary>
        /// Computed only; the Latitude and Longitude setters do not raise a change for it, so
        /// OnAppeared and Handle_PositionSelectedEvent raise "ShowDetermineButton" themselves after
        /// changing coordinates.
        /// </summary>
        public bool ShowDetermineButton
        {
            get { return Latitude.HasValue && Longitude.HasValue; }
        }

        private CustomerAddressService addressService;

        /// <summary>
        /// Fade-in duration in milliseconds, used once the map position is settled.
        /// </summary>
        uint fadeTime = 800;
        public ReturnMachineAreaMapPage()
        {
            InitializeComponent();
            // Binds the page to itself so its markup can reach Radius, Latitude, Longitude and
            // ShowDetermineButton.
            this.BindingContext = this;
        }

        public override void OnAppeared()
        {
            base.OnAppeared();
            var customerArea = CommonArea.CustomerArea;
            // With no stored area the map is only shown, not centred, and ShowDetermineButton is
            // not re-raised.
            if (customerArea == null) {
                AreaMap.FadeTo(1, 250);
                return;
            }
            // Radius is assigned before the coordinates so RadiusByKm is ready for the drawing
            // queued below.
            Radius = customerArea.SearchRangeDistance;
            if (customerArea.SearchRangeFromIdo.HasValue && customerArea.SearchRangeFromKeido.HasValue)
            {
                Latitude = customerArea.SearchRangeFromIdo;
                Longitude = customerArea.SearchRangeFromKeido;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    AreaMap.DrawMarkerAndRadius(Longitude, Latitude, RadiusByKm);
                    AreaMap.MoveToPos(Latitude, Longitude, RadiusByKm);
                    await AreaMap.FadeTo(1, fadeTime, Easing.SinIn);
                });
            }
            else if (!string.IsNullOrEmpty(CommonArea.CustomerArea.CustomerAreaName)) {
                // A lookup left from an earlier appearance is cancelled and dropped, so only the
                // newest request moves the map.
                if (addressService != null) {
                    addressService.Cancel();
                    addressService = null;
                }
                addressService = new CustomerAddressService();
                // When errorCode is not OK the map falls back to the device location.
                addressService.GetCustomerAddress(new ServiceCallback((sender, errorCode, returnObject) => {
                if (errorCode == ErrorCode.OK) {
                        string addr = returnObject.ToString();
                        if (!string.IsNullOrEmpty(addr))
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                try
                                {
                                    var values = await Geocoder.GetPositionsForAddressAsyncFunc(addr);
                                    // Only the first geocoded position is used; an empty result,
                                    // or an exception caught below, falls back to the device
                                    // location.
                                    if (values != null && values.Count() > 0)
                                    {
                                        var pos = values.FirstOrDefault();
                                        // Only the camera moves here; Latitude and Longitude are
                                        // not set, so no marker is drawn until the user taps.
                                        AreaMap.MoveToPos(pos.Latitude, pos.Longitude);
                                        await AreaMap.FadeTo(1, fadeTime, Easing.SinIn);
                                    }
                                    else
                                    {
                                        MoveToMyLocation();
                                    }
                                }
                                catch {
                                    MoveToMyLocation();
                                }
                            }); 
                        }
                        else {
                            MoveToMyLocation();
                        }
                    }
                    else {
                        MoveToMyLocation();
                    }
                }), addressService.BuildParameter(GlobalData.UserID, CommonArea.CustomerArea.CustomerAreaName));
            }
            else
            {
                MoveToMyLocation();
            }
            // Raised immediately, so on the address and device-location paths the button reflects
            // coordinates as they already were, since those paths never change them.
            OnPropertyChanged("ShowDetermineButton");
        }

        void MoveToMyLocation() {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var locator = Plugin.Geolocator.CrossGeolocator.Current;
                    // Asks for 100 m accuracy and waits at most two seconds; a null position
                    // leaves the camera where it is.
                    locator.DesiredAccuracy = 100;
                    Plugin.Geolocator.Abstractions.Position position = await locator.GetPositionAsync(TimeSpan.FromSeconds(2), null, false);
                    if (position != null)
                    {
                        AreaMap.MoveToPos(position.Latitude, position.Longitude);
                    }
                    await AreaMap.FadeTo(1, fadeTime, Easing.SinIn);
                }
                catch
                {
                    // A failed lookup still fades the map in, so the page is not left invisible.
                    await AreaMap.FadeTo(1, fadeTime, Easing.SinIn);
                }
            });
        }

        void btnDetermineClicked(object sender, EventArgs args)
        {
            // Creates the area model when none exists so the chosen values always have a target.
            if (CommonArea.CustomerArea == null) {
                CommonArea.CustomerArea = new CustomerAreaModel();
            }
            // Radius is stored as the entered text, not as the kilometre value.
            CommonArea.CustomerArea.SearchRangeDistance = Radius;
            CommonArea.CustomerArea.SearchRangeFromIdo = Latitude;
            CommonArea.CustomerArea.SearchRangeFromKeido = Longitude;
            MainPage.Shared.ClosePage();
        }

        void Handle_PositionSelectedEvent(object e, Xamarin.Forms.GoogleMaps.Position select)
        {
            // Each tap replaces the centre and redraws with the current RadiusByKm.
            Latitude = select.Latitude;
            Longitude = select.Longitude;
            AreaMap.DrawMarkerAndRadius(Longitude, Latitude, RadiusByKm);
            OnPropertyChanged("ShowDetermineButton");
        }
    }
}
