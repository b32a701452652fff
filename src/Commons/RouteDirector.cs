/*
 * Drives turn-by-turn guidance along a precomputed route. Real or simulated GPS fixes are snapped
 * onto the route's step polylines, and the snapped point advances the current step and segment. It
 * also raises a deviation event when fixes stay off the route, and feeds guidance text, remaining
 * distance and duration, camera moves and an animated position pin. Start subscribes to the
 * geolocator and to map interaction, Pause and Resume only toggle GPS listening, and Stop undoes
 * Start. Fix handling runs on background tasks under a lock, while map and pin changes are posted
 * to the main thread.
 */
using Zenvilix.Libs.Controllers;
using Xamarin.Forms.GoogleMaps;
using static CyvoBex.Pages.UC.MapActionBar;
using CyvoBex.Resources;
using static CyvoBex.Services.GoogleDirectionService;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Position = Xamarin.Forms.GoogleMaps.Position;

namespace CyvoBex.Commons
{
    public class RouteDirector
    {
        #region Variables
        /// <summary>
        /// Label that marks the navigation pin, used to find and remove stray copies before a new
        /// pin is added.
        /// </summary>
        private const string NAVIGATION_PIN = "navigation_pin";

        private Pin pinNavigation;

        /// <summary>
        /// Fixes with a reported accuracy of 30 metres or worse are ignored, and the same value is
        /// requested from the geolocator.
        /// </summary>
        const double CON_DesiredAccuracy = 30.0;
        /// <summary>
        /// Number of seconds beyond which DurationToString rounds the minute count up.
        /// </summary>
        private const int CON_MaxIncreadiable = 10;
        /// <summary>
        /// Index into RouteNavigating.Steps of the step being travelled.
        /// </summary>
        private int CurrentStepIndex;

        /// <summary>
        /// Index of the segment start within the current step's Positions. The segment runs to the
        /// next position, so this index must stay below Count - 1.
        /// </summary>
        private int CurrentPositionIndexOfStep;

        /// <summary>
        /// Serialises OnPositionChanged calls that arrive from separate background tasks.
        /// </summary>
        private readonly object positionLock = new object();

        /// <summary>
        /// The latest fix snapped onto the route. The pin and camera follow it, and remaining
        /// distances are measured from it.
        /// </summary>
        private Position CurrentPositionInLine;

        private RouteData RouteNavigating;

        public RouteType TravelMode;

        /// <summary>
        /// Duration in milliseconds of camera and pin animations; the constructor sets 800 in every
        /// case.
        /// </summary>
        uint CameraAnimationDuration;

        public string RouteGuideRemain;

        public bool IsAutoNativationRunning = false;
        #endregion

        #region Public Properties
        public string CurrentManeuver { get; set; }
        public string CurrentGuideText { get; set; }
        public string RemainDistanceToEndStep { get; set; }
        public double RemainDistanceToEndStepByMeter { get; set; }
        public string RemainDuration { get; set; }
        public string RemainDistance { get; set; }
        public double CurrentSpeedByKmHour { get; set; }
        public double DistanceToCurrentStep { get; set; }

        public event Action DeviateGuideEvent;
        public double CurrentRemainDistanceMeter { get; set; }
        
        bool _IsFollowCurrentLocation;
        /// <summary>
        /// Switching following on shows the navigation pin and hides the location button, and
        /// switching it off does the reverse. When the map is gone or no pin exists yet, only the
        /// flag changes.
        /// </summary>
        public bool IsFollowCurrentLocation
        {
            get
            {
                return _IsFollowCurrentLocation;
            }
            set
            {
                _IsFollowCurrentLocation = value;
                if ((MapView != null) && (pinNavigation != null))
                {
                    if (_IsFollowCurrentLocation)
                    {
                        if (!MapView.Pins.Contains(pinNavigation))
                        {
                            MapView.Pins.Add(pinNavigation);
                        }
                        if (MyLocationButton != null)
                        {
                            MyLocationButton.IsVisible = false;
                        }
                    }
                    else
                    {
                        if (MyLocationButton != null)
                        {
                            MyLocationButton.IsVisible = true;
                        }
                        if (MapView.Pins.Contains(pinNavigation))
                        {
                            MapView.Pins.Remove(pinNavigation);
                        }
                    }
                }
            }
        }

