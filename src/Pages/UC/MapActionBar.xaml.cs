/*
 * A map overlay that shows either action buttons for a selected machine or a turn-by-turn route
 * guide, and reads the guidance aloud with Xamarin.Essentials text-to-speech. Setting
 * CurrentMachine or CurrentRouteTo shows or hides the two button grids. Machine buttons raise
 * their event, then open a page for that machine through MainPage.Shared. Route-mode buttons set
 * CurrentRouteType, which restyles the buttons and raises RouteTypeChangedEvent. A caller calls
 * ShowRouteGuide again and again with the current step and distances; it speaks each new step
 * once, a distance reminder once per step and arrival once, tracked in textForSpeech,
 * remaineMsgSpeaked, currentStepDistance and arried.
 */
using CyvoBex.Models;
using Zenvilix.Libs.Controllers;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapActionBar : UCBase
    {
        #region Periodic

        /// <summary>
        /// Defaults to false, and the change callback does not run for the default, so the column
        /// width keeps its default until the property first changes.
        /// </summary>
        public static BindableProperty ShowPeriodictButtonProperty = BindableProperty.CreateAttached("ShowPeriodictButton", typeof(bool), typeof(TopBar), false, BindingMode.OneWay, propertyChanged: ShowPeriodictButtonPropertyChanged);
        static void ShowPeriodictButtonPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            MapActionBar btn = (MapActionBar)bindable;
            if (btn != null)
            {
                // True gives the periodic column a 0.2 star share of the row; false collapses it
                // to zero width.
                btn.periodicColWidth = (bool)newValue ? new GridLength(0.2, GridUnitType.Star) : new GridLength(0);
            }
        }

        public bool ShowPeriodictButton
        {
            get => (bool)GetValue(ShowPeriodictButtonProperty);
            set => SetValue(ShowPeriodictButtonProperty, value);
        }

        GridLength _periodicColWidth;
        public GridLength periodicColWidth
        {
            get => _periodicColWidth;
            set
            {
                _periodicColWidth = value;
                // Raises change notification so bindings against this control pick up the new
                // width.
                OnPropertyChanged();
            }
        }
        #endregion
        public MapActionBar()
        {
            // Set before InitializeComponent so the layout's bindings resolve against this
            // control's own properties, such as the distances and Maneuver.
            BindingContext = this;
            InitializeComponent();
        }

        #region TTS

        // default values for pitch and volume
        Slider sliderPitch = new Slider(0, 2, 1);
        /// <summary>
        /// Pitch ranges 0 to 2 and volume 0 to 1, both starting at 1; SpeakNow reads them only when
        /// useDefaults is off.
        /// </summary>
        Slider sliderVolume = new Slider(0, 1, 1);
        Switch useDefaults = new Switch { IsToggled = true };
        string textForSpeech = "";
        /// <summary>
        /// Token source for the utterance in progress; SpeakNow replaces it on every call and
        /// CancelSpeech cancels it.
        /// </summary>
        System.Threading.CancellationTokenSource cts;
        /// <summary>
        /// Distance to the end of the step, captured when the step text first appears, so the
        /// step's starting length can be checked later.
        /// </summary>
        double currentStepDistance = 0;
        bool remaineMsgSpeaked = false;
        /// <summary>
        /// Only set to true in this control, so a new route needs it cleared from outside before
        /// arrival can be announced again.
        /// </summary>
        public bool arried = false;
        public Action ArrivedEvent;

        // method of speech
        public async System.Threading.Tasks.Task SpeakNow(string text, bool isArrived = false)
        {
            //cancel current voice
            CancelSpeech();
            // With speech disabled the arrival callback still fires, so arrival handling does not
            // depend on audio.
            if (!isEnableSpeak)
            {
                if (isArrived && ArrivedEvent != null)
                {
                    ArrivedEvent();
                }
                return;
            }
            // A fresh source for each utterance; the call above has already cancelled the previous
            // one, so a new line interrupts the old one.
            cts = new System.Threading.CancellationTokenSource();

            if (useDefaults.IsToggled)
            {
                await TextToSpeech.SpeakAsync(text, cancelToken: cts.Token);
            }
            else
            {
                var settings = new SpeechOptions()
                {
                    Pitch = (float)sliderPitch.Value,
                    Volume = (float)sliderVolume.Value
                };
                await TextToSpeech.SpeakAsync(text, settings, cts.Token);
            }
            // Reached after SpeakAsync completes, so the arrival callback runs once the
            // announcement has been spoken.
            if (isArrived && ArrivedEvent != null)
            {
                ArrivedEvent();
            }
        }

        public void CancelSpeech()
        {
            // Returns early when nothing has been spoken yet (null) or the source is already
            // cancelled, so each source is cancelled at most once.
            if (cts?.IsCancellationRequested ?? true)
                return;

            cts.Cancel();
        }

        #endregion

        #region event

        public enum RouteType
        {
            Car,
            Train,
            Walk
        }

        public delegate void RouteTypeEventHandler(object sender, RouteType routeType);

        public event EventHandler PeriodicClickedEvent;
        public event EventHandler RouteClickedEvent;
        public event EventHandler DetailClickedEvent;
        public event EventHandler DTCClickedEvent;
        public event EventHandler ReportClickedEvent;
        public event RouteTypeEventHandler RouteTypeChangedEvent;
        #endregion

        #region property
        /// <summary>
        /// Defaults to Car, the first enum member, so setting Car before any other type changes
        /// nothing and raises no event.
        /// </summary>
        RouteType _CurrentRouteType { get; set; }

        public RouteType CurrentRouteType
        {
            get { return _CurrentRouteType; }
            set
            {
                if (_CurrentRouteType != value)
                {
                    _CurrentRouteType = value;
                    switch (value)
                    {
                        case RouteType.Car:
                            {
                                btnCar.BackgroundColor = Color.White;
                                btnCar.ImageSource = "car_icon.png";
                                btnWalk.BackgroundColor = Color.Transparent;
                                btnWalk.ImageSource = "walk_white_icon.png";
                            }
                            break;
                        // Only the car and walk buttons are restyled, so Train shows both as
                        // unselected.
                        case RouteType.Train:
                            {
                                btnCar.BackgroundColor = Color.Transparent;
                                btnCar.ImageSource = "car_white_icon.png";
                                btnWalk.BackgroundColor = Color.Transparent;
                                btnWalk.ImageSource = "walk_white_icon.png";
                            }
                            break;
                        case RouteType.Walk:
                            {
                                btnCar.BackgroundColor = Color.Transparent;
                                btnCar.ImageSource = "car_white_icon.png";
                                btnWalk.BackgroundColor = Color.White;
                                btnWalk.ImageSource = "walk_icon.png";
                            }
                            break;
                    }
                    // Raised only on an actual change, after the buttons have been restyled.
                    if (RouteTypeChangedEvent != null)
                        RouteTypeChangedEvent(this, CurrentRouteType);
                }
            }
        }

        string _CarDistance = "";
        public string CarDistance
        {
            get => _CarDistance;
            set
            {
                _CarDistance = value;
                OnPropertyChanged();
            }
        }

        string _TrainDistance = "";
        public string TrainDistance
        {
            get => _TrainDistance;
            set
            {
                _TrainDistance = value;
                OnPropertyChanged();
            }
        }

        string _WalkDistance = "";
        public string WalkDistance
        {
            get => _WalkDistance;
            set
            {
                _WalkDistance = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Holds one of the supported maneuver image names, or null; it notifies only when the
        /// value changes.
        /// </summary>
        string _Maneuver;
        public string Maneuver
        {
            get => _Maneuver;
            set
            {
                if (_Maneuver != value)
                {
                    _Maneuver = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// These route flags notify bindings on every set, even if the value is unchanged.
        /// </summary>
        bool _IsHaveCarRoute;
        public bool IsHaveCarRoute
        {
            get => _IsHaveCarRoute;
            set
            {
                _IsHaveCarRoute = value;
                OnPropertyChanged();
            }
        }
        bool _IsHaveTrainRoute;
        public bool IsHaveTrainRoute
        {
            get => _IsHaveTrainRoute;
            set
            {
                _IsHaveTrainRoute = value;
                OnPropertyChanged();
            }
        }
        bool _IsHaveWalkRoute;
        public bool IsHaveWalkRoute
        {
            get => _IsHaveWalkRoute;
            set
            {
                _IsHaveWalkRoute = value;
                OnPropertyChanged();
            }
        }
        Machine _CurrentRouteTo;
        public Machine CurrentRouteTo
        {
            get => _CurrentRouteTo;
            set
            {
                _CurrentRouteTo = value;
                // Each set re-evaluates the visibility of both grids.
                ValidateState();
            }
        }
        Machine _CurrentMachine;
        public Machine CurrentMachine
        {
            get => _CurrentMachine;
            set
            {
                _CurrentMachine = value;
                ValidateState();
            }
        }

        /// <summary>
        /// The two grids are independent, so both can be visible at once when a machine and a route
        /// target are set.
        /// </summary>
        void ValidateState()
        {
            grdLogicAction.IsVisible = _CurrentMachine != null;
            grdRouteAction.IsVisible = _CurrentRouteTo != null;
        }

        public bool IsShowRouteState
        {
            get => _CurrentRouteTo != null;
        }
        #endregion

        #region method

        /// <summary>
        /// When false, SpeakNow skips audio but still raises ArrivedEvent for arrival messages.
        /// </summary>
        public bool isEnableSpeak = true;
        void DetailClicked(object sender, EventArgs e)
        {
            // The event is raised whether or not a machine is set; navigation happens only with a
            // machine, which is passed to the page. The DTC, report and periodic handlers follow
            // the same pattern.
            if (DetailClickedEvent != null)
                DetailClickedEvent(this, e);
            if (CurrentMachine != null)
                MainPage.Shared.Show("MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, CurrentMachine);
        }
        void DTCClicked(object sender, EventArgs e)
        {
            if (DTCClickedEvent != null)
                DTCClickedEvent(this, e);
            if (CurrentMachine != null)
                MainPage.Shared.Show("DTCSearchPage", MainPage.AnimationType.FaceInFaceOut, true, CurrentMachine);
        }
        void ReportClicked(object sender, EventArgs e)
        {
            if (ReportClickedEvent != null)
                ReportClickedEvent(this, e);
            if (CurrentMachine != null)
                MainPage.Shared.Show("ReportDetailPage", MainPage.AnimationType.FaceInFaceOut, true, CurrentMachine);
        }

        void PeriodicClicked(object sender, EventArgs e)
        {
            if (PeriodicClickedEvent != null)
                PeriodicClickedEvent(this, e);
            if (CurrentMachine != null)
                MainPage.Shared.Show("PeriodicServiceDetail", MainPage.AnimationType.FaceInFaceOut, true, CurrentMachine);
        }
        void RouteClicked(object sender, EventArgs e)
        {
            // Only raises the event; unlike the machine buttons, it opens no page.
            if (RouteClickedEvent != null)
                RouteClickedEvent(this, e);
        }
        void CarClicked(object sender, EventArgs e)
        {
            // Assigning through the setter is what restyles the buttons and raises
            // RouteTypeChangedEvent.
            if (CurrentRouteType != RouteType.Car)
                CurrentRouteType = RouteType.Car;
        }
        void TrainClicked(object sender, EventArgs e)
        {
            if (CurrentRouteType != RouteType.Train)
                CurrentRouteType = RouteType.Train;
        }
        void WalkClicked(object sender, EventArgs e)
        {
            if (CurrentRouteType != RouteType.Walk)
                CurrentRouteType = RouteType.Walk;
        }

        /// <summary>
        /// Removes every span from the first startStr to the first endStr, recursively. For
        /// example, "Turn (A) on (B)" loses "(A)", then "(B)", giving "Turn  on ".
        /// </summary>
        string subStringbyChar(char startStr, char endStr, string text)
        {
            try
            {
                int startPos = text.IndexOf(startStr);
                int endPos = text.IndexOf(endStr);
                // Stops when there is no endStr, or when it is the first character.
                if (endPos < 1) return text;
                // If endStr comes before startStr, or only endStr exists, Substring throws and the
                // catch returns the text unchanged.
                string subS = text.Substring(startPos, (endPos + 1) - startPos);
                // Replace removes every copy of the matched span, then recursion handles the next
                // pair.
                text = subStringbyChar(startStr, endStr, text.Replace(subS, ""));

                return text;
            }
            catch
            {
                return text;
            }
        }

        public void ResetTextForSpeech()
        {
            textForSpeech = "";
        }
        /// <summary>
        /// Maneuver names outside this list set Maneuver to null, so only these images are shown.
        /// </summary>
        List<string> supportedManeuverFiles = new List<string>{
            "maneuver_ferry_train.png",
            "maneuver_ferry.png",
            "maneuver_fork_left.png",
            "maneuver_fork_right.png",
            "maneuver_merge.png",
            "maneuver_ramp_left.png",
            "maneuver_ramp_right.png",
            "maneuver_roundabout_left.png",
            "maneuver_roundabout_right.png",
            "maneuver_straight.png",
            "maneuver_turn_left.png",
            "maneuver_turn_right.png",
            "maneuver_turn_sharp_left.png",
            "maneuver_turn_sharp_right.png",
            "maneuver_turn_slight_left.png",
            "maneuver_turn_slight_right.png",
            "maneuver_uturn_left.png",
            "maneuver_uturn_right.png"
        };
        public void ShowRouteGuide(string text, string distance, string maneuver, string routeGuideRemain, double CurrentRemainDistance, double RemainDistanceToEndStepByMeter, double remainAfterMeter)
        {
            // Each call switches to the guide view; HideRouteGuide restores the buttons.
            grdActionBars.IsVisible = false;
            grdRouteGuide.IsVisible = true;

            // br tags become line breaks, and divs and paragraphs get a ". " prefix before all
            // tags are removed. For example, "Turn <b>left</b><div>Toll</div>" becomes "Turn left.
            // Toll".
            var newText = System.Text.RegularExpressions.Regex.Replace(text.Replace("<br/>", "\n").Replace("<div", ". <div").Replace("<p", ". <p"), "<.*?>", String.Empty);
            lblGuide.Text = newText;
            // Speech happens only when the step text changes; ResetTextForSpeech clears the stored
            // text so the same step is spoken again.
            if (!newText.Equals(textForSpeech))
            {
                textForSpeech = newText;
                // Full-width parentheses are normalised so their remarks are stripped too, and
                // slashes become spaces. The call is not awaited, so the method returns while
                // speech continues.
                SpeakNow(routeGuideRemain + subStringbyChar('(', ')', newText.Replace("（", "(").Replace("）", ")")).Trim().Replace("/", " "));
                currentStepDistance = RemainDistanceToEndStepByMeter;
                remaineMsgSpeaked = false;
            }

            // With remainAfterMeter 100, the reminder plays only if the step began longer than 200
            // m and is now under 100 m. A 150 m step gets none, and the flag limits it to once per
            // step.
            if (!remaineMsgSpeaked && currentStepDistance > remainAfterMeter * 2 && RemainDistanceToEndStepByMeter < remainAfterMeter)
            {
                remaineMsgSpeaked = true; SpeakNow(string.Format(CyvoBex.Resources.AppResources.Route_guidance_meter, remainAfterMeter) + subStringbyChar('(', ')', newText.Replace("（", "(").Replace("）", ")")).Trim().Replace("/", " "));
            }
            // Announced once, under 20 m to the end. This call cancels any guidance still being
            // spoken, and passing true fires ArrivedEvent afterwards.
            if (CurrentRemainDistance < 20 && !arried)
            {
                SpeakNow(CyvoBex.Resources.AppResources.Route_end, true);
                arried = true;
            }

            lblDistanceGuide.Text = distance;
            if (supportedManeuverFiles.Contains(maneuver))
            {
                this.Maneuver = maneuver;
            }
            else
            {
                Maneuver = null;
            }
        }

        public void HideRouteGuide()
        {
            grdRouteGuide.IsVisible = false;
            grdActionBars.IsVisible = true;
        }
        #endregion
    }
}
