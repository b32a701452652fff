// ReSharper disable InconsistentNaming

using Xamarin.Forms;
using CyvoBex.Models;
using CyvoBex.Commons;
using CyvoBex.Services;
using Plugin.Geolocator;
using Xamarin.Essentials;
using CyvoBex.Resources;
using System.Collections.Generic;
using System.Collections.Specialized;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms.GoogleMaps;
using Zenvilix.Libs.Controllers;
using static CyvoBex.Pages.UC.MapActionBar;
using Map = Xamarin.Forms.GoogleMaps.Map;

namespace CyvoBex.Pages.UC
{
    public partial class MapView : UCBase
    {
        /// <summary>
        /// The getter returns null once the referenced action bar has been collected, so callers
        /// must check for null. The setter detaches RouteClickedEvent from a still-alive previous
        /// bar and then subscribes route-click, route-type and arrival handlers on the new one;
        /// assigning null throws at the first subscription.
        /// </summary>
        public MapActionBar ActionBar
        {
            get
            {
                return (_ActionBar != null && _ActionBar.IsAlive == true ? _ActionBar.Target as MapActionBar : null);
            }
            set
            {
                if (_ActionBar != null && _ActionBar.IsAlive == true)
                {
                    (_ActionBar.Target as MapActionBar).RouteClickedEvent -= ActionBar_RouteClickedEvent;
                }
                // The bar is held only through a WeakReference, so this view does not keep the
                // action bar alive by itself.
                _ActionBar = new WeakReference(value);
                value.RouteClickedEvent += ActionBar_RouteClickedEvent;
                value.RouteTypeChangedEvent += ActionBar_RouteTypeChangedEvent;
                value.ArrivedEvent += arriedEvent;
            }
        }

        /// <summary>
        /// Backing store for ActionBar; read through ActionBar so a collected target yields null.
        /// </summary>
        private WeakReference _ActionBar;
        /// <summary>
        /// Set for each route search in ActionBar_RouteClickedEvent and read back in
        /// GoogleDirectionCallback. It is cancelled and cleared in OnDisposeData, which makes a
        /// late callback return early.
        /// </summary>
        private GoogleDirectionService googelService;
        private GoogleMapApiLog googleMapApiLog;

        /// <summary>
        /// Milliseconds used by MoveTo for the camera animation.
        /// </summary>
        private const double CON_CameraAnimationDuration = 1000d;
        /// <summary>
        /// Used by MoveToFirst as a radius in meters around the first pin, not as a map zoom level.
        /// </summary>
        private const double CON_InitZoom = 80d;

        private RouteDirector RouteDirector;

        /// <summary>
        /// Runs when the action bar reports arrival and leaves navigation the same way as the
        /// exit-navigation button does.
        /// </summary>
        private void arriedEvent()
        {
            btnExitNavigateClicked(null, null);
        }