        public CameraPosition LastCameraUpdate { get; set; }

        #endregion

        #region Private Properties
        /// <summary>
        /// Held weakly so this object does not keep the map page alive; the property returns null
        /// once the map is collected.
        /// </summary>
        private System.WeakReference<Map> _MapView;
        private Map MapView
        {
            get
            {
                if (_MapView != null && _MapView.TryGetTarget(out Map map))
                {
                    return map;
                }
                return null;
            }
        }
        private System.WeakReference<RButton> _MyLocationButton;
        private RButton MyLocationButton
        {
            get
            {
                if (_MyLocationButton != null && _MyLocationButton.TryGetTarget(out RButton rButton))
                {
                    return rButton;
                }
                return null;
            }
        }
        #endregion

        public event Action StateChangedEvent;

        /// <summary>
        /// The route must have at least one step with at least one position, because the start
        /// point is read from Steps[0].Positions[0]. Without a search time, the first search window
        /// is timed from construction.
        /// </summary>
        public RouteDirector(Map map, RButton myLocationButton, RouteData routeNavigating, RouteType travelMode, DateTime? _directionSearchDatetime = null)
        {
            _MapView = new System.WeakReference<Map>(map);
            _MyLocationButton = new System.WeakReference<RButton>(myLocationButton);
            RouteNavigating = routeNavigating;
            TravelMode = travelMode;
            CurrentStepIndex = 0;
            CurrentPositionIndexOfStep = 0;
            updateCurrentPositionDateTime = DateTime.Now;
            if (_directionSearchDatetime.HasValue)
            {
                directionSearchDatetime = _directionSearchDatetime;
            }
            else
            {
                directionSearchDatetime = DateTime.Now;
            }
            CurrentPositionInLine = RouteNavigating.Steps[CurrentStepIndex].Positions[CurrentPositionIndexOfStep];
            if (Device.RuntimePlatform == Device.Android)
            {
                if (TravelMode == RouteType.Walk)
                {
                    CameraAnimationDuration = 800;
                }
                else
                {
                    CameraAnimationDuration = 800;
                }
            }
            else
            {
                if (TravelMode == RouteType.Walk)
                {
                    CameraAnimationDuration = 800;
                }
                else
                {
                    CameraAnimationDuration = 800;
                }
            }
        }

        /// <summary>
        /// Resets progress to the route start and the search clock to the direction search time,
        /// turns following on, draws the first state and keeps the screen awake. The geolocator is
        /// started with one-second, one-metre updates, and only then is the fix handler attached.
        /// </summary>
        public async Task Start()
        {
            indexForDeviateAction = 0;
            CurrentSpeedByKmHour = 0;
            LastCameraUpdate = null;
            IsFollowCurrentLocation = true;
            CurrentStepIndex = 0;
            CurrentPositionIndexOfStep = 0;
            updateCurrentPositionDateTime = (!directionSearchDatetime.HasValue)
                                            ? DateTime.Now
                                            : directionSearchDatetime;
            CurrentPositionInLine = RouteNavigating.Steps[CurrentStepIndex].Positions[CurrentPositionIndexOfStep];
            // Map gestures turn following off through UserIneraction; Stop removes this handler.
            MapView.UserInteractedEvent += UserIneraction;
            UpdateState();
            UIUtils.PreventSleepMode(true);
            var currentGPS = CrossGeolocator.Current;
            currentGPS.DesiredAccuracy = CON_DesiredAccuracy;
            var listeningSettings = new ListenerSettings()
            {
                ActivityType = ActivityType.AutomotiveNavigation,
                DeferralDistanceMeters = 1,
                DeferralTime = TimeSpan.FromSeconds(1),
                PauseLocationUpdatesAutomatically = false
            };
            if (Device.RuntimePlatform == Device.Android)
            {
                if (TravelMode == RouteType.Walk)
                {
                    await currentGPS.StartListeningAsync(TimeSpan.FromSeconds(1), 1, false, listeningSettings);
                }
                else
                {
                    await currentGPS.StartListeningAsync(TimeSpan.FromSeconds(1), 1, false, listeningSettings);
                }
            }
            else
            {
                if (TravelMode == RouteType.Walk)
                {
                    await currentGPS.StartListeningAsync(TimeSpan.FromSeconds(1), 1, false, listeningSettings);
                }
                else
                {
                    await currentGPS.StartListeningAsync(TimeSpan.FromSeconds(1), 1, false, listeningSettings);
                }
            }
            currentGPS.PositionChanged += Instance_PositionChanged;
        }

