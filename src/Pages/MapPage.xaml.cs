/*
 * Shows one machine as a pin on a Google map, finds car and walking routes from the device's
 * position to it, draws them as polylines and runs turn-by-turn guidance through a RouteDirector.
 * OnInit and OnLoadData set the camera and the pin from InputParameter. A route click starts a
 * GoogleDirectionService search whose GoogleDirectionCallback stores RoutesCar and RoutesWalk and
 * draws one of them via RouteTypeChanged. Starting navigation builds a RouteDirector from
 * RouteNavigating[0]; its state events refresh the guide and its deviation event triggers a new
 * search that, with inNavigate still set, ends in ReStartNavigate. The flags inNavigate,
 * IsShowingRoute and the RouteDirector field are shared by every handler, and OnDisposeData tears
 * the director, timer and search down.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Resources;
using CyvoBex.Services;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Zenvilix.Libs.Controllers;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using Position = Xamarin.Forms.GoogleMaps.Position;

namespace CyvoBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapPage : PageBase
    {
        /// <summary>
        /// This is a radius in meters, not a zoom level: OnLoadData passes it to
        /// Distance.FromMeters, so the first view spans 80 m around the machine.
        /// </summary>
        private const double CON_InitZoom = 80;
        /// <summary>
        /// Milliseconds for the move-to-machine, my-location and end-of-navigation camera
        /// animations; the compass reset uses its own 500 ms.
        /// </summary>
        private const double CON_CameraAnimationDuration = 1000;

        private Machine _Machine;
        /// <summary>
        /// The setter raises PropertyChanged so bindings refresh; OnInit and OnLoadData both assign
        /// it from InputParameter.
        /// </summary>
        public Machine Machine
        {
            get => _Machine;
            set
            {
                _Machine = value;
                OnPropertyChanged(nameof(Machine));
            }
        }

        /// <summary>
        /// True while a route is drawn or being searched; MapMachine_MapClicked toggles full screen
        /// only when it is set, and IsFullScreen records whether the top and bottom areas are slid
        /// out.
        /// </summary>
        private bool IsShowingRoute;
        private bool IsFullScreen;
        /// <summary>
        /// Set when navigation starts and cleared on exit; GoogleDirectionCallback uses it to
        /// choose between showing a fresh route and restarting guidance, and ShowMapButton uses it
        /// to choose the button set.
        /// </summary>
        private bool inNavigate = false;

        /// <summary>
        /// The latest route search; GoogleDirectionCallback reads CarRoutes and WalkRoutes from
        /// this field rather than from its sender, so it always reads the most recently assigned
        /// service.
        /// </summary>
        private GoogleDirectionService googelService;
        /// <summary>
        /// Replaced on each route search and each navigation start; the callbacks passed to its
        /// logging calls do nothing.
        /// </summary>
        private GoogleMapApiLog googleMapApiLog;
        /// <summary>
        /// Non-null only while guidance runs; the compass, my-location, sleep/resume and dispose
        /// handlers branch on it.
        /// </summary>
        private RouteDirector RouteDirector;

        /// <summary>
        /// Time of the last successful search made outside navigation; passed to the first
        /// RouteDirector, while ReStartNavigate passes null.
        /// </summary>
        private DateTime? DirectionSearchTime;
        private DirectionMessageBox _directionMessageBox;
        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public DirectionMessageBox DirectionMessageBox
        {
            get
            {
                if (_directionMessageBox == null)
                {
                    _directionMessageBox = new DirectionMessageBox();
                }
                return _directionMessageBox;
            }
        }

        /// <summary>
        /// Holds the same list object as RoutesCar or RoutesWalk, or null; element 0 supplies the
        /// travel text and is the route handed to RouteDirector.
        /// </summary>
        private System.Collections.Generic.List<GoogleDirectionService.RouteData> RouteNavigating;
        /// <summary>
        /// Car and walking results from the last search, or null when that mode had none or a route
        /// was exited.
        /// </summary>
        private System.Collections.Generic.List<GoogleDirectionService.RouteData> RoutesCar;
        private System.Collections.Generic.List<GoogleDirectionService.RouteData> RoutesWalk;

        /// <summary>
        /// Camera captured at navigation start so exiting can restore its zoom and tilt; when null
        /// the exit animation uses zoom 1 and tilt 0.
        /// </summary>
        private CameraPosition OldCamera;
        /// <summary>
        /// Timer that hides the compass button; HiddenCompassButton keeps at most one alive and
        /// OnDisposeData stops it.
        /// </summary>
        private TimerBase tmr;
        /// <summary>
        /// Bearing seen by the previous bearing event, so the compass is hidden only on a change
        /// from a rotated view to exactly north.
        /// </summary>
        private double oldCameraBearing;
        /// <summary>
        /// Whether LockScreenBySpeed has already locked the map, so the lock steps run once per
        /// crossing of the speed threshold.
        /// </summary>
        private bool isLocked;
        /// <summary>
        /// North-mode choice saved from the director that DeviateGuide discards, reapplied by
        /// ReStartNavigate to the new one.
        /// </summary>
        private bool isInNorthMode;
        /// <summary>
        /// Wires the map and route-bar events; OnDisposeData unhooks the pin, info-window, bearing
        /// and arrival handlers.
        /// </summary>
        public MapPage()
        {
            InitializeComponent();

            // Arrival reported by grdRouteTop ends navigation through the same path as the Exit
            // Navigate button.
            grdRouteTop.ArrivedEvent += this.arriedEvent;

            this.mapMachine.MapType = GlobalData.MapType;
            // The map's own location button and compass are turned off because btnMyLocation and
            // btnCompass supply this page's behaviour.
            mapMachine.MyLocationEnabled = true;
            mapMachine.UiSettings.MyLocationButtonEnabled = false;
            mapMachine.UiSettings.CompassEnabled = false;

            mapMachine.CameraBearingChanged += MapMachine_CameraBearingChanged;

            // The speed and distance labels filled by RouteStageChanged are visible only in debug
            // mode, where a map tap also opens DebugBox with the tapped coordinates and the
            // current director, which may be null.
            lblSpeed.IsVisible = GlobalData.IsDebugMode;
            lblDistance.IsVisible = GlobalData.IsDebugMode;
            if (GlobalData.IsDebugMode)
            {
                mapMachine.MapClicked += (sender, e) =>
                {
                    UC.DebugBox.Show(RouteDirector, e.Point.Latitude, e.Point.Longitude);
                };

            }

            // The title follows the function the user came from; any other function leaves the
            // title unchanged.
            switch (GlobalData.CurrentFuction)
            {
                case GlobalData.Functions.DTC:
                    topBar.ScreenTitle = AppResources.DTCSearch_ScreenTitle;
                    break;
                case GlobalData.Functions.Report:
                    topBar.ScreenTitle = AppResources.Report_ScreenTitle;
                    break;
                case GlobalData.Functions.Search:
                    topBar.ScreenTitle = AppResources.MachineDetail_ScreeenTitle;
                    break;
                case GlobalData.Functions.Periodic:
                    topBar.ScreenTitle = AppResources.PeriodicServiceSearch_ScreenTitle;
                    break;
                case GlobalData.Functions.SurveyInput:
                    topBar.ScreenTitle = AppResources.Survey_ScreenTitle;
                    break;
                case GlobalData.Functions.Construction:
                    topBar.ScreenTitle = AppResources.Construction_ScreenTitle;
                    break;
                default:
                    break;
            }
            mapMachine.SelectedPinChanged += MapMachine_SelectedPinChanged;
            mapMachine.InfoWindowLongClicked += MapMachine_InfoWindowLongClicked;
            mapMachine.MapClicked += MapMachine_MapClicked;
        }

        /// <summary>
        /// Passes null sender and args, which btnExitNavigateClicked does not read.
        /// </summary>
        private void arriedEvent()
        {
            btnExitNavigateClicked(null, null);
        }

        /// <summary>
        /// The compass is shown whenever guidance runs, or when the map is rotated and the button
        /// is hidden. Otherwise it is hidden through the timer only on a change to north: bearing
        /// 30 then 0 with no director gives oldCameraBearing 30 and a hide, while repeated 0 events
        /// do nothing.
        /// </summary>
        private void MapMachine_CameraBearingChanged(object sender, CameraChangedEventArgs e)
        {
            if (RouteDirector != null || (mapMachine.CameraPosition.Bearing > 0 && !btnCompass.IsVisible))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    btnCompass.IsVisible = true;
                });
            }
            else
            {
                if (oldCameraBearing != 0 && mapMachine.CameraPosition.Bearing == 0 && btnCompass.IsVisible)
                {
                    HiddenCompassButton();
                }
            }

            // Counter-rotates the icon so it keeps pointing north; a bearing of 90 gives a
            // rotation of -90.
            btnCompass.Rotation = -mapMachine.CameraPosition.Bearing;
            oldCameraBearing = mapMachine.CameraPosition.Bearing;
        }

        /// <summary>
        /// The copied text always describes the page's Machine, which is the only pin this page
        /// adds. SetTextAsync is not awaited, so the notice appears as soon as the copy starts.
        /// </summary>
        private void MapMachine_InfoWindowLongClicked(object sender, Xamarin.Forms.GoogleMaps.InfoWindowLongClickedEventArgs e)
        {
            string tag = e.Pin.Tag as string;
            string content = Utility.GetMachineInformationOnMap(Machine);
            Clipboard.SetTextAsync(content);

            MainPage.Shared.ShowMessageNotice(AppResources.ClipBoard_Copy_Msg);
        }

        /// <summary>
        /// Stops any pending timer before making a new one, so only the latest request hides the
        /// button; the elapsed handler hides it on the main thread and stops its own timer.
        /// </summary>
        private void HiddenCompassButton()
        {
            if (tmr != null)
            {
                tmr.Stop();
                tmr = null;
            }

            tmr = new TimerBase();
            tmr.ElasedEvent += (se, ev) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    btnCompass.IsVisible = false;
                });
                tmr.Stop();
            };
            tmr.Start("CompassTimer", 0, 0);
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        /// Sets the camera the map opens with: the machine's IDO and Keido as latitude and
        /// longitude, zoom 15, bearing and tilt 0. A null Machine leaves the map's default camera.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            Machine = InputParameter as Models.Machine;
            if (Machine != null)
            {
                Xamarin.Forms.GoogleMaps.CameraUpdate position = new CameraUpdate(new CameraPosition(new Position(Machine.IDO, Machine.Keido), 15d, 0, 0));
                mapMachine.InitialCameraUpdate = position;
            }
        }

        public override void OnAppeared()
        {
            base.OnAppeared();
        }

        /// <summary>
        /// Repeats the camera setup, then MoveToRegion with the 80 m radius replaces the zoom-15
        /// view. Machine is read again from InputParameter, so a new parameter moves the map to the
        /// new machine.
        /// </summary>
        public override void OnLoadData()
        {
            base.OnLoadData();

            Machine = InputParameter as Models.Machine;
            Xamarin.Forms.GoogleMaps.CameraUpdate position = new CameraUpdate(new CameraPosition(new Position(Machine.IDO, Machine.Keido), 15d, 0, 0));
            mapMachine.InitialCameraUpdate = position;

            mapMachine.MoveCamera(position);
            MapSpan span = MapSpan.FromCenterAndRadius(new Position(Machine.IDO, Machine.Keido), Distance.FromMeters(CON_InitZoom));
            mapMachine.MoveToRegion(span);
            // Machines holds only this machine, and Pins is cleared first so the page never shows
            // a stale pin.
            mapMachine.Machines = new System.Collections.ObjectModel.ObservableCollection<object> { Machine };

            mapMachine.Pins.Clear();
            // Update when change machine
            var icStream = Utility.GetMachineIconWithAlertByLevel(Machine.IconType, Machine.AlertLevelM);
            // When no icon stream is returned, no pin is added and the map stays empty; Anchor
            // 0.5, 0.5 centres the icon on the position.
            if (icStream != null)
            {
                Pin pin = new Pin()
                {
                    Type = PinType.Place,
                    Icon = BitmapDescriptorFactory.FromStream(icStream),

                    Tag = Machine.SerialNumber,
                    Label = Machine.SerialNumber.ToString(),
                    Address = Machine.LatestLocation,

                    Position = new Position(Machine.IDO, Machine.Keido),
                    Anchor = new Point(0.5, 0.5)
                };
                mapMachine.Pins.Add(pin);
            }

            // Gives the route bar its destination; RouteClickedEvent and DeviateGuide refuse to
            // search while CurrentMachine is null.
            grdRouteTop.CurrentMachine = Machine;
            grdRouteTop.IsVisible = true;
        }

        /// <summary>
        /// Teardown runs as async void: base.OnDisposeData runs only after the director's Stop
        /// completes. The director is stopped before its events are unhooked, and the pending
        /// search is cancelled before the field is cleared.
        /// </summary>
        public override async void OnDisposeData()
        {
            if (tmr != null)
            {
                tmr.Stop();
                tmr = null;
            }

            if (RouteDirector != null)
            {
                await RouteDirector.Stop();
                RouteDirector.StateChangedEvent -= new Action(RouteStageChanged);
                RouteDirector.DeviateGuideEvent -= new Action(DeviateGuide);
                RouteDirector = null;
            }

            if (googelService != null)
            {
                googelService.Cancel();
                googelService = null;
            }

            mapMachine.SelectedPinChanged -= MapMachine_SelectedPinChanged;

            mapMachine.InfoWindowLongClicked -= MapMachine_InfoWindowLongClicked;

            mapMachine.CameraBearingChanged -= MapMachine_CameraBearingChanged;

            if (grdRouteTop != null)
            {
                grdRouteTop.ArrivedEvent -= this.arriedEvent;
            }

            base.OnDisposeData();
        }

        /// <summary>
        /// Guidance is paused while the app sleeps and resumed with it; without a director both
        /// handlers only call the base.
        /// </summary>
        public override void OnSleep()
        {
            base.OnSleep();
            if (RouteDirector != null)
            {
                RouteDirector.Pause();
            }

        }

        public override void OnResume()
        {
            base.OnResume();
            if (RouteDirector != null)
            {
                RouteDirector.Resume();
            }
        }

        /// <summary>
        /// Recentres on the machine at the current zoom, resetting bearing and tilt to 0.
        /// </summary>
        private async void MoveToMachineClickedEvent(object sender, System.EventArgs e)
        {
            CameraUpdate position = new CameraUpdate(new CameraPosition(new Position(Machine.IDO, Machine.Keido), mapMachine.CameraPosition.Zoom, 0, 0));
            await mapMachine.AnimateCamera(position, TimeSpan.FromMilliseconds(CON_CameraAnimationDuration));
        }

        /// <summary>
        /// Returns early when the location service check fails. During guidance it only makes the
        /// director follow the user again; otherwise it pans to the current position.
        /// </summary>
        private async void MyLocationClickedEvent(object sender, System.EventArgs e)
        {
            CyvoBex.Commons.Log.WriteAction(CyvoBex.Commons.Log.ActionName.Method, "MyLocationClickedEvent");
            if (!await Utility.CheckLocationServiceAsync())
            {
                return;
            }
            mapMachine.MyLocationEnabled = false;
            mapMachine.MyLocationEnabled = true;
            if (RouteDirector != null)
            {
                RouteDirector.IsFollowCurrentLocation = true;
                RouteDirector.UpdateState();
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        IGeolocator locator = CrossGeolocator.Current;
                        locator.DesiredAccuracy = 100;

                        // Waits up to 2 seconds without requesting heading; in debug mode the
                        // result is replaced by DebugSettings coordinates, and a null position or
                        // any exception shows the GPS-disabled message.
                        Plugin.Geolocator.Abstractions.Position position = await locator.GetPositionAsync(new TimeSpan(0, 0, 2), null, false);

                        if (GlobalData.IsDebugMode)
                        {
                            position = new Plugin.Geolocator.Abstractions.Position(DebugSettings.Latitude, DebugSettings.Longitude);
                        }

                        if (position != null)
                        {
                            CameraUpdate positionCurrent = new CameraUpdate(new CameraPosition(new Position(position.Latitude, position.Longitude), mapMachine.CameraPosition.Zoom, 0, 0));
                            await mapMachine.AnimateCamera(positionCurrent, TimeSpan.FromMilliseconds(CON_CameraAnimationDuration));
                        }
                        else
                        {
                            MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                        }
                    }
                    catch
                    {
                        MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                    }
                });
            }

        }

        /// <summary>
        /// With a director, toggles north mode, makes the director follow the user and swaps the
        /// icon to match. Without one, animates to bearing and tilt 0 in 500 ms, and the resulting
        /// bearing change lets MapMachine_CameraBearingChanged hide the button.
        /// </summary>
        private void CompassClickedEvent(object sender, System.EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (RouteDirector != null)
                    {
                        RouteDirector.IsNorthMode = !RouteDirector.IsNorthMode;
                        RouteDirector.IsFollowCurrentLocation = true;
                        RouteDirector.UpdateState();
                        if (RouteDirector.IsNorthMode)
                            btnCompass.ImageSource = "NorthCompass.png";
                        else
                            btnCompass.ImageSource = "compass.png";
                    }
                    else
                    {
                        CameraUpdate positionNorth = new CameraUpdate(new CameraPosition(mapMachine.CameraPosition.Target, mapMachine.CameraPosition.Zoom, 0, 0));
                        await mapMachine.AnimateCamera(positionNorth, TimeSpan.FromMilliseconds(500));
                    }
                }
                catch
                {
                    MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                }
            });
        }

        /// <summary>
        /// Clears the drawn route and picks the list for the given type; any type other than Car or
        /// Walk, or a mode with no results, leaves RouteNavigating null and shows the no-route
        /// message.
        /// </summary>
        public void RouteTypeChanged(object sender, MapActionBar.RouteType routeType)
        {
            Log.WriteAction(Log.ActionName.Method, "RouteTypeChanged");
            this.mapMachine.Polylines.Clear();
            this.RouteNavigating = null;

            stkRouteBottom.IsVisible = false;
            IsShowingRoute = false;
            switch (routeType)
            {
                case MapActionBar.RouteType.Car:
                    RouteNavigating = RoutesCar;
                    break;
                case MapActionBar.RouteType.Walk:
                    RouteNavigating = RoutesWalk;
                    break;
            }
            if (RouteNavigating != null)
            {
                // The label shows the first route's distance and duration on two lines, while the
                // loop draws every line of every route in the list.
                lblTravelTime.Text = string.Format("{0}\n{1}", RouteNavigating[0].DistanceDesc, RouteNavigating[0].DurationDesc);

                foreach (var route in RouteNavigating)
                {
                    for (int i = 0; i < route.Line.Count; i++)
                    {
                        mapMachine.Polylines.Add(route.Line[i]);
                    }
                }
                // The pre-navigation buttons are shown: exit route and start navigate, with exit
                // navigate hidden.
                IsShowingRoute = true;

                btnExitRoute.IsVisible = true;
                btnStartNavigate.IsVisible = true;
                btnExitNavigate.IsVisible = false;

                stkRouteBottom.IsVisible = true;
            }
            else
            {
                lblTravelTime.Text = "";
                MessageBox.Show("", AppResources.UC_MapView_No_Route, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
            }
        }

        /// <summary>
        /// Clears any current route first, then searches from the current position to the machine
        /// on the main thread. Interaction is disabled during the position lookup and re-enabled on
        /// every exit path, including right after SearchRoute returns.
        /// </summary>
        private void RouteClickedEvent(object sender, System.EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "RouteClickedEvent");

            grdRouteTop.CurrentRouteTo = null;

            btnExitRouteClicked(null, null);

            Device.BeginInvokeOnMainThread(async () =>
            {
                this.mapMachine.Polylines.Clear();
                try
                {
                    MainPage.Shared.SetEnableInteraction(false);

                    if (!await Utility.CheckLocationServiceAsync())
                    {
                        MainPage.Shared.SetEnableInteraction(true);
                        return;
                    }

                    mapMachine.MyLocationEnabled = false;
                    mapMachine.MyLocationEnabled = true;

                    IGeolocator locator = CrossGeolocator.Current;
                    locator.DesiredAccuracy = 100;

                    // Waits up to 10 seconds and requests heading; debug mode replaces the result
                    // with DebugSettings coordinates.
                    Plugin.Geolocator.Abstractions.Position position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10), null, true);

                    if (GlobalData.IsDebugMode)
                    {
                        position = new Plugin.Geolocator.Abstractions.Position(DebugSettings.Latitude, DebugSettings.Longitude);
                    }

                    if (position != null && grdRouteTop.CurrentMachine != null)
                    {
                        grdRouteTop.IsVisible = true;
                        stkRouteBottom.IsVisible = false;
                        IsShowingRoute = true;
                        IsFullScreen = false;

                        // Only a driving search is made; GoogleDirectionCallback reads both
                        // CarRoutes and WalkRoutes from this one service.
                        googelService = new GoogleDirectionService()
                        {
                            Tag = MapActionBar.RouteType.Car
                        };
                        googelService.SearchRoute(GoogleDirectionCallback, position.Latitude, position.Longitude, Machine.IDO, Machine.Keido, GoogleDirectionService.RouteMode.driving);
                        googleMapApiLog = new GoogleMapApiLog();
                        googleMapApiLog.LogSearchRouter(delegate (ServiceBase sv, ErrorCode errorCode, object returnObject)
                        {
                        });
                    }
                    else
                    {
                        MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                    }
                    MainPage.Shared.SetEnableInteraction(true);
                }
                catch
                {
                    MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                    MainPage.Shared.SetEnableInteraction(true);
                }
            });
        }

        /// <summary>
        /// Acts only when the search succeeded and returned true; any other result leaves the
        /// cleared screen as it is. Each mode stores its routes, sets its availability flag and
        /// shows its first route's distance, or shows "ー" when absent.
        /// </summary>
        private void GoogleDirectionCallback(ServiceBase sender, ErrorCode errorCode, object returnObject)
        {
            if (errorCode == ErrorCode.OK && (bool)returnObject)
            {
                if (googelService.CarRoutes != null)
                {
                    RoutesCar = googelService.CarRoutes;
                    grdRouteTop.IsHaveCarRoute = true;
                    grdRouteTop.CarDistance = googelService.CarRoutes[0].DistanceDesc;
                    grdRouteTop.CurrentRouteTo = grdRouteTop.CurrentMachine;
                }
                else
                {
                    RoutesCar = null;
                    grdRouteTop.IsHaveCarRoute = false;
                    grdRouteTop.CarDistance = "ー";
                }
                if (googelService.WalkRoutes != null)
                {
                    RoutesWalk = googelService.WalkRoutes;
                    grdRouteTop.IsHaveWalkRoute = true;
                    grdRouteTop.WalkDistance = googelService.WalkRoutes[0].DistanceDesc;
                    grdRouteTop.CurrentRouteTo = grdRouteTop.CurrentMachine;
                }
                else
                {
                    RoutesWalk = null;
                    grdRouteTop.IsHaveWalkRoute = false;
                    grdRouteTop.WalkDistance = "ー";
                }
                grdRouteTop.arried = false;

                // Outside navigation, car is preferred and walk is the fallback. When the bar
                // already has that type, RouteTypeChanged runs directly; otherwise only
                // CurrentRouteType is set. With no car and no walk route, Walk is chosen and
                // RouteTypeChanged finds RoutesWalk null.
                if (!inNavigate)
                {
                    MapActionBar.RouteType selectedRouteType;

                    if (grdRouteTop.IsHaveCarRoute)
                        selectedRouteType = MapActionBar.RouteType.Car;
                    else
                        selectedRouteType = MapActionBar.RouteType.Walk;

                    if (grdRouteTop.CurrentRouteType == selectedRouteType)
                        RouteTypeChanged(null, selectedRouteType);
                    else
                        grdRouteTop.CurrentRouteType = selectedRouteType;

                    DirectionSearchTime = DateTime.Now;
                }
                else
                {
                    // During navigation this is a reroute: the current type is redrawn and
                    // guidance is rebuilt on the new first route.
                    RouteTypeChanged(null, grdRouteTop.CurrentRouteType);

                    ReStartNavigate();
                }
            }
        }

        /// <summary>
        /// While a route is shown, a tap on the map hides the top and bottom bars (full screen) or
        /// brings them back.
        /// </summary>
        private async void MapMachine_MapClicked(object sender, MapClickedEventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "MapMachine_MapClicked");
            if (IsShowingRoute)
            {
                if (IsFullScreen)
                {
                    // The areas are made visible at opacity 0, then after 50 ms placed just
                    // off-screen (top above 0, bottom below Root's height), made opaque and slid
                    // in over 100 ms each, top first.
                    TopArea.Opacity = 0;
                    TopArea.IsVisible = true;
                    BottomArea.Opacity = 0;
                    BottomArea.IsVisible = true;
                    await Task.Delay(50);
                    BottomArea.Layout(new Rectangle(0, Root.Bounds.Height, BottomArea.Bounds.Width, BottomArea.Bounds.Height));
                    TopArea.Layout(new Rectangle(0, -TopArea.Bounds.Height, TopArea.Bounds.Width, TopArea.Bounds.Height));
                    TopArea.Opacity = 1;
                    BottomArea.Opacity = 1;

                    await TopArea.LayoutTo(new Rectangle(0, 0, TopArea.Bounds.Width, TopArea.Bounds.Height), 100);
                    await BottomArea.LayoutTo(new Rectangle(0, Root.Bounds.Height - BottomArea.Bounds.Height, BottomArea.Bounds.Width, BottomArea.Bounds.Height), 100);

                    IsFullScreen = false;
                }
                else
                {
                    // Slides the top area up by its own height (a 120-high area goes to y = -120)
                    // and the bottom area below Root, hiding each after its slide.
                    await TopArea.LayoutTo(new Rectangle(0, -TopArea.Bounds.Height, TopArea.Bounds.Width, TopArea.Bounds.Height), 100);
                    TopArea.Opacity = 0;
                    TopArea.IsVisible = false;
                    await BottomArea.LayoutTo(new Rectangle(0, Root.Bounds.Height, BottomArea.Bounds.Width, BottomArea.Bounds.Height), 100);
                    BottomArea.Opacity = 0;
                    BottomArea.IsVisible = false;

                    IsFullScreen = true;
                }
            }
        }

        /// <summary>
        /// When the pin selection is cleared and any route exists, the route bar's destination is
        /// restored to the machine.
        /// </summary>
        private void MapMachine_SelectedPinChanged(object sender, SelectedPinChangedEventArgs e)
        {
            if (this.mapMachine.SelectedPin == null)
            {
                if (grdRouteTop.IsHaveCarRoute || grdRouteTop.IsHaveWalkRoute)
                {
                    grdRouteTop.CurrentRouteTo = grdRouteTop.CurrentMachine;
                }
            }
        }

        /// <summary>
        /// Only Street and Hybrid alternate; any other current type switches to Street, and the new
        /// type is passed to Utility.UpdateMapTypeDisplay.
        /// </summary>
        private void btnMapType_Clicked(object sender, EventArgs e)
        {
            if (this.mapMachine != null)
            {
                if (this.mapMachine.MapType == MapType.Street)
                    this.mapMachine.MapType = MapType.Hybrid;
                else
                    this.mapMachine.MapType = MapType.Street;

                Utility.UpdateMapTypeDisplay(this.mapMachine.MapType);
            }
        }

        /// <summary>
        /// Resets all route state and clears the distance texts while keeping the route bar
        /// visible; RouteClickedEvent calls it before every new search.
        /// </summary>
        private void btnExitRouteClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnExitRouteClicked");

            this.mapMachine.Polylines.Clear();
            grdRouteTop.CurrentRouteTo = null;

            grdRouteTop.IsVisible = true;
            stkRouteBottom.IsVisible = false;
            IsShowingRoute = false;
            IsFullScreen = false;

            RouteNavigating = null;
            RoutesCar = null;
            RoutesWalk = null;

            grdRouteTop.CarDistance = "";
            grdRouteTop.TrainDistance = "";
            grdRouteTop.WalkDistance = "";

            if (RouteNavigating != null)
            {
                lblTravelTime.Text = string.Format("{0}\n{1}", RouteNavigating[0].DistanceDesc, RouteNavigating[0].DurationDesc);
            }

            grdRouteTop.CancelSpeech();
        }

        /// <summary>
        /// inNavigate is cleared before ShowMapButton so the queued button update shows the
        /// pre-navigation set. The director's events are unhooked before awaiting Stop. The route
        /// lines stay drawn, so navigation can be started again.
        /// </summary>
        private async void btnExitNavigateClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnExitNavigateClicked");
            this.inNavigate = false;

            this.grdRouteTop.HideRouteGuide();

            ShowMapButton();

            this.mapMachine.IsEnabled = true;
            this.lockImage.IsVisible = false;
            if (this.RouteDirector != null)
            {
                this.RouteDirector.StateChangedEvent -= new Action(this.RouteStageChanged);
                this.RouteDirector.DeviateGuideEvent -= new Action(DeviateGuide);
                await RouteDirector.Stop();
                this.RouteDirector = null;
                btnCompass.ImageSource = "compass.png";
            }
            // Checks IsEnabled, not IsVisible, before starting the hide timer at bearing 0.
            if (mapMachine.CameraPosition.Bearing == 0 && btnCompass.IsEnabled)
            {
                HiddenCompassButton();
            }

            // Returns the camera to the machine with bearing 0, reusing the zoom and tilt saved at
            // navigation start.
            await mapMachine.AnimateCamera(
                cameraUpdate: new CameraUpdate(
                    new CameraPosition(
                        new Position(
                            Machine.IDO, Machine.Keido),
                        OldCamera == null ? 1 : OldCamera.Zoom,
                        0,
                        OldCamera == null ? 0 : OldCamera.Tilt)),
                    duration: TimeSpan.FromMilliseconds(CON_CameraAnimationDuration));

            grdRouteTop.CancelSpeech();
        }

        /// <summary>
        /// Shows the lock warning with the speed threshold, then sets inNavigate before checking
        /// the route. Navigation needs a first route whose first step has at least two positions,
        /// and nothing starts while the geolocator is already listening.
        /// </summary>
        private async void btnStartNavigateClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnStartNavigateClicked");

            googleMapApiLog = new GoogleMapApiLog();
            googleMapApiLog.LogRouterDirection(delegate (ServiceBase sv, ErrorCode errorCode, object returnObject)
            {
            });

            this.grdRouteTop.ResetTextForSpeech();
            grdRouteTop.arried = false;

            MessageBox.Show("", String.Format(AppResources.Route_lock_screen_warning, GlobalData.routeGuidanceLockSpeed), MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);

            inNavigate = true;

            if (this.RouteNavigating != null && this.RouteNavigating[0].Steps.Count > 0 &&
                    this.RouteNavigating[0].Steps[0].Positions.Count >= 2)
            {
                if (CrossGeolocator.Current.IsListening)
                {
                    return;
                }

                ShowMapButton();
                OldCamera = mapMachine.CameraPosition;
                RouteDirector = new RouteDirector(mapMachine, btnMyLocation, RouteNavigating[0], grdRouteTop.CurrentRouteType, DirectionSearchTime);
                // Start is awaited before RouteStageChanged fills the guide once; the events are
                // subscribed afterwards for later updates.
                await RouteDirector.Start();

                RouteStageChanged();

                RouteDirector.StateChangedEvent += new Action(this.RouteStageChanged);
                RouteDirector.DeviateGuideEvent += new Action(DeviateGuide);

                btnCompass.IsVisible = true;
                btnCompass.ImageSource = "NorthCompass.png";
            }
        }

        /// <summary>
        /// At or above GlobalData.routeGuidanceLockSpeed km/h the map is disabled, the lock image
        /// shown and following forced, once per crossing thanks to isLocked. With a threshold of
        /// 10, 12 km/h locks and 8 km/h unlocks.
        /// </summary>
        private void LockScreenBySpeed()
        {
            if (this.RouteDirector.CurrentSpeedByKmHour >= GlobalData.routeGuidanceLockSpeed)
            {
                if (isLocked)
                    return;

                this.mapMachine.IsEnabled = false;
                this.lockImage.IsVisible = true;
                if (!RouteDirector.IsFollowCurrentLocation)
                {
                    RouteDirector.IsFollowCurrentLocation = true;
                    RouteDirector.UpdateState();
                }
                isLocked = true;
            }
            else
            {
                this.mapMachine.IsEnabled = true;
                this.lockImage.IsVisible = false;
                isLocked = false;
            }
        }

        /// <summary>
        /// Runs on every director state change and needs a non-null RouteDirector. The guide switch
        /// distance is 500 above 60 km/h and 300 otherwise, so 72 km/h gives 500.
        /// </summary>
        private void RouteStageChanged()
        {
            double screenChangeDistance = this.RouteDirector.CurrentSpeedByKmHour > 60 ? 500 : 300;
            this.grdRouteTop.ShowRouteGuide(this.RouteDirector.CurrentGuideText,
                    this.RouteDirector.RemainDistanceToEndStep, this.RouteDirector.CurrentManeuver, this.RouteDirector.RouteGuideRemain, this.RouteDirector.CurrentRemainDistanceMeter, this.RouteDirector.RemainDistanceToEndStepByMeter, screenChangeDistance);

            this.lblTravelTime.Text = this.RouteDirector.RemainDistance + "\n" + this.RouteDirector.RemainDuration;

            // "0.0#" keeps one or two decimals: 12.345 shows "12.35km/h" and 12 shows "12.0km/h".
            this.lblSpeed.Text = this.RouteDirector.CurrentSpeedByKmHour.ToString("0.0#") + "km/h";
            this.lblDistance.Text = this.RouteDirector.DistanceToCurrentStep.ToString("0.0#") + " m";
            LockScreenBySpeed();

        }

        /// <summary>
        /// Mirrored into grdRouteTop; turning speech off also cancels anything being spoken.
        /// </summary>
        private bool isEnableSpeak = true;
        private void btnSpeakClicked(object sender, EventArgs e)
        {
            isEnableSpeak = !isEnableSpeak;
            grdRouteTop.isEnableSpeak = isEnableSpeak;
            if (!isEnableSpeak)
            {
                btnSpeaker.ImageSource = "speaker_off.png";
                grdRouteTop.CancelSpeech();
            }
            else
            {
                btnSpeaker.ImageSource = "speaker_on.png";
            }
        }


        /// <summary>
        /// Handles leaving the route: clears the guide, saves north mode and discards the director,
        /// then searches again from the current position. inNavigate stays true, so the callback
        /// calls ReStartNavigate.
        /// </summary>
        private async void DeviateGuide()
        {
            this.grdRouteTop.CancelSpeech();
            this.grdRouteTop.ResetTextForSpeech();
            grdRouteTop.arried = false;
            this.grdRouteTop.HideRouteGuide();

            if (RouteDirector != null)
            {
                this.isInNorthMode = RouteDirector.IsNorthMode;
                this.RouteDirector.StateChangedEvent -= new Action(this.RouteStageChanged);
                this.RouteDirector.DeviateGuideEvent -= new Action(DeviateGuide);
                await RouteDirector.Stop();
                this.RouteDirector = null;
            }


            this.mapMachine.Polylines.Clear();

            try
            {
                MainPage.Shared.SetEnableInteraction(false);

                if (!await Utility.CheckLocationServiceAsync())
                {
                    MainPage.Shared.SetEnableInteraction(true);
                    return;
                }

                mapMachine.MyLocationEnabled = false;
                mapMachine.MyLocationEnabled = true;

                IGeolocator locator = CrossGeolocator.Current;
                locator.DesiredAccuracy = 100;

                Plugin.Geolocator.Abstractions.Position position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10), null, true);

                if (GlobalData.IsDebugMode)
                {
                    // Debug mode shifts the debug coordinates by 0.01 degrees of latitude and
                    // longitude on each deviation, so each reroute starts from a new point.
                    DebugSettings.Latitude = DebugSettings.Latitude + 0.01;
                    DebugSettings.Longitude = DebugSettings.Longitude + 0.01;
                    position = new Plugin.Geolocator.Abstractions.Position(DebugSettings.Latitude, DebugSettings.Longitude);
                }

                if (position != null && grdRouteTop.CurrentMachine != null)
                {
                    grdRouteTop.IsVisible = true;
                    stkRouteBottom.IsVisible = false;
                    IsShowingRoute = true;
                    IsFullScreen = false;

                    googelService = new GoogleDirectionService()
                    {
                        Tag = MapActionBar.RouteType.Car
                    };
                    googelService.SearchRoute(GoogleDirectionCallback, position.Latitude, position.Longitude, Machine.IDO, Machine.Keido, GoogleDirectionService.RouteMode.driving);
                    googleMapApiLog = new GoogleMapApiLog();
                    googleMapApiLog.LogSearchRouter(delegate (ServiceBase sv, ErrorCode errorCode, object returnObject)
                    {
                    });
                }
                else
                {
                    // Without a position or destination, navigation is ended instead of retried.
                    MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                    btnExitNavigateClicked(null, null);
                }
                MainPage.Shared.SetEnableInteraction(true);
            }
            catch
            {
                MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                MainPage.Shared.SetEnableInteraction(true);
            }
        }

        /// <summary>
        /// Like btnStartNavigateClicked but with no warning and a null search time; the saved north
        /// mode is set before Start, and debug mode starts automatic navigation. A null
        /// RouteNavigating ends navigation, while a route with too few positions leaves guidance
        /// stopped.
        /// </summary>
        private async void ReStartNavigate()
        {

            Log.WriteAction(Log.ActionName.Method, "ReStartNavigate");

            googleMapApiLog = new GoogleMapApiLog();
            googleMapApiLog.LogRouterDirection(delegate (ServiceBase sv, ErrorCode errorCode, object returnObject)
            {
            });

            if (RouteNavigating != null)
            {
                if (this.RouteNavigating[0].Steps.Count > 0 &&
                      this.RouteNavigating[0].Steps[0].Positions.Count >= 2)
                {
                    if (CrossGeolocator.Current.IsListening)
                    {
                        return;
                    }

                    ShowMapButton();

                    OldCamera = mapMachine.CameraPosition;
                    RouteDirector = new RouteDirector(mapMachine, btnMyLocation, RouteNavigating[0], grdRouteTop.CurrentRouteType, null);
                    RouteDirector.IsNorthMode = this.isInNorthMode;
                    await RouteDirector.Start();

                    this.RouteStageChanged();

                    RouteDirector.StateChangedEvent += new Action(this.RouteStageChanged);
                    RouteDirector.DeviateGuideEvent += new Action(DeviateGuide);
                    if (GlobalData.IsDebugMode)
                    {
                        RouteDirector.StartAutoNavigation();
                    }
                }
            }
            else
            {
                btnExitNavigateClicked(null, null);
            }
        }

        /// <summary>
        /// Runs on the main thread and reads inNavigate when the queued action executes, so callers
        /// set inNavigate first. During navigation btnMyLocation is hidden but still given the
        /// navigation icon; the same button is passed to each RouteDirector.
        /// </summary>
        private void ShowMapButton()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (inNavigate)
                {
                    btnExitRoute.IsVisible = false;
                    btnStartNavigate.IsVisible = false;
                    btnExitNavigate.IsVisible = true;

                    btnMapType.IsVisible = false;
                    btnSpeaker.IsVisible = true;
                    btnMyLocation.IsVisible = false;
                    btnMyLocation.ImageSource = "current_navigation_button.png";
                    btnMoveToMachine.IsVisible = false;
                }
                else
                {
                    btnExitRoute.IsVisible = true;
                    btnStartNavigate.IsVisible = true;
                    btnExitNavigate.IsVisible = false;

                    btnMapType.IsVisible = true;
                    btnSpeaker.IsVisible = false;
                    btnMyLocation.ImageSource = "my_location_button.png";
                    btnMyLocation.IsVisible = true;
                    btnMoveToMachine.IsVisible = true;
                }
            });
        }
    }
}
