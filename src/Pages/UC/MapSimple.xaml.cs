/*
 * Wraps the Google Maps view mapSimple as a reusable control: it takes the map type from
 * GlobalData, shows the device-location layer without the built-in button, and raises each tap as
 * a Position through PositionSelectedEvent. Callers place one center pin and an optional
 * translucent radius circle with InitMapCameraAndRadius or DrawMarkerAndRadius, both of which
 * first clear every existing pin and circle. They move the camera with MoveToPosition or
 * MoveToPos. Two handlers recenter on the device location and switch between street and hybrid map
 * types.
 */
using System;
using CyvoBex.Commons;
using CyvoBex.Resources;
using Plugin.Geolocator;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace CyvoBex.Pages.UC {
    public partial class MapSimple : UCBase {

        #region Property

        /// <summary>
        /// Used by MoveToPos as a default region radius of 1000 meters, not as a zoom level.
        /// </summary>
        private const double CON_InitZoom = 1000;
        /// <summary>
        /// Milliseconds for the camera animations in MoveToPosition and MyLocationClickedEvent.
        /// </summary>
        private const double CON_CameraAnimationDuration = 1000;

        #endregion

        #region Event

        /// <summary>
        /// Subscribers receive this control as the sender and the tapped map point.
        /// </summary>
        public delegate void SelectPlace(object e, Position select);
        public event SelectPlace PositionSelectedEvent;

        #endregion

        #region Constructor

        public MapSimple() {
            InitializeComponent();

            // Display Map Type
            mapSimple.MapType = GlobalData.MapType;
            mapSimple.MyLocationEnabled = true;
            mapSimple.UiSettings.MyLocationButtonEnabled = false; // Disable android location button
            mapSimple.UiSettings.CompassEnabled = false;

            // Tap coordinates are copied into a new Position, and nothing is raised while no
            // handler is subscribed.
            mapSimple.MapClicked += (sender, e) => {
                if (PositionSelectedEvent != null) {
                    PositionSelectedEvent.Invoke(this, new Position(e.Point.Latitude, e.Point.Longitude));
                }
            };
        }
        #endregion

        #region Public Method

        /// <summary>
        /// Longitude comes before latitude here, unlike MoveToPosition and MoveToPos. A null
        /// coordinate becomes 0. The camera is only assigned as InitialCameraUpdate and is not
        /// animated.
        /// </summary>
        public void InitMapCameraAndRadius(double? Longtitude, double? Latitude, double? radius = null) {
            if (mapSimple == null) {
                return;
            }
            ClearPinAndCircle();

            Circle circle;
            Position center = new Position(Latitude.GetValueOrDefault(), Longtitude.GetValueOrDefault());
            // Without a radius the zoom stays at 15. With a radius it comes from the smaller
            // screen dimension, the radius in whole meters and the latitude.
            double zoomLevel = 15d;

            // The radius is in kilometers, and null becomes 0 km. For example, radius 2 gives 2000
            // meters, which is truncated to int before it is passed to CalculateZoomLevel.
            Distance dis = Distance.FromKilometers(radius.GetValueOrDefault());
            if (radius != null) {
                zoomLevel = Maths.CalculateZoomLevel(Math.Min(UIUtils.DeviceHeight(), UIUtils.DeviceWidth()), (int)dis.Meters, Latitude.GetValueOrDefault());
            }
            CameraUpdate cameraUpdate = new CameraUpdate((new CameraPosition(center, zoomLevel)));
            mapSimple.InitialCameraUpdate = cameraUpdate;

            // update center pin
            mapSimple.Pins.Add(new Pin {
                Tag = "",
                Label = "",
                Type = PinType.Place,
                Icon = BitmapDescriptorFactory.FromBundle(Device.RuntimePlatform.Equals(Device.iOS) ? "MapMaker_Icon.png" : "MapMaker_Icon", null, null),
                Position = center
            });

            // update circle by radius
            if (radius != null && radius > 0) {
                // The format builds "#330096FF", which is alpha 0x33 over a blue, so the fill and
                // stroke are translucent.
                Color circle_color = Color.FromHex(string.Format("#33{0:X2}{1:X2}{2:X2}", 0, 150, 255));
                circle = new Circle {
                    Radius = dis,
                    FillColor = circle_color,
                    StrokeColor = circle_color,
                    Center = center,
                };
                // The pin is added at once, but the circle is queued to the main thread and may
                // appear after this method returns. A zero or negative radius draws no circle.
                Device.BeginInvokeOnMainThread(() => {
                    mapSimple.Circles.Add(circle);
                });
            }
        }

        /// <summary>
        /// Exposes the underlying map so callers can work on it directly.
        /// </summary>
        public Map GetMapInstance() {
            return mapSimple;
        }

        public void ClearPinAndCircle() {
            if (mapSimple == null) {
                return;
            }
            mapSimple.Circles.Clear();
            mapSimple.Pins.Clear();
        }

        public void MoveToPosition(double Latitude, double Longtitude) {
            if (mapSimple == null) {
                return;
            }
            // Uses a fixed zoom of 15 and sets the initial camera as well as animating to it over
            // 1000 ms.
            CameraUpdate camera = new CameraUpdate(new CameraPosition(new Position(Latitude, Longtitude), 15d));
            mapSimple.InitialCameraUpdate = camera;
            mapSimple.AnimateCamera(camera, TimeSpan.FromMilliseconds(CON_CameraAnimationDuration));
        }

        /// <summary>
        /// Returns early when either coordinate is null and leaves the camera unchanged. Unlike the
        /// other methods, it does not check whether mapSimple is null.
        /// </summary>
        public void DrawMarkerAndRadius(double? Longtitude, double? Latitude, double? radius = null) {
            if (Longtitude == null || Latitude == null) {
                return;
            }
            ClearPinAndCircle();

            Circle circle;
            Position position = new Position((double)Latitude, (double)Longtitude);

            // update center pin
            mapSimple.Pins.Add(new Pin {
                Tag = "",
                Label = "",
                Type = PinType.Place,
                Icon = BitmapDescriptorFactory.FromBundle(Device.RuntimePlatform.Equals(Device.iOS) ? "MapMaker_Icon.png" : "MapMaker_Icon", null, null),
                Position = position
            });

            // update circle by radius
            if (radius != null && radius > 0) {
                Color circle_color = Color.FromHex(string.Format("#33{0:X2}{1:X2}{2:X2}", 0, 150, 255));
                circle = new Circle {
                    Radius = Distance.FromKilometers((double)radius),
                    FillColor = circle_color,
                    StrokeColor = circle_color,
                    Center = position,
                };
                Device.BeginInvokeOnMainThread(() => {
                    mapSimple.Circles.Add(circle);
                });
            }
        }

        public void MoveToPos(double? Latitude, double? Longtitude, double? radius = null) {
            if (mapSimple == null) {
                return;
            }
            Position position = new Position(Latitude.GetValueOrDefault(), Longtitude.GetValueOrDefault());
            // The radius is in kilometers. For example, radius 5 frames a region 5 km around the
            // point, and null falls back to 1000 meters.
            var dis = radius != null ? Distance.FromKilometers((double)radius) : Distance.FromMeters(CON_InitZoom);
            MapSpan region = MapSpan.FromCenterAndRadius(position, dis);
            // The map jumps to the region without animation.
            mapSimple.MoveToRegion(region, false);
        }
        #endregion

        #region Event Handler
        async private void MyLocationClickedEvent(object sender, EventArgs e) {
            Log.WriteAction(Commons.Log.ActionName.Method,"Simple Map MyLocationClickedEvent");
            // Stops when the location service check fails.
            if (!await Utility.CheckLocationServiceAsync())
                return;

            mapSimple.MyLocationEnabled = false;
            mapSimple.MyLocationEnabled = true;

            Device.BeginInvokeOnMainThread(async () => {
                try {
                    Plugin.Geolocator.Abstractions.IGeolocator locator = CrossGeolocator.Current;
                    // Asks for an accuracy of 100 meters and waits up to two seconds for a fix.
                    locator.DesiredAccuracy = 100;

                    Plugin.Geolocator.Abstractions.Position position = await locator.GetPositionAsync(new TimeSpan(0, 0, 2));
                    if (position != null) {
                        // Keeps the current zoom and changes only the center.
                        CameraUpdate camera = new CameraUpdate(new CameraPosition(new Position(position.Latitude, position.Longitude), mapSimple.CameraPosition.Zoom));
                        await mapSimple.AnimateCamera(camera, TimeSpan.FromMilliseconds(CON_CameraAnimationDuration));
                    } else {
                        MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK);
                    }
                } catch {
                    // A null fix and any exception both show the same GPS-disabled message.
                    MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK);
                }
            });
        }

        private void btnMapType_Clicked(object sender, EventArgs e) {
            if (mapSimple != null) {
                // Street switches to Hybrid, and any other type switches to Street. The new type
                // is then passed to Utility.UpdateMapTypeDisplay.
                if (mapSimple.MapType == MapType.Street) {
                    mapSimple.MapType = MapType.Hybrid;
                }
                else {
                    mapSimple.MapType = MapType.Street;
                }
                Utility.UpdateMapTypeDisplay(mapSimple.MapType);
            }
        }
        #endregion
    }
}