        /// <summary>
        /// Stops GPS updates only. The map handler, sleep prevention and route progress stay as
        /// they are, so Resume continues from the same point.
        /// </summary>
        public async Task Pause()
        {
            var currentGPS = CrossGeolocator.Current;
            if (currentGPS.IsListening)
            {
                await currentGPS.StopListeningAsync();
            }
            currentGPS.PositionChanged -= Instance_PositionChanged;
        }

        public async Task Resume()
        {
            var currentGPS = CrossGeolocator.Current;
            var listeningSettings = new ListenerSettings()
            {
                ActivityType = ActivityType.AutomotiveNavigation,
                DeferralDistanceMeters = 1,
                DeferralTime = TimeSpan.FromSeconds(1),
                PauseLocationUpdatesAutomatically = false
            };
            currentGPS.DesiredAccuracy = CON_DesiredAccuracy;
            // Here the handler is attached before listening starts, the reverse of the order in
            // Start.
            currentGPS.PositionChanged += Instance_PositionChanged;
            if (Device.RuntimePlatform == Device.Android)
            {
                if (TravelMode == RouteType.Walk)
                {
                    await currentGPS.StartListeningAsync(TimeSpan.FromSeconds(1), 1, false, listeningSettings);
                }
                else
                {
                    await currentGPS.StartListeningAsync(TimeSpan.FromSeconds(1), 1, false, listeningSettings);
                }
            }
            else
            {
                if (TravelMode == RouteType.Walk)
                {
                    await currentGPS.StartListeningAsync(TimeSpan.FromSeconds(1), 1, false, listeningSettings);
                }
                else
                {
                    await currentGPS.StartListeningAsync(TimeSpan.FromSeconds(1), 1, false, listeningSettings);
                }
            }
        }

        void UserIneraction()
        {
            if (IsFollowCurrentLocation)
            {
                IsFollowCurrentLocation = false;
            }
        }

        /// <summary>
        /// Converts speed from metres per second to km/h, so 10 m/s gives 36. The speed is stored
        /// even for fixes that the accuracy check then drops. Accepted fixes are processed on a
        /// background task, and the lock stops two overlapping fixes from updating the indices at
        /// once.
        /// </summary>
        public void Instance_PositionChanged(object sender, PositionEventArgs e)
        {
            CurrentSpeedByKmHour = e.Position.Speed * 3.6;
            Task.Factory.StartNew(() =>
            {
                if (e.Position.Accuracy < CON_DesiredAccuracy)
                {
                    lock (positionLock)
                    {
                        OnPositionChanged(new Position(e.Position.Latitude, e.Position.Longitude), e.Position.Accuracy);
                    }
                }
            });
        }

