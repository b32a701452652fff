/*
 * Drives the map screen's navigation controls: centring on the device position, resetting the
 * compass, sliding the quick machine list in and out, jumping to a chosen machine, and starting,
 * stopping and restarting turn-by-turn guidance. Guidance runs through the RouteDirector field.
 * btnStartNavigateClicked and ReStartNavigate create it from RouteNavigating[0] and subscribe
 * RouteStageChanged and DeviateGuide to its events. btnExitNavigateClicked and DeviateGuide
 * unsubscribe, stop it and set it to null. The inNavigate flag decides which button set
 * ShowMapButton displays, and OldCamera keeps the view from before guidance so it can be brought
 * back on exit.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Resources;
using CyvoBex.Services;
using Plugin.Geolocator;
using Zenvilix.Libs.Controllers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC
{
    public partial class MapView : UCBase
    {
        /// <summary>
        /// When a route is being guided, this hands following back to RouteDirector. Otherwise it
        /// reads one position fix and animates the camera there, keeping the current zoom and
        /// resetting bearing and tilt to 0.
        /// </summary>
        private async void MyLocationClickedEvent(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "MyLocationClickedEvent");

            if (!await Utility.CheckLocationServiceAsync())
                return;

            // Setting the property false and then true means a change is always raised, even when
            // the layer was already on.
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
                        var locator = CrossGeolocator.Current;
                        locator.DesiredAccuracy = 100;
                        // The fix waits at most 2 seconds. A timeout or any other exception is
                        // caught below and shows the same GPS-disabled message as a null position.
                        var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(2));

                        #region Test DEBUG Use
                        if (GlobalData.IsDebugMode)
                        {
                            // In debug mode the real fix is replaced by the fixed DebugSettings
                            // coordinates, so the null branch below is never taken.
                            position = new Plugin.Geolocator.Abstractions.Position(DebugSettings.Latitude, DebugSettings.Longitude);
                        }
                        #endregion 
                        if (position != null)
                        {
                            var camera = new CameraUpdate(new CameraPosition(new Xamarin.Forms.GoogleMaps.Position(position.Latitude, position.Longitude), mapMachine.CameraPosition.Zoom, 0, 0));
                            await mapMachine.AnimateCamera(camera, TimeSpan.FromMilliseconds(CON_CameraAnimationDuration));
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
        /// During guidance this toggles north-up mode and turns following back on. The button image
        /// shows the new mode: NorthCompass.png when north mode is on, compass.png when it is off.
        /// Without guidance it only rotates the camera back to bearing 0 and tilt 0 around the
        /// current target, over 500 ms.
        /// </summary>
        private void CompassClickedEvent(object sender, EventArgs e)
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
                        var camera = new CameraUpdate(new CameraPosition(mapMachine.CameraPosition.Target, mapMachine.CameraPosition.Zoom, 0, 0));
                        await mapMachine.AnimateCamera(camera, TimeSpan.FromMilliseconds(500));
                    }
                }
                catch
                {
                    MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                }
            });
        }

        #region QuickMachineList

        /// <summary>
        /// Slides the list up from the bottom edge. Example: root height 800 and container height
        /// 300 put it first at y = 720 (30 visible plus the 50 bottom margin), then animate it to y
        /// = 450 over 200 ms.
        /// </summary>
        private async void btnMachineListShowClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnMachineListShowClicked");

            if (!grdMachineListContainer.IsVisible)
            {
                // The container is shown at opacity 0 and given 50 ms to be measured, so
                // Bounds.Height is real before the start position is set. Without this the first
                // frame would flash at its default spot.
                grdMachineListContainer.Opacity = 0;
                grdMachineListContainer.IsVisible = true;
                
                await System.Threading.Tasks.Task.Delay(50);
                grdMachineListContainer.Layout(new Rectangle(0, grdRoot.Bounds.Height - 30 - 50, grdMachineListContainer.Bounds.Width, grdMachineListContainer.Bounds.Height)); 
                grdMachineListContainer.Opacity = 1;

                await grdMachineListContainer.LayoutTo(new Rectangle(0, grdRoot.Bounds.Height - grdMachineListContainer.Bounds.Height - 50, grdMachineListContainer.Bounds.Width, grdMachineListContainer.Bounds.Height), 200, null);

                btnShowMachineList.IsVisible = false;
            }
        }

        /// <summary>
        /// Public so other code can close the list. Reverses the show animation back to the y =
        /// root height - 80 rest position over 250 ms, and only after that makes the container
        /// invisible and transparent.
        /// </summary>
        public async void btnMachineListCloseClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnMachineListCloseClicked");

            if (grdMachineListContainer.IsVisible)
            {
                // The show button comes back before the slide starts, so it is visible while the
                // list moves down.
                btnShowMachineList.IsVisible = true;
                await grdMachineListContainer.LayoutTo(new Rectangle(0, grdRoot.Bounds.Height - 30 - 50 , grdMachineListContainer.Bounds.Width, grdMachineListContainer.Bounds.Height), 250, null);

                grdMachineListContainer.Opacity = 0;
                grdMachineListContainer.IsVisible = false;
            }
        }

        /// <summary>
        /// A machine counts as having no location only when IDO and Keido are both 0. For example
        /// (0, 139.7) still moves the map. Clearing SelectedPin closes any open pin after the move.
        /// </summary>
        private void Handle_RowSelectedEvent(object sender, object item)
        {
            var machine = (Machine)item;
            if (machine.IDO != 0 || machine.Keido != 0)
            {
                MoveTo(machine);
                this.GoogleMap.SelectedPin = null;
            }
            else
            {
                MessageBox.Show("", AppResources.UC_MapView_Machine_No_Location, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
            }
        }

        private void MachineList_Tapped(object sender, EventArgs e)
        {
            // Does the same as Handle_RowSelectedEvent, but reads the machine from the tapped
            // row's BindingContext instead of from the event argument.
            var machine = (Machine)(sender as RStackLayout).BindingContext;
            if (machine.IDO != 0 || machine.Keido != 0)
            {
                MoveTo(machine);
                this.GoogleMap.SelectedPin = null;
            }
            else
            {
                MessageBox.Show("", AppResources.UC_MapView_Machine_No_Location, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
            }
        }

        private void btnDetailClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnDetailClicked");

            // The button's Tag must hold a boxed double serial number, since the unboxing cast
            // accepts nothing else. A serial with no matching machine opens no page.
            var sernderBtn = (sender as RButton);
            var machine = SearchBySerialNumber((double)sernderBtn.Tag);
            if (machine != null)
                MainPage.Shared.Show("MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, machine);
        }

        private void btnDTCClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnDTCClicked");

            var sernderBtn = (sender as RButton);
            // Uses the same Tag lookup as btnDetailClicked and passes the machine to the DTC
            // search page.
            var machine = SearchBySerialNumber((double)sernderBtn.Tag);
            if (machine != null)
                MainPage.Shared.Show("DTCSearchPage", MainPage.AnimationType.FaceInFaceOut, true, machine);
        }

        private void btnReportClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnReportClicked");

            var sernderBtn = (sender as RButton);
            // Uses the same Tag lookup and passes the machine to the report detail page.
            var machine = SearchBySerialNumber((double)sernderBtn.Tag);
            if (machine != null)
                MainPage.Shared.Show("ReportDetailPage", MainPage.AnimationType.FaceInFaceOut, true, machine);
        }
        #endregion

        /// <summary>
        /// Drops the planned route, not live guidance. It removes the drawn polylines, the
        /// destination and the RouteNavigating results, hides the bottom route panel, blanks the
        /// car, train and walk distances and stops any speech.
        /// </summary>
        private void btnExitRouteClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnExitRouteClicked");

            mapMachine.Polylines.Clear();
            ActionBar.CurrentRouteTo = null;
            stkRouteBottom.IsVisible = false;
            this.RouteNavigating = null;

            ActionBar.CarDistance = "";
            ActionBar.TrainDistance = "";
            ActionBar.WalkDistance = "";
            ActionBar.CancelSpeech();    //stop !!
        }

        /// <summary>
        /// Leaves guidance mode. DeviateGuide also calls it with null arguments when a re-route
        /// fails. Button visibility is restored first, then the director is stopped and detached,
        /// then the camera goes back to the destination.
        /// </summary>
        private async void btnExitNavigateClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnExitNavigateClicked");

            inNavigate = false;
            mapMachine.IsEnabled = true;
            lockImage.IsVisible = false;
            DrawCircle(false);
            ActionBar.HideRouteGuide();
            ShowMapButton();

            if (RouteDirector != null)
            {
                await RouteDirector.Stop();
                // Handlers are removed before the field is nulled, so a late event cannot reach
                // RouteStageChanged or DeviateGuide, which read RouteDirector.
                RouteDirector.StateChangedEvent -= RouteStageChanged;
                RouteDirector.DeviateGuideEvent -= DeviateGuide;
                RouteDirector = null;

                btnCompass.ImageSource = "compass.png";
            }

            //if still isSelectedCompass
            if (mapMachine.CameraPosition.Bearing == 0 && btnCompass.IsEnabled)
            {
                HideCompassButton();
            }

            if (ActionBar.CurrentRouteTo != null)
            {
                // The camera centres on the destination with the zoom and tilt saved in OldCamera
                // and bearing 0. If no camera was saved it falls back to zoom 1 and tilt 0.
                var camera = new CameraUpdate(new CameraPosition(new Xamarin.Forms.GoogleMaps.Position(ActionBar.CurrentRouteTo.IDO, ActionBar.CurrentRouteTo.Keido), OldCamera==null ? 1 : OldCamera.Zoom, 0, OldCamera == null ? 0 : OldCamera.Tilt));
                await mapMachine.AnimateCamera(camera, TimeSpan.FromMilliseconds(CON_CameraAnimationDuration));

            }

            if (RouteNavigating != null)
            {
                // The label goes back to the whole route's totals from the first result, in place
                // of the live remaining values that RouteStageChanged was writing.
                lblTravelTime.Text = RouteNavigating[0].DistanceDesc + "\n" + RouteNavigating[0].DurationDesc;
            }

            ActionBar.CancelSpeech();
        }

        /// <summary>
        /// The lock-screen warning is shown whatever happens next. Guidance only starts when a
        /// first route exists whose first step has at least two positions, and it is skipped when
        /// the geolocator is already listening.
        /// </summary>
        private async void btnStartNavigateClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnStartNavigateClicked");
            inNavigate = true;

            //start log
            googleMapApiLog = new GoogleMapApiLog();
            googleMapApiLog.LogRouterDirection((sv, errorCode, returnObject) =>
            {
                return;
            });
            ActionBar.ResetTextForSpeech(); //reset
            ActionBar.arried = false;

            MessageBox.Show("", string.Format(AppResources.Route_lock_screen_warning, GlobalData.routeGuidanceLockSpeed), MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);

            if (RouteNavigating != null && RouteNavigating[0].Steps.Count > 0 && RouteNavigating[0].Steps[0].Positions.Count >= 2)
            {
                if (CrossGeolocator.Current.IsListening)
                    return;

                ShowMapButton();

                // The camera from before guidance is kept here so btnExitNavigateClicked can
                // return to its zoom and tilt.
                OldCamera = mapMachine.CameraPosition;
                RouteDirector = new RouteDirector(mapMachine, btnMyLocation, RouteNavigating[0], ActionBar.CurrentRouteType, this.DirectionSearchTime);
                await RouteDirector.Start();
                // Called once by hand before subscribing, so the guide banner and labels are
                // filled straight away instead of waiting for the first state change.
                RouteStageChanged();
                RouteDirector.StateChangedEvent += RouteStageChanged;
                RouteDirector.DeviateGuideEvent += DeviateGuide;

                btnCompass.IsVisible = true;
                btnCompass.ImageSource = "NorthCompass.png";

                mapMachine.Circles.Clear();
            }
        }

        /// <summary>
        /// Runs on every RouteDirector state change. It pushes the director's current values to the
        /// action bar and labels, then applies speed-based screen locking.
        /// </summary>
        private void RouteStageChanged()
        {
            // The length of the turn bar depends on speed. Above 60 km/h it spans 500 m, and at 60
            // km/h or less it spans 300 m, so at 72 km/h the bar covers 500 m.
            double remainTurnBarTotalMeter = RouteDirector.CurrentSpeedByKmHour > 60 ? 500 : 300;

            ActionBar.ShowRouteGuide(this.RouteDirector.CurrentGuideText,
                                     this.RouteDirector.RemainDistanceToEndStep,
                                     this.RouteDirector.CurrentManeuver,
                                     this.RouteDirector.RouteGuideRemain,
                                     this.RouteDirector.CurrentRemainDistanceMeter,
                                     this.RouteDirector.RemainDistanceToEndStepByMeter,
                                     remainTurnBarTotalMeter);

            lblTravelTime.Text = this.RouteDirector.RemainDistance + "\n" + this.RouteDirector.RemainDuration;
            lblSpeed.Text = this.RouteDirector.CurrentSpeedByKmHour.ToString() +"km/h";

            LockScreenBySpeed();
        }

        /// <summary>
        /// Keeps the page flag and ActionBar.isEnableSpeak in step. Turning speech off also cuts
        /// off any announcement already playing.
        /// </summary>
        private void btnSpeakClicked(object sender, EventArgs e)
        {
            isEnableSpeak = !isEnableSpeak;
            ActionBar.isEnableSpeak = isEnableSpeak;
            if (!isEnableSpeak)
            {
                btnSpeaker.ImageSource = "speaker_off.png";
                ActionBar.CancelSpeech();
            }
            else
            {
                btnSpeaker.ImageSource = "speaker_on.png";
            }
        }

        /// <summary>
        /// Handles leaving the route. It saves north mode into isInNorthMode, then detaches and
        /// stops the director, and then requests a new driving route from the current fix to
        /// destinationMachine. The result goes to GoogleDirectionCallback.
        /// </summary>
        async void  DeviateGuide()
        {
            ActionBar.CancelSpeech();
            ActionBar.HideRouteGuide();

            //stop
            if (RouteDirector != null)
            {
                isInNorthMode = RouteDirector.IsNorthMode;
                RouteDirector.StateChangedEvent -= RouteStageChanged;
                RouteDirector.DeviateGuideEvent -= DeviateGuide;
                await RouteDirector.Stop();
                RouteDirector = null;
            }

            mapMachine.Polylines.Clear();

            if (ActionBar != null && destinationMachine != null)
            {
                ClearRouterStage();


                // inNavigate is set back to true here because btnExitNavigateClicked clears it.
                // That method is called on the failure paths below.
                this.inNavigate = true;
                this.ActionBar.CurrentMachine = destinationMachine;
                mapMachine.Polylines.Clear();
                try
                {
                    // Interaction stays disabled while the search runs. Each exit path, including
                    // the location-service check and the catch, turns it back on.
                    MainPage.Shared.SetEnableInteraction(false); //starting

                    if (!await Utility.CheckLocationServiceAsync())
                    {
                        MainPage.Shared.SetEnableInteraction(true); //end
                        return;
                    }
                    mapMachine.MyLocationEnabled = false;
                    mapMachine.MyLocationEnabled = true;
                    var locator = CrossGeolocator.Current;
                    locator.DesiredAccuracy = 100;
                    // This fix allows 10 seconds, compared with 2 seconds in
                    // MyLocationClickedEvent, because a route search depends on having a position.
                    var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));

                    #region Test DEBUG Use
                    if (GlobalData.IsDebugMode)
                    {
                        // Each deviation in debug mode moves the simulated start by 0.01 degrees
                        // in latitude and longitude, so repeated re-routes begin from different
                        // points.
                        DebugSettings.Latitude += 0.01;
                        DebugSettings.Longitude += 0.01;
                        position = new Plugin.Geolocator.Abstractions.Position(DebugSettings.Latitude, DebugSettings.Longitude);
                    }
                    #endregion

                    if (position != null && ActionBar.CurrentMachine != null)
                    {
                        googelService = new GoogleDirectionService();
                        googelService.ShowLoadingIndicator = true;
                        googelService.Tag = MapActionBar.RouteType.Car;
                        // The search is tagged as a car route and asks for driving mode from the
                        // fix to the destination machine's IDO and Keido.
                        googelService.SearchRoute(this.GoogleDirectionCallback,
                                                    position.Latitude, position.Longitude,
                                                    ActionBar.CurrentMachine.IDO, ActionBar.CurrentMachine.Keido,
                                                    GoogleDirectionService.RouteMode.driving);

                        //start log
                        googleMapApiLog = new GoogleMapApiLog();
                        googleMapApiLog.LogSearchRouter((sv, errorCode, returnObject) =>
                        {
                            return;
                        });
                    }
                    else
                    {
                        // With no fix or no destination, guidance is fully exited before the GPS
                        // message appears.
                        btnExitNavigateClicked(null, null);
                        MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                    }
                    MainPage.Shared.SetEnableInteraction(true); //end
                }
                catch
                {
                    btnExitNavigateClicked(null, null);
                    MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                    MainPage.Shared.SetEnableInteraction(true); //end
                }
            }
        }

        /// <summary>
        /// Starts guidance again on the current RouteNavigating without the lock-screen warning and
        /// without DirectionSearchTime. It keeps the same route-shape and listening checks as
        /// btnStartNavigateClicked.
        /// </summary>
        private async void ReStartNavigate()
        {
            Log.WriteAction(Log.ActionName.Method, "ReStartNavigate");



            //start log
            googleMapApiLog = new GoogleMapApiLog();
            googleMapApiLog.LogRouterDirection((sv, errorCode, returnObject) =>
            {
                return;
            });
            ActionBar.ResetTextForSpeech(); //reset
            ActionBar.arried = false;

            if (RouteNavigating != null && RouteNavigating[0].Steps.Count > 0 && RouteNavigating[0].Steps[0].Positions.Count >= 2)
            {
                if (CrossGeolocator.Current.IsListening)
                    return;

                ShowMapButton();

                OldCamera = mapMachine.CameraPosition;
                RouteDirector = new RouteDirector(mapMachine, btnMyLocation, RouteNavigating[0], ActionBar.CurrentRouteType, null);
                // North mode must be set before Start, so the new director opens in the mode saved
                // by DeviateGuide.
                RouteDirector.IsNorthMode = isInNorthMode;
                await RouteDirector.Start();
                RouteStageChanged();
                RouteDirector.StateChangedEvent += RouteStageChanged;
                RouteDirector.DeviateGuideEvent += DeviateGuide;
                mapMachine.Circles.Clear();
                   
                #region Test DEBUG Use
                if (GlobalData.IsDebugMode)
                {
                    // In debug mode the director is also set to drive itself along the route.
                    RouteDirector.StartAutoNavigation();
                }
                #endregion
            }
        }

        #region help function
        /// <summary>
        /// Switches between two button sets on the main thread. Navigation mode shows exit-navigate
        /// and speaker and hides the route buttons, map type and my-location. Route-preview mode
        /// reverses this.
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

                    // The navigation image is set even though the button is hidden here.
                    // RouteDirector receives btnMyLocation when it is created, so the image is
                    // already in place if the button is shown again.
                    btnMyLocation.ImageSource = "current_navigation_button.png";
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
                }
            });
        }
        /// <summary>
        /// Toggles the map between Street and Hybrid. Any other map type goes to Street, and the
        /// new type is passed to Utility.UpdateMapTypeDisplay.
        /// </summary>
        private void btnMapType_Clicked(object sender, EventArgs e)
        {
            if (mapMachine != null)
            {
                if (mapMachine.MapType == MapType.Street)
                {
                    mapMachine.MapType = MapType.Hybrid;
                }
                else
                {
                    mapMachine.MapType = MapType.Street;
                }
                Utility.UpdateMapTypeDisplay(mapMachine.MapType);
            }
        }
        #endregion
    }
}