        private ObservableCollection<object> _Machines;
        /// <summary>
        /// Assigning a different collection resets any route, rebinds the map and the list, and
        /// redraws every pin. DrawCircle runs inside the setter, so SearchMachineRangeFromIdo,
        /// SearchMachineRangeFromKeido and RangeSearchingDistance must be set before the assignment
        /// for the range circle to appear.
        /// </summary>
        public ObservableCollection<object> Machines
        {
            get
            {
                return _Machines;
            }
            set
            {
                if (_Machines != value)
                {
                    if (_Machines != null)
                    {
                        _Machines.CollectionChanged -= Machines_CollectionChanged;
                    }
                    // Not awaited, so the route teardown may still be finishing while the new pins
                    // are drawn.
                    ClearRouterStage(); // reset navigate

                    _Machines = value;

                    mapMachine.Machines = _Machines;
                    lsData.DataItemsSource = _Machines;

                    if (_Machines != null)
                    {
                        _Machines.CollectionChanged += Machines_CollectionChanged;
                    }
                    OnPropertyChanged("Machines");
                    // Pins and circles are cleared before DrawCircle so the center marker and
                    // range circle are re-added first, followed by one pin per machine.
                    mapMachine.Pins.Clear();
                    mapMachine.Circles.Clear();

                    DrawCircle();

                    // A null value yields no pins; every item is cast to Machine, and a
                    // non-Machine item fails on the next line.
                    foreach (object item in _Machines ?? Enumerable.Empty<object>())
                    {
                        Machine machine = item as Machine;
                        Stream streamImage = Utility.GetMachineIconWithAlertByLevel(machine.IconType, machine.AlertLevelM);
                        // A machine with no icon stream gets no pin but stays in the list.
                        if (streamImage != null)
                        {
                            Pin pin = new Pin()
                            {
                                Type = PinType.Place,
                                Icon = BitmapDescriptorFactory.FromStream(streamImage),
                                Tag = machine.SerialNumber,
                                Label = machine.SerialNumber.ToString(),
                                Address = machine.LatestLocation,
                                Position = new Position(machine.IDO, machine.Keido),
                                Anchor = new Point(0.5, 0.5)
                            };
                            mapMachine.Pins.Add(pin);
                        }
                    }
                }
            }
        }

        public bool ShowDetailButton
        {
            get { return (bool)GetValue(ShowDetailButtonProperty); }
            set { SetValue(ShowDetailButtonProperty, value); }
        }

        public bool ShowReportButton
        {
            get { return (bool)GetValue(ShowReportButtonProperty); }
            set { SetValue(ShowReportButtonProperty, value); }
        }

        public bool ShowDTCButton
        {
            get { return (bool)GetValue(ShowDTCButtonProperty); }
            set { SetValue(ShowDTCButtonProperty, value); }
        }

        /// <summary>
        /// Bindable برای نمایش دکمه رفتن به جزئیات 
        /// صفحه و حضور در آن
        /// </summary>
        public static BindableProperty ShowDetailButtonProperty =
            BindableProperty.CreateAttached("ShowDetailButton", typeof(Boolean), typeof(MapView),
                true, BindingMode.OneWay);

        /// <summary>
        /// Bindable برای نمایش دکمه گزارش گیری 
        /// صفحه و حضور در آن
        /// </summary>
        public static BindableProperty ShowReportButtonProperty=
            BindableProperty.CreateAttached("ShowReportButton", typeof(Boolean), typeof(MapView),
                true, BindingMode.OneWay);

        /// <summary>
        /// Bindable برای نمایش دکمه عیب یابی  
        /// صفحه و حضور در آن
        /// </summary>
        public static BindableProperty ShowDTCButtonProperty =
           BindableProperty.CreateAttached("ShowDTCButton", typeof(Boolean), typeof(MapView),
               true, BindingMode.OneWay);

        public Map GoogleMap
        {
            get
            {
                return mapMachine;
            }
        }

        public RListViewX ListView
        {
            get
            {
                return lsData;
            }
        }

        public bool EnableMachineListView
        {
            // Setting false also closes the machine list if it is open, and the show-list button
            // is hidden for as long as the value stays false.
            get => _EnableMachineListView;
            set
            {
                _EnableMachineListView = value;
                if (_EnableMachineListView == false)
                {
                    btnMachineListCloseClicked(null, null);
                }
                btnShowMachineList.IsVisible = _EnableMachineListView;
            }
        }
        /// <summary>
        /// Public backing field; writing it directly skips the closing and button-visibility logic
        /// in the setter.
        /// </summary>
        public bool _EnableMachineListView = true;

        private bool isEnableSpeak = true;