        /// <summary>
        /// Ends simulation, GPS listening and sleep prevention, cancels the pin animation, detaches
        /// the map handler and removes the pin. Clearing pinNavigation makes the next UpdateState
        /// build a fresh pin.
        /// </summary>
        public async Task Stop()
        {
            CurrentSpeedByKmHour = 0;
            if (IsAutoNativationRunning)
            {
                StopAutoNavigation();
            }
            var currentGPS = CrossGeolocator.Current;
            if (currentGPS.IsListening)
            {
                await currentGPS.StopListeningAsync();
            }
            currentGPS.PositionChanged -= Instance_PositionChanged;
            UIUtils.PreventSleepMode(false);
            MapView.AbortAnimation("pinNavigationChange");
            MapView.UserInteractedEvent -= UserIneraction;
            if (pinNavigation != null)
            {
                if (MapView.Pins.Contains(pinNavigation))
                {
                    MapView.Pins.Remove(pinNavigation);
                }
                pinNavigation = null;
            }
        }

        
        /// <summary>
        /// Counts plausible off-route fixes since the last snap; three of them raise
        /// DeviateGuideEvent.
        /// </summary>
        int indexForDeviateAction = 0;
        /// <summary>
        /// Time of the first fix in the current off-route run, used to compute the implied speed.
        /// </summary>
        DateTime firstTimeBeginDeviate;
        /// <summary>
        /// Time of the last successful snap onto the route. The time elapsed since then sizes the
        /// forward search window.
        /// </summary>
        DateTime? updateCurrentPositionDateTime;
        readonly DateTime? directionSearchDatetime;