        #region Methods ===============
        public MapView()
        {
            // The view is its own binding context, set before InitializeComponent so XAML bindings
            // resolve against properties such as ShowDetailButton.
            BindingContext = this;
            InitializeComponent();

            // Builds the ARGB string "#330096FF": alpha 0x33 (51 of 255, about 20% opacity) over
            // RGB 0, 150, 255, used for both fill and stroke of the range circle.
            CircleColor = Color.FromHex(string.Format("#33{0:X2}{1:X2}{2:X2}", 0, 150, 255));
            // The map's own compass is turned off and replaced by btnCompass, whose visibility and
            // rotation are driven by MapMachine_CameraBearingChanged.
            mapMachine.UiSettings.CompassEnabled = false;
            btnCompass.IsVisible = false;

            mapMachine.CameraBearingChanged += MapMachine_CameraBearingChanged;

            // The list picks a row height key from each item's MachineModelCategory, so every item
            // must be a Machine.
            lsData.RowHeightID = delegate (object item) {
                return (item as Machine).MachineModelCategory;
            };

            // The speed label and the map-click debug box exist only in debug mode.
            lblSpeed.IsVisible = GlobalData.IsDebugMode;
            if (GlobalData.IsDebugMode)
            {
                mapMachine.MapClicked += (sender, e) =>
                {
                    DebugBox.Show(RouteDirector, e.Point.Latitude, e.Point.Longitude);
                };
            }

            mapMachine.InfoWindowLongClicked += MapMachine_InfoWindowLongClicked;
        }

        /// <summary>
        /// At or above GlobalData.routeGuidanceLockSpeed, map gestures are disabled, the lock image
        /// is shown and the director is forced back to following the current location. isLocked
        /// makes repeated calls above the threshold a no-op, while every call below it unlocks
        /// again.
        /// </summary>
        private void LockScreenBySpeed()
        {
            if (RouteDirector.CurrentSpeedByKmHour >= GlobalData.routeGuidanceLockSpeed)
            {
                if (isLocked)
                {
                    return;
                }
                mapMachine.IsEnabled = false;
                lockImage.IsVisible = true;
                if (RouteDirector.IsFollowCurrentLocation == false)
                {
                    RouteDirector.IsFollowCurrentLocation = true;
                    RouteDirector.UpdateState();
                }
                isLocked = true;
            }
            else
            {
                mapMachine.IsEnabled = true;
                lockImage.IsVisible = false;
                isLocked = false;
            }
        }