        /// <summary>
        /// Snaps a fix onto the route by scanning segments forward from the current one until
        /// Maths.IsInLine, given the fix accuracy, returns a point on a segment. The scan stops
        /// once the total length of the segments checked exceeds a budget that grows with the time
        /// since the last snap, so a fix cannot jump far ahead along the route.
        /// </summary>
        public void OnPositionChanged(Position newPosition, double accuracy)
        {
            int linePosFound = -1;
            if (updateCurrentPositionDateTime != null)
            {
                int distanceSearchForword = (TravelMode == RouteType.Walk) ? 20 : 100;
                // The budget is the elapsed seconds times 20 when walking or 100 otherwise, times
                // 1.3. For example, 3 s of driving gives 3 × 100 × 1.3 = 390 m.
                int maxDistanceSearchForword = (int)(DateTime.Now.Subtract(updateCurrentPositionDateTime.Value).TotalSeconds * distanceSearchForword * 1.3);
                // Not reset for each step, so the budget spans step boundaries.
                double distanceMetterFromCurrentPos = 0;
                for (int stepIndex = CurrentStepIndex;
                    stepIndex < RouteNavigating.Steps.Count && (linePosFound == -1);
                    stepIndex++)
                {
                    RouteStepData stepData = RouteNavigating.Steps[stepIndex];
                    for (int linePosIndex = (stepIndex == CurrentStepIndex) ? CurrentPositionIndexOfStep : 0;
                        linePosIndex < stepData.Positions.Count - 1 && distanceMetterFromCurrentPos < maxDistanceSearchForword;
                        linePosIndex++)
                    {
                        var start = stepData.Positions[linePosIndex];
                        var end = stepData.Positions[linePosIndex + 1];

                        var nearestPoint = Maths.IsInLine(newPosition.Latitude, newPosition.Longitude,
                                                        start.Latitude, start.Longitude,
                                                        end.Latitude, end.Longitude,
                                                        accuracy
                                                        );
                        if (nearestPoint != null)
                        {
                            CurrentStepIndex = stepIndex;
                            linePosFound = linePosIndex;
                            CurrentPositionInLine = (Position)nearestPoint;
                            updateCurrentPositionDateTime = DateTime.Now;
                            break;
                        }
                        distanceMetterFromCurrentPos += Maths.Distance(start.Latitude, start.Longitude,
                                                                        end.Latitude, end.Longitude);
                        // Distance from the fix to the start of the current segment, kept only
                        // when that segment did not match; the deviation check uses it.
                        if (stepIndex == CurrentStepIndex && linePosIndex == CurrentPositionIndexOfStep)
                        {
                            DistanceToCurrentStep = Maths.Distance(newPosition.Latitude, newPosition.Longitude,
                                                                          start.Latitude, start.Longitude);
                        }
                    }
                }
            }


            // On a match the segment index moves forward and the off-route run is cleared.
            if (CurrentStepIndex < RouteNavigating.Steps.Count && (linePosFound > -1))
            {
                CurrentPositionIndexOfStep = linePosFound;
                indexForDeviateAction = 0;
                DistanceToCurrentStep = 0;
                updateCurrentPositionDateTime = DateTime.Now;
            }
            else
            {
                // Off-route thresholds are 50 m and 70 km/h for walking, and 200 m and 250 km/h
                // otherwise.
                int DistanceDeviateToStartNewDirection = (TravelMode == RouteType.Walk) ? 50 : 200;
                int SpeedDeviateToStartNewDirection = (TravelMode == RouteType.Walk) ? 70 : 250;
                if (DistanceToCurrentStep > DistanceDeviateToStartNewDirection)
                {
                    if (indexForDeviateAction == 0)
                    {
                        firstTimeBeginDeviate = DateTime.Now;
                        indexForDeviateAction++;
                    }
                    else
                    {
                        indexForDeviateAction++;
                    }
                    // From the second off-route fix on, the implied speed since the run began is
                    // checked. A jump faster than the threshold is treated as a bad fix and not
                    // counted. For example, 300 m off the route 4 s after the run began is 75 m/s,
                    // or 270 km/h, which exceeds 250 when driving.
                    if (indexForDeviateAction > 1)
                    {
                        double RealSpeedMeterPerSecond = DistanceToCurrentStep / DateTime.Now.Subtract(firstTimeBeginDeviate).TotalSeconds;
                        double RealSpeedKmHour = RealSpeedMeterPerSecond * 3.6;
                        if (RealSpeedKmHour > SpeedDeviateToStartNewDirection)
                        {
                            indexForDeviateAction--;
                        }
                    }
                }
                // Three counted fixes ask listeners to re-route, on the main thread and only when
                // EnableReSearchDirection is set. The count restarts either way.
                if (indexForDeviateAction >= 3)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (EnableReSearchDirection && (DeviateGuideEvent != null))
                        {
                            DeviateGuideEvent();
                        }
                    });
                    indexForDeviateAction = 0;
                }

            }

            double deltaDistanceToEnd = CalculateRemainDistanceToEndStep();
            double DistanceFromCurrentToNextEnd = 3;
            // Within 3 m of the end of a step that is not the last, guidance moves to the first
            // segment of the next step. The last step never advances.
            if (CurrentStepIndex < RouteNavigating.Steps.Count - 1 && deltaDistanceToEnd < DistanceFromCurrentToNextEnd)
            {
                CurrentStepIndex++;
                CurrentPositionIndexOfStep = 0;
                updateCurrentPositionDateTime = DateTime.Now;
                CurrentPositionInLine = RouteNavigating.Steps[CurrentStepIndex].Positions[0];
                
            }
            UpdateState();
        }

        /// <summary>
        /// When false, deviations are still counted but no event is raised.
        /// </summary>
        public bool EnableReSearchDirection = true;

        public bool IsNorthMode = true;

        Position OldPinLogcation;

        /// <summary>
        /// Collects the matching pins first and removes them afterwards, because removing from Pins
        /// while enumerating it would throw.
        /// </summary>
        private void RemoveAllNavigationPin()
        {
            if ((MapView == null) || MapView.Pins == null || MapView.Pins.Count == 0)
                return;

            List <Pin> tmp = null;
            foreach (var p in MapView.Pins)
            {
                if (p.Label.Equals(NAVIGATION_PIN))
                {
                    if (tmp == null)
                    {
                        tmp = new List<Pin>();
                    }
                    tmp.Add(p);
                }
            }
            if (tmp != null)
            {
                foreach (var p in tmp)
                    MapView.Pins.Remove(p);
            }
        }

        /// <summary>
        /// Refreshes the text fields on the calling thread, then posts the camera and pin work to
        /// the main thread. Guidance text and the maneuver icon come from the next step, the turn
        /// ahead. On the last step, that step's own instruction is shown with no icon.
        /// </summary>
        public void UpdateState()
        {
            RemainDistanceToEndStepByMeter = CalculateRemainDistanceToEndStep();
            if (CurrentStepIndex < RouteNavigating.Steps.Count - 1)
            {
                CurrentGuideText = RouteNavigating.Steps[CurrentStepIndex + 1].Instructions;
                RemainDistanceToEndStep = MeterToString(RemainDistanceToEndStepByMeter);
                RouteGuideRemain = MeterToRouteGuideString(RemainDistanceToEndStepByMeter);
                CurrentManeuver = $"maneuver_{RouteNavigating.Steps[CurrentStepIndex + 1].Maneuver}.png";
            }
            else
            {
                CurrentGuideText = RouteNavigating.Steps[CurrentStepIndex].Instructions;
                RemainDistanceToEndStep = MeterToString(RemainDistanceToEndStepByMeter);
                RouteGuideRemain = MeterToRouteGuideString(RemainDistanceToEndStepByMeter);
                CurrentManeuver = "";
            }
            UpdateRemainDistance();
            // The indices are copied so the posted work uses this update's segment, even if a
            // later fix changes them first.
            int stepIndex = CurrentStepIndex;
            int positionIndex = CurrentPositionIndexOfStep;

            Device.BeginInvokeOnMainThread(() =>
            {
                Position p1 = RouteNavigating.Steps[stepIndex].Positions[positionIndex];
                // Reads the segment end, so the current index must be below the step's last
                // position.
                Position p2 = RouteNavigating.Steps[stepIndex].Positions[positionIndex + 1];
                double bearing = Maths.Bearing(p1.Latitude, p1.Longitude, p2.Latitude, p2.Longitude);
                // North mode keeps the map flat and north-up and turns the pin to the travel
                // bearing. Otherwise the camera turns and tilts 60 degrees while the pin stays
                // unrotated.
                double camBearing = IsNorthMode ? 0 : bearing;
                double camTilt = IsNorthMode ? 0 : 60;
                if (IsFollowCurrentLocation)
                {
                    CameraPosition newCameraPosition = new CameraPosition(new Position(CurrentPositionInLine.Latitude, CurrentPositionInLine.Longitude),
                                                                MapView.CameraPosition.Zoom,
                                                                camBearing,
                                                                camTilt);
                    LastCameraUpdate = newCameraPosition;
                    CameraUpdate cameraUpdate = new CameraUpdate(newCameraPosition);

                    // Android uses the map's UpdateCameraForDirection with an integer duration;
                    // other platforms use AnimateCamera.
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        MapView.UpdateCameraForDirection(cameraUpdate, (int)CameraAnimationDuration);
                    }
                    else
                    {
                        MapView.AnimateCamera(cameraUpdate, TimeSpan.FromMilliseconds(CameraAnimationDuration));
                    }
                }
                if (pinNavigation == null)
                {
                    // Clears any leftover navigation pins before creating the single pin this
                    // object tracks.
                    RemoveAllNavigationPin();
                    pinNavigation = new Pin
                    {
                        Type = PinType.Generic,
                        Icon = BitmapDescriptorFactory.FromBundle(Device.RuntimePlatform.Equals(Device.iOS) ? "navigate_icon.png" : "navigate_icon"),
                        Tag = Double.MinValue,
                        Label = NAVIGATION_PIN,
                        Address = "",
                        Anchor = new Xamarin.Forms.Point(0.5, 0.5),
                        Position = new Position(CurrentPositionInLine.Latitude, CurrentPositionInLine.Longitude)
                    };
                    OldPinLogcation = pinNavigation.Position;
                    MapView.Pins.Add(pinNavigation);
                }
                if (IsNorthMode)
                {
                    pinNavigation.Rotation = (float)bearing;
                }
                else
                {
                    pinNavigation.Rotation = 0;
                }
                // The animation starts from where the pin is now and ends at the snapped position.
                OldPinLogcation = pinNavigation.Position;
                if (pinNavigation != null)
                {
                    MapView.UpdatePinPositionWithAnimation(pinNavigation, OldPinLogcation, CurrentPositionInLine, CameraAnimationDuration);
                }
                StateChangedEvent?.Invoke();
            });
        }

        private bool CompareLonLat(double v1, double v2)
        {
            return true;
        }

        /// <summary>
        /// Steps before the current one count in full. The current step counts by the distance
        /// covered, and its time is counted in proportion to that distance. For example, covering
        /// 300 m of a 400 m, 60 s step adds 45 s. The sums are then subtracted from the route
        /// totals.
        /// </summary>
        private void UpdateRemainDistance()
        {
            double timeOfPassStep = 0;
            double distanceOfPassStep = 0;
            for (int i = 0; i < CurrentStepIndex; i++)
            {
                timeOfPassStep += RouteNavigating.Steps[i].Duration;
                distanceOfPassStep += RouteNavigating.Steps[i].Disctance;
            }
            double distanceOfCurrentStep = RouteNavigating.Steps[CurrentStepIndex].Disctance - CalculateRemainDistanceToEndStep();
            // The current step's time is prorated by the distance covered; a step with zero
            // distance adds nothing.
            if (RouteNavigating.Steps[CurrentStepIndex].Disctance > 0)
            {
                timeOfPassStep += distanceOfCurrentStep * RouteNavigating.Steps[CurrentStepIndex].Duration / RouteNavigating.Steps[CurrentStepIndex].Disctance;
            }
            distanceOfPassStep += distanceOfCurrentStep;

            double remainDistance = RouteNavigating.TotalDistance - distanceOfPassStep;

            RemainDuration = DurationToString(RouteNavigating.TotalDuration - timeOfPassStep);
            RemainDistance = MeterToString(remainDistance);
            CurrentRemainDistanceMeter = remainDistance;
        }

        /// <summary>
        /// Distance from the snapped position to the next vertex, plus the remaining segments of
        /// the step. It is 0 when the position index is already the last vertex.
        /// </summary>
        double CalculateRemainDistanceToEndStep()
        {
            double d = 0;
            for (int pos = CurrentPositionIndexOfStep; pos < RouteNavigating.Steps[CurrentStepIndex].Positions.Count - 1; pos++)
            {
                if (pos == CurrentPositionIndexOfStep)
                {
                    Position p1 = new Position(CurrentPositionInLine.Latitude, CurrentPositionInLine.Longitude);
                    Position p2 = RouteNavigating.Steps[CurrentStepIndex].Positions[pos + 1];
                    d += Maths.Distance(p1.Latitude, p1.Longitude, p2.Latitude, p2.Longitude);
                }
                else
                {
                    Position p1 = RouteNavigating.Steps[CurrentStepIndex].Positions[pos];
                    Position p2 = RouteNavigating.Steps[CurrentStepIndex].Positions[pos + 1];
                    d += Maths.Distance(p1.Latitude, p1.Longitude, p2.Latitude, p2.Longitude);
                }
            }
            return d;
        }

        /// <summary>
        /// Days appear only when nonzero, hours appear when days do or when hours are nonzero, and
        /// minutes always appear. Minutes round up when the seconds exceed 10: 3725 s is 1 h 2 min
        /// 5 s and shows 2 minutes, while 3735 s shows 3.
        /// </summary>
        private string DurationToString(double duration)
        {
            TimeSpan reminSpan = TimeSpan.FromSeconds(duration);
            string result = "";
            if (reminSpan.Days > 0)
            {
                result += reminSpan.Days.ToString() + (reminSpan.Days == 1 ? AppResources.PeriodicService_Day : AppResources.PeriodicService_Days) + " ";
            }
            if ((result.Length > 0) || (reminSpan.Hours > 0))
            {
                result += reminSpan.Hours.ToString() + AppResources.Router_hour + " ";
            }
            if (reminSpan.Seconds > CON_MaxIncreadiable)
            {
                result += reminSpan.Minutes + 1 + AppResources.Anketo_minute;
            }
            else
            {
                result += reminSpan.Minutes + AppResources.Anketo_minute;
            }

            return result;
        }

        /// <summary>
        /// From 1000 m the value is shown in kilometres with at most one decimal, so 1500 gives
        /// "1.5km". Below that it is rounded to whole metres, so 742.4 gives "742m".
        /// </summary>
        private string MeterToString(double meter)
        {
            string unit;
            double distance;
            if (meter >= 1000)
            {
                distance = meter / 1000;
                unit = "km";
            }
            else
            {
                distance = Math.Round(meter, 0);
                unit = "m";
            }
            return $"{distance.ToString("0.#")}{unit}";
        }

        /// <summary>
        /// Uses the same split as MeterToString, but the unit resource is a format string that
        /// receives the number.
        /// </summary>
        private string MeterToRouteGuideString(double meter)
        {
            string unit;
            double distance;

            if (meter >= 1000)
            {
                distance = meter / 1000;
                unit = AppResources.Route_guidance_kilometer;
            }
            else
            {
                distance = Math.Round(meter, 0);
                unit = AppResources.Route_guidance_meter;
            }
            return string.Format(unit, distance.ToString("0.#"));
        }

        /// <summary>
        /// Simulates travel by walking RouteNavigating.Line in 700 ms ticks. Each interpolated
        /// point is fed through Instance_PositionChanged on the main thread, with accuracy 15 so it
        /// passes the 30 m filter. Clearing the flag ends the run at the next check. The flag stays
        /// set after the route ends, so starting again needs StopAutoNavigation first.
        /// </summary>
        public void StartAutoNavigation()
        {
            if (IsAutoNativationRunning)
            {
                return;
            }
            IsAutoNativationRunning = true;
            Task.Factory.StartNew(async () =>
            {
                double speedMeterSecond = DebugSettings.AutoNavigationSpeed / 3600;
                int durationUpdate = 700;
                // Length advanced along a segment on each tick: the setting divided by 3600, times
                // the 700 ms tick.
                double distanceMove = durationUpdate * speedMeterSecond;
                for (int lineIdx = 0; lineIdx < RouteNavigating.Line.Count; lineIdx++)
                {
                    int cnt = RouteNavigating.Line[lineIdx].Positions.Count;
                    for (int posIdx = 0; posIdx < cnt - 1; posIdx++)
                    {
                        if (!IsAutoNativationRunning)
                            break;
                        var start = RouteNavigating.Line[lineIdx].Positions[posIdx];
                        var end = RouteNavigating.Line[lineIdx].Positions[posIdx + 1];
                        double distance = Maths.Distance(start.Latitude, start.Longitude, end.Latitude, end.Longitude);
                        
                        for (double lenght = 0, index = 0; lenght < distance;)
                        {
                            if (!IsAutoNativationRunning)
                                break;
                            await Task.Delay(durationUpdate);
                            index++;
                            lenght = index * distanceMove;
                            // The last tick of a segment lands exactly on its end before the next
                            // segment starts.
                            if (lenght > distance)
                                lenght = distance;
                            var newPos = Maths.PositionInLine(start.Latitude, start.Longitude, end.Latitude, end.Longitude, lenght);
                            var p = new Plugin.Geolocator.Abstractions.Position()
                            {
                                Latitude = newPos.Latitude,
                                Longitude = newPos.Longitude,
                                Accuracy = 15 // 15 meter
                            };
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                Instance_PositionChanged(null, new Plugin.Geolocator.Abstractions.PositionEventArgs(p));
                            });
                        }
                    }
                }
            });
        }

        public void StopAutoNavigation()
        {
            IsAutoNativationRunning = false;
        }
    }
}