        /// <summary>
        /// While a RouteDirector exists the compass button is always shown. Otherwise it appears
        /// once the bearing leaves 0, and it is hidden through a timer only when the bearing
        /// returns to exactly 0 from a non-zero previous value.
        /// </summary>
        private void MapMachine_CameraBearingChanged(object sender, CameraChangedEventArgs e)
        {
            if (RouteDirector != null || (mapMachine.CameraPosition.Bearing > 0d && btnCompass.IsVisible == false))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    btnCompass.IsVisible = true;
                });
            }
            else if (oldCameraBearing != 0 && mapMachine.CameraPosition.Bearing == 0d && btnCompass.IsVisible == true)
            {
                HideCompassButton();
            }
            // Rotating the button by the negative bearing keeps its needle aligned with north; for
            // a bearing of 90 the button turns -90 degrees.
            btnCompass.Rotation = -mapMachine.CameraPosition.Bearing;
            oldCameraBearing = mapMachine.CameraPosition.Bearing;
        }

        /// <summary>
        /// Copies the long-clicked machine's details to the clipboard. The center marker from
        /// DrawCircle has an empty Tag, so the early return skips it, and a machine pin's Tag is
        /// its serial number parsed back to double for the lookup.
        /// </summary>
        private void MapMachine_InfoWindowLongClicked(object sender, InfoWindowLongClickedEventArgs e)
        {
            string sID = e.Pin.Tag.ToString();
            if (string.IsNullOrEmpty(sID))
                return;

            double dID = double.Parse(sID);
            Machine machine = SearchBySerialNumber(dID);

            Clipboard.SetTextAsync(Utility.GetMachineInformationOnMap(machine));
            MainPage.Shared.ShowMessageNotice(AppResources.ClipBoard_Copy_Msg);
        }

        /// <summary>
        /// Pending compass-hide timer; replaced on each HideCompassButton call and stopped in
        /// OnDisposeData.
        /// </summary>
        TimerBase tmr;
        private double oldCameraBearing;
        private CameraPosition OldCamera;

        /// <summary>
        /// Any pending timer is stopped and replaced, so only the latest request hides the button.
        /// The handler marshals to the main thread because it may fire on another thread, and it
        /// stops its own timer so the hide runs once.
        /// </summary>
        private void HideCompassButton()
        {
            if (tmr != null)
            {
                tmr.Stop();
                tmr = null;
            }
            tmr = new TimerBase();
            tmr.ElasedEvent += new EventHandler((se, ev) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    btnCompass.IsVisible = false;
                });

                tmr.Stop();
            });
            tmr.Start("CompassTimer", 0, 0);
        }

        /// <summary>
        /// Only additions get new pins. Removals, and a Clear that arrives as a reset with no
        /// NewItems, leave existing pins untouched, and each added item must be a Machine.
        /// </summary>
        private void Machines_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems == null)
                return;

            foreach (Machine machine in e.NewItems)
            {
                Stream streamImage = Utility.GetMachineIconWithAlertByLevel(machine.IconType, machine.AlertLevelM);
                if (streamImage != null)
                {
                    Pin pin = new Pin()
                    {
                        Type = PinType.Place,
                        Icon = BitmapDescriptorFactory.FromStream(streamImage),
                        Tag = machine.SerialNumber,
                        Label = machine.SerialNumber.ToString(),
                        Address = machine.LatestLocation,
                        Position = new Position(machine.IDO, machine.Keido)
                    };
                    mapMachine.Pins.Add(pin);
                }
            }
        }

        /// <summary>
        /// Re-applies the global map type each time the view is attached to a parent.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (mapMachine != null)
            {
                mapMachine.MapType = GlobalData.MapType;
            }
        }

        /// <summary>
        /// A height of 300 or less always gives the list 150, so a height of 280 yields 150
        /// regardless of screen size. Taller layouts use 250 for Medium or larger screens, 200 for
        /// Xsmall, and 230 otherwise.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (grdMachineListContainer != null)
            {
                if (height <= 300)
                {
                    grdMachineListContainer.HeightRequest = 150;
                }
                else if (UIUtils.DetectScreenSizeType() >= ScreenSizeType.Medium)
                {
                    grdMachineListContainer.HeightRequest = 250;
                }
                else if (UIUtils.DetectScreenSizeType() == ScreenSizeType.Xsmall)
                {
                    grdMachineListContainer.HeightRequest = 200;
                }
                else
                {
                    grdMachineListContainer.HeightRequest = 230;
                }
            }
        }

        /// <summary>
        /// Center and radius in kilometers of the range search; DrawCircle, InitMapPosition and
        /// MoveToFirst act on them only when all three are set.
        /// </summary>
        public double? SearchMachineRangeFromIdo;
        public double? SearchMachineRangeFromKeido;
        public double? RangeSearchingDistance;

        /// <summary>
        /// Draws nothing unless all three range values are set. The optional center marker gets an
        /// empty Tag so the info-window long-click handler ignores it.
        /// </summary>
        private void DrawCircle(bool DrawMakerCenter = true)
        {
            if (SearchMachineRangeFromIdo == null || SearchMachineRangeFromKeido == null || RangeSearchingDistance == null)
            {
                return;
            }

            Position position = new Position(SearchMachineRangeFromIdo.GetValueOrDefault(), SearchMachineRangeFromKeido.GetValueOrDefault());

            if (DrawMakerCenter)
            {
                mapMachine.Pins.Add(new Pin()
                {
                    Tag = "",
                    Label = "",
                    Type = PinType.Place,
                    Icon = BitmapDescriptorFactory.FromBundle(Device.RuntimePlatform.Equals("iOS") ? "MapMaker_Icon.png" : "MapMaker_Icon"),
                    Position = position
                });
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                if (RangeSearchingDistance > 0)
                {
                    // The field itself is scaled, so each call on iOS compounds the factor: 10 km
                    // becomes 10.02 km, then 10.04004 km on the next call.
                    RangeSearchingDistance = RangeSearchingDistance * 1.002;
                }
            }

            CircleSearchRange = new Circle()
            {
                Radius = Distance.FromKilometers(RangeSearchingDistance.GetValueOrDefault()),
                FillColor = CircleColor,
                StrokeColor = CircleColor,
                Center = position
            };

            // The circle is added on the main thread, so it may appear after the pins added
            // synchronously by the caller.
            Device.BeginInvokeOnMainThread(() => {
                mapMachine.Circles.Add(CircleSearchRange);
            });
        }

        private Color CircleColor;
        private Circle CircleSearchRange;

        /// <summary>
        /// Clearing Machines raises a reset with no NewItems, so Machines_CollectionChanged adds
        /// nothing back; circles are left in place.
        /// </summary>
        public void ClearLocations()
        {
            mapMachine.Pins.Clear();
            Machines.Clear();
        }

        /// <summary>
        /// Centers on the machine while keeping the current zoom, animating over
        /// CON_CameraAnimationDuration.
        /// </summary>
        public void MoveTo(object machine)
        {
            Machine m = machine as Machine;
            var center = new CameraUpdate(
              new CameraPosition(new Position(m.IDO, m.Keido), mapMachine.CameraPosition.Zoom));
            mapMachine.AnimateCamera(center, TimeSpan.FromMilliseconds(CON_CameraAnimationDuration));
        }

        /// <summary>
        /// With no pins the camera is left unchanged. By default it centers on the first pin at
        /// zoom 15; when a range is set it centers on the range instead and derives the zoom from
        /// the shorter screen side and the radius in whole meters, so 2.5 km passes 2500.
        /// </summary>
        public void InitMapPosition()
        {
            if (mapMachine == null)
                return;

            if (mapMachine.Pins.Count > 0)
            {
                var myPos = mapMachine.Pins.FirstOrDefault().Position;
                var myZoom = 15.0;
                if (SearchMachineRangeFromIdo != null && SearchMachineRangeFromKeido != null && RangeSearchingDistance != null)
                {
                    myPos = new Position(SearchMachineRangeFromIdo.GetValueOrDefault(),
                        SearchMachineRangeFromKeido.GetValueOrDefault());

                    var distance = Distance.FromKilometers(RangeSearchingDistance.GetValueOrDefault());
                    myZoom = Maths.CalculateZoomLevel(Math.Min(UIUtils.DeviceHeight(), UIUtils.DeviceWidth()), (int)distance.Meters, SearchMachineRangeFromIdo.GetValueOrDefault());
                }

                var update = new CameraUpdate(new CameraPosition(myPos, myZoom, 0, 0));
                // Stored as the initial update as well as applied now, so the camera position also
                // holds if the map is not yet ready to move.
                mapMachine.InitialCameraUpdate = update;
                mapMachine.MoveCamera(update);
            }
        }

        private Timer timer;

        /// <summary>
        /// Creates one 200 ms timer on the first call and restarts that same timer on later calls.
        /// When it fires it fits the range circle if all three range values are set, or otherwise
        /// an 80 m radius around the first pin.
        /// </summary>
        public void MoveToFirst()
        {
            if (timer == null)
            {
                timer = new Timer(TimeSpan.FromMilliseconds(200), new Action(() =>
                {
                    if (SearchMachineRangeFromIdo != null && SearchMachineRangeFromKeido != null && RangeSearchingDistance != null)
                    {
                        Distance distance = Distance.FromKilometers(RangeSearchingDistance.GetValueOrDefault());
                        MapSpan region = MapSpan.FromCenterAndRadius(
                            new Position(SearchMachineRangeFromIdo.GetValueOrDefault(), SearchMachineRangeFromKeido.GetValueOrDefault()),
                            distance);
                        mapMachine.MoveToRegion(region, true);
                    }
                    else if (mapMachine.Pins.Count > 0)
                    {
                        var region = MapSpan.FromCenterAndRadius(mapMachine.Pins.FirstOrDefault().Position, Distance.FromMeters(CON_InitZoom));
                        mapMachine.MoveToRegion(region, true);
                    }
                }), false);
            }
            else
            {
                timer.Stop();
            }
            timer.Start();
        }

        /// <summary>
        /// Linear scan over Machines; if serial numbers repeat the last match wins, and null is
        /// returned when none matches.
        /// </summary>
        public Machine SearchBySerialNumber(double serialNumber)
        {
            Machine result = null;

            foreach (Machine item in Machines)
            {
                if (serialNumber == item.SerialNumber)
                {
                    result = item;
                }
            }

            return result;
        }

        /// <summary>
        /// Tears down timer, navigation, route service and map handlers. The director's events are
        /// detached before awaiting Stop, so no state or deviation callbacks reach this view during
        /// shutdown; clearing googelService makes a late direction callback return early.
        /// </summary>
        public async Task OnDisposeData()
        {
            if (tmr != null)
            {
                tmr.Stop();
                tmr = null;
            }
            if (RouteDirector != null)
            {
                RouteDirector.StateChangedEvent -= RouteStageChanged;
                RouteDirector.DeviateGuideEvent -= DeviateGuide;
                await RouteDirector.Stop();
                RouteDirector = null;
            }
            if (googelService != null)
            {
                googelService.Cancel();
                googelService = null;
            }

            if (mapMachine != null)
            {
                mapMachine.InfoWindowLongClicked -= MapMachine_InfoWindowLongClicked;
                mapMachine.CameraBearingChanged -= MapMachine_CameraBearingChanged;
            }
            if (ActionBar != null)
            {
                ActionBar.ArrivedEvent -= arriedEvent;
            }
        }

        /// <summary>
        /// Pause and resume forward to the route director only while navigation state exists.
        /// </summary>
        public void OnSleep()
        {
            if (RouteDirector != null)
            {
                RouteDirector.Pause();
            }
        }

        public void OnResume()
        {
            if (RouteDirector != null)
            {
                RouteDirector.Resume();
            }
        }

        /// <summary>
        /// Picks the stored route list for the chosen type and draws every polyline of every route
        /// in it. Any other RouteType value keeps the previous RouteNavigating list.
        /// </summary>
        private void ActionBar_RouteTypeChangedEvent(object sender, RouteType routeType)
        {
            mapMachine.Polylines.Clear();
            switch (routeType)
            {
                case RouteType.Car:
                    RouteNavigating = RoutesCar;
                    break;
                case RouteType.Walk:
                    RouteNavigating = RoutesWalk;
                    break;
            }

            if (RouteNavigating != null)
            {
                foreach (var route in RouteNavigating)
                {
                    for (int i = 0; i < route.Line.Count; i++)
                    {
                        mapMachine.Polylines.Add(route.Line[i]);
                    }
                }
                btnMachineListCloseClicked(null, null);
                btnExitRoute.IsVisible = true;
                btnStartNavigate.IsVisible = true;
                btnExitNavigate.IsVisible = false;
                stkRouteBottom.IsVisible = true;
                // The label shows only the first route's distance and duration, one per line.
                lblTravelTime.Text = string.Format("{0}\n{1}", RouteNavigating[0].DistanceDesc, RouteNavigating[0].DurationDesc);
            }
            else
            {
                lblTravelTime.Text = "";
                stkRouteBottom.IsVisible = false;
                MessageBox.Show("", AppResources.UC_MapView_No_Route);
            }
        }

        private List<GoogleDirectionService.RouteData> RouteNavigating;
        private List<GoogleDirectionService.RouteData> RoutesCar;
        private List<GoogleDirectionService.RouteData> RoutesWalk;

        private bool isInNorthMode;

        private bool inNavigate = false;
        private Machine destinationMachine;
        private bool isLocked;
        private bool CameraAnimationIsRunning;

        /// <summary>
        /// Resets the view to its non-route state. The director is awaited to a stop before its
        /// events are detached, the compass image is restored, and all three route lists are
        /// cleared so a later type change finds no routes.
        /// </summary>
        public async Task ClearRouterStage()
        {
            ActionBar.HideRouteGuide();
            inNavigate = false;

            ShowMapButton();
            stkRouteBottom.IsVisible = false;
            mapMachine.IsEnabled = true;
            lockImage.IsVisible = false;
            if (RouteDirector != null)
            {
                await RouteDirector.Stop();
                RouteDirector.StateChangedEvent -= RouteStageChanged;
                RouteDirector.DeviateGuideEvent -= DeviateGuide;
                RouteDirector = null;
                btnCompass.ImageSource = "compass.png";
            }
            // The compass is hidden here only when the bearing is already 0; this check reads
            // IsEnabled rather than IsVisible.
            if (mapMachine.CameraPosition.Bearing == 0 && btnCompass.IsEnabled == true)
            {
                HideCompassButton();
            }
            mapMachine.Polylines.Clear();
            ActionBar.CurrentRouteTo = null;
            RoutesCar = null;
            RoutesWalk = null;
            RouteNavigating = null;
        }

        /// <summary>
        /// Records the destination, clears any previous route and then, on the main thread, gets
        /// the current position and starts a route search whose result arrives in
        /// GoogleDirectionCallback. User interaction stays disabled for the whole sequence and is
        /// re-enabled on every exit path, including exceptions.
        /// </summary>
        private void ActionBar_RouteClickedEvent(object sender, EventArgs e)
        {
            if (ActionBar != null && ActionBar.CurrentMachine != null)
            {
                destinationMachine = ActionBar.CurrentMachine;
                ClearRouterStage(); // clear navigate

                Device.BeginInvokeOnMainThread(async () =>
                {
                    mapMachine.Polylines.Clear();
                    try
                    {
                        MainPage.Shared.SetEnableInteraction(false);

                        if (!await Utility.CheckLocationServiceAsync())
                        {
                            MainPage.Shared.SetEnableInteraction(true);
                            return;
                        }
                        // Turning the location layer off and on again.
                        mapMachine.MyLocationEnabled = false;
                        mapMachine.MyLocationEnabled = true;
                        var locator = CrossGeolocator.Current;
                        // An accuracy of 100 meters and a 10-second timeout favor a quick fix over
                        // precision.
                        locator.DesiredAccuracy = 100; //low accuracy for speed
                        Plugin.Geolocator.Abstractions.Position position = await locator.GetPositionAsync(new TimeSpan(0, 0, 10));
                        if (GlobalData.IsDebugMode)
                        {
                            // In debug mode the fixed coordinates from DebugSettings replace the
                            // real fix.
                            position = new Plugin.Geolocator.Abstractions.Position(DebugSettings.Latitude, DebugSettings.Longitude);
                        }
                        // CurrentMachine is checked again because it may have changed during the
                        // awaits above.
                        if (position != null && ActionBar.CurrentMachine != null)
                        {
                            googelService = new GoogleDirectionService();
                            googelService.ShowLoadingIndicator = true;
                            // The Tag marks the search as a car search.
                            googelService.Tag = RouteType.Car;
                            googelService.SearchRoute(GoogleDirectionCallback,
                                position.Latitude, position.Longitude,
                                ActionBar.CurrentMachine.IDO, ActionBar.CurrentMachine.Keido, GoogleDirectionService.RouteMode.driving);

                            googleMapApiLog = new GoogleMapApiLog();
                            // The logging callback ignores its result.
                            googleMapApiLog.LogSearchRouter((sv, er, ro) =>
                            {
                                return;
                            });
                        }
                        else
                        {
                            MessageBox.Show("", AppResources.Common_GPS_Disabled);
                        }
                        MainPage.Shared.SetEnableInteraction(true);
                    }
                    catch
                    {
                        MessageBox.Show("", AppResources.Common_GPS_Disabled);
                        MainPage.Shared.SetEnableInteraction(true);
                    }
                });
            }
        }

        private DateTime? DirectionSearchTime;

        /// <summary>
        /// Acts only when the call succeeded and returnObject is true, and returns if the service
        /// was cleared meanwhile. Each missing route kind is shown as "ー" and marked unavailable,
        /// so a search with no routes of either kind still reaches the type selection.
        /// </summary>
        private void GoogleDirectionCallback(ServiceBase sender, ErrorCode errorCode, object returnObject)
        {
            if (errorCode == ErrorCode.OK && (bool)returnObject)
            {
                if (googelService == null)
                {
                    return;
                }
                if (googelService.CarRoutes != null)
                {
                    RoutesCar = googelService.CarRoutes;
                    ActionBar.IsHaveCarRoute = true;
                    ActionBar.CarDistance = googelService.CarRoutes[0].DistanceDesc;
                    ActionBar.CurrentRouteTo = ActionBar.CurrentMachine;
                }
                else
                {
                    RoutesCar = null;
                    ActionBar.IsHaveCarRoute = false;
                    ActionBar.CarDistance = "ー";
                }

                if (googelService.WalkRoutes != null)
                {
                    RoutesWalk = googelService.WalkRoutes;
                    ActionBar.IsHaveWalkRoute = true;
                    ActionBar.WalkDistance = googelService.WalkRoutes[0].DistanceDesc;
                    ActionBar.CurrentRouteTo = ActionBar.CurrentMachine;
                }
                else
                {
                    RoutesWalk = null;
                    ActionBar.IsHaveWalkRoute = false;
                    ActionBar.WalkDistance = "ー";
                }

                ActionBar.arried = false;
                // Outside navigation, car is preferred over walk. When the action bar already
                // holds the chosen type, the handler is called directly so the polylines get
                // drawn; otherwise only CurrentRouteType is set. During navigation the current
                // type is redrawn and navigation restarts.
                if (inNavigate == false)
                {
                    RouteType routeType;
                    if (ActionBar.IsHaveCarRoute)
                    {
                        routeType = RouteType.Car;
                    }
                    else
                    {
                        routeType = RouteType.Walk;
                    }

                    if (ActionBar.CurrentRouteType == routeType)
                    {
                        ActionBar_RouteTypeChangedEvent(null, routeType);
                    }
                    else
                    {
                        ActionBar.CurrentRouteType = routeType;
                    }
                    DirectionSearchTime = DateTime.Now;
                }
                else
                {
                    ActionBar_RouteTypeChangedEvent(null, ActionBar.CurrentRouteType);
                    ReStartNavigate();
                }
            }
        }

        /// <summary>
        /// Single flag guarding camera animations. start=true returns false while an animation is
        /// running, or else marks one as running and returns true; start=false clears the flag. Two
        /// start calls in a row return true and then false.
        /// </summary>
        private bool ProcessMoveToPositionAnimation(bool start = true)
        {
            if (start)
            {
                if (CameraAnimationIsRunning)
                {
                    return false;
                }
                CameraAnimationIsRunning = true;
                return true;
            }
            CameraAnimationIsRunning = false;
            return true;
        }
    }
    #endregion
    // ===============================
}
