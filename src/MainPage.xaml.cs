/*
 * Hosts the whole app inside one Xamarin.Forms page: screens are PageBase views built by
 * reflection from a name, kept in ScreenStack with the top entry as the current screen, and
 * layered as children of grdPageContainer. A splash GIF runs first; when it finishes, the splash
 * views are removed and LoginPage is pushed onto the still-empty stack. Show pushes a screen,
 * ShowAsRoot replaces the whole stack, and ClosePage pops back to the previous screen. Each of
 * them fades between the old and new screens through RunAnimation. Modals and user controls are
 * added on top of the same grid without touching the stack, and the static Shared property lets
 * other code reach the single instance.
 */
using FFImageLoading.Forms;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages;
using CyvoBex.Pages.UC;
using CyvoBex.Services;
using Zenvilix.Libs.Controllers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex {
    public partial class MainPage : RContentPage {
        /// <summary>
        /// The page is its own BindingContext, so the setter raises a change notification that lets
        /// any binding to this text refresh.
        /// </summary>
        private string _MsgNoticeContent;
        public string MsgNoticeContent {
            get { return _MsgNoticeContent; }
            set { _MsgNoticeContent = value; OnPropertyChanged(nameof(MsgNoticeContent)); }
        }

        /// <summary>
        /// Runs when Gif raises Finish, then waits SplashAnimationTimeDefault milliseconds: 2700 on
        /// iOS and 3000 elsewhere. It is async void because it is an event handler.
        /// </summary>
        private async void Gif_FinishAsync(object sender, CachedImageEvents.FinishEventArgs e) {
            await Task.Delay(SplashAnimationTimeDefault);
            // After the await the code may not be on the UI thread, so the view changes are posted
            // to the main thread.
            Device.BeginInvokeOnMainThread(() => {
                // Clearing the flag ends the forced portrait orientation in
                // SupportDeviceOrientation.
                IsRunningSplash = false;
                BackgroundColor = Color.FromHex("#E7E7E7");
                grdPageContainer.Children.Remove(logo);
                grdPageContainer.Children.Remove(Gif);
                // The stack is still empty here, so LoginPage becomes the first screen and
                // RunAnimation shows it without a fade.
                Show("LoginPage");
            });
        }

        private Thickness _SplashMargin;
        public Thickness SplashMargin {
            get { return _SplashMargin; }
            set { _SplashMargin = value; OnPropertyChanged(nameof(SplashMargin)); }
        }

        protected override void OnAppearing() {
            base.OnAppearing();
            if (Device.RuntimePlatform == Device.iOS) {
                // The constructor sets the iOS top padding to 20, so this only applies if the top
                // padding has since been set above 20. In that case the splash margin takes the
                // bottom padding as its top.
                if (this.Padding.Top > 20) {
                    SplashMargin = new Thickness(0, this.Padding.Bottom, 0, 0);
                }
            }
        }

        /// <summary>
        /// Backs Shared and is overwritten by each new MainPage, so Shared returns the most
        /// recently constructed instance.
        /// </summary>
        private static MainPage _Instance;
        /// <summary>
        /// Splash hold time in milliseconds. The constructor raises it to 3000 on platforms other
        /// than iOS.
        /// </summary>
        private int SplashAnimationTimeDefault = 2700;
        private bool IsRunningSplash = true;
        /// <summary>
        /// The binding context and _Instance are set before InitializeComponent. The Finish handler
        /// can only be attached afterwards, because Gif exists only once the XAML has loaded.
        /// </summary>
        public MainPage() {
            this.BindingContext = this;
            _Instance = this;
            InitializeComponent();
            Gif.Finish += Gif_FinishAsync;
            BackgroundColor = Color.FromHex("#0073BD");
            if (Device.RuntimePlatform == Device.iOS) {
                Padding = new Thickness(0, 20, 0, 0);
            } else {
                Padding = new Thickness(0, 0, 0, 0);
                SplashAnimationTimeDefault = 3000;
            }
            // The shared calendar msg instances are created only when still null, so building the
            // page again keeps the existing ones.
            if (CalendarView.msg == null)
                CalendarView.msg = new CalendarView(null, null);
            if (CalendarMonthView.msg == null)
                CalendarMonthView.msg = new CalendarMonthView();
        }

        public static MainPage Shared {
            get { return _Instance; }
        }
        public Grid getGridMain { get { return grdMain; } }

        /// <summary>
        /// During the splash the page is locked to portrait. After that it follows the top screen,
        /// and it falls back to the base value only when the stack is empty.
        /// </summary>
        public override DeviceOrientation SupportDeviceOrientation {
            get {
                if (IsRunningSplash)
                    return DeviceOrientation.Portrait;
                if (ScreenStack != null && ScreenStack.Count > 0)
                    return ScreenStack[ScreenStack.Count - 1].SupportDeviceOrientation;
                return base.SupportDeviceOrientation;
            }
        }

        private List<PageBase> _ScreenStack;
        public List<PageBase> ScreenStack {
            get {
                // The list is created lazily and never replaced, so ScreenStack never returns null
                // and the null checks elsewhere always pass.
                _ScreenStack = _ScreenStack ?? new List<PageBase>();
                return _ScreenStack;
            }
        }

        public PageBase CurrentPage {
            get {
                if (ScreenStack != null && ScreenStack.Count > 0)
                    return ScreenStack[ScreenStack.Count - 1];
                return null;
            }
        }
        private PageBase GetPageInstance(string PageName, object parameters) {
            // Page names must match a class in the CyvoBex.Pages namespace; an unknown name makes
            // Type.GetType return null and the creation throws, which Show and ShowAsRoot log and
            // ignore.
            PageBase page = (PageBase)Activator.CreateInstance(Type.GetType("CyvoBex.Pages." + PageName));
            // InputParameter is assigned before OnInit so the screen can read it while
            // initialising.
            page.InputParameter = parameters;
            page.OnInit();
            return page;
        }
        /// <summary>
        /// Forwards the sleep notice to every stacked screen, from bottom to top, including hidden
        /// ones.
        /// </summary>
        public void OnSleep() {
            if (ScreenStack != null) {
                for (int i = 0; i < ScreenStack.Count; i++)
                    ScreenStack[i].OnSleep();
            }
        }

        public void OnResume() {
            if (ScreenStack != null) {
                for (int i = 0; i < ScreenStack.Count; i++)
                    ScreenStack[i].OnResume();
            }
        }

        public void OnReload() {
            for (int i = 0; i < ScreenStack.Count; i++) {
                ScreenStack[i].OnReload();
            }
        }
        /// <summary>
        /// Only disposes each screen's data and empties the list. The views stay in
        /// grdPageContainer until ShowAsRoot's animation callback removes them.
        /// </summary>
        private void ClearAllPage() {
            for (int i = 0; i < ScreenStack.Count; i++) {
                ScreenStack[i].OnDisposeData();
            }
            ScreenStack.Clear();
        }

        public enum AnimationType {
            None = 0,
            FaceInFaceOut = 1,
        }

        /// <summary>
        /// When OutPage is missing, as for the very first screen, the incoming page becomes opaque
        /// and the callback runs at once. Otherwise the out page fades to 0 over 100 ms, then the
        /// in page fades to 1 over 100 ms, and the callback runs on the main thread.
        /// </summary>
        private void RunAnimation(PageBase InPage, PageBase OutPage, AnimationType Type, Action callback) {
            if (InPage == null || OutPage == null) {
                InPage.Opacity = 1;
                callback.Invoke();
                return;
            }

            // Both pages are disabled so no taps reach them during the 200 ms transition.
            OutPage.IsEnabled = false;
            InPage.IsEnabled = false;
            Task.Factory.StartNew(async () => {
                await OutPage.FadeTo(0, 100);
                await InPage.FadeTo(1, 100);
                Device.BeginInvokeOnMainThread(() => {
                    callback();
                    OutPage.IsEnabled = true;
                    InPage.IsEnabled = true;
                });
            });
        }

        public void Show(string PageName, AnimationType Animation = AnimationType.None, bool ReUse = true, object Parameter = null) {
            // The machine's serial number is logged only when the parameter is a Machine with a
            // non-null serial. Every other case logs an empty string.
            if (Parameter is Machine machine && machine.ManufacturerSerialNumber != null)
            {
                Log.WriteView(PageName, Log.ScreenShowingType.ShowInSubFlow, machine.ManufacturerSerialNumber);
            }
            else
            {
                Log.WriteView(PageName, Log.ScreenShowingType.ShowInSubFlow, "");
            }
            PageBase inPage = null;
            PageBase outPage = null;
            try {
                // If page creation throws, the catch below logs it and returns before anything has
                // been pushed.
                inPage = GetPageInstance(PageName, Parameter);

                // The outgoing page is taken before the push, since afterwards the top of the
                // stack is the new page.
                if (ScreenStack.Count > 0)
                    outPage = ScreenStack[ScreenStack.Count - 1];
                inPage.VerticalOptions = LayoutOptions.Fill;
                inPage.HorizontalOptions = LayoutOptions.Fill;
                ScreenStack.Add(inPage);
                inPage.InputParameter = Parameter;
                // The page starts transparent so RunAnimation can fade it in.
                inPage.Opacity = 0;
                grdPageContainer.Children.Add(inPage);
                // Called after the push, so SupportDeviceOrientation already reports the new top
                // screen.
                OnValidatingOrientation();
            } catch (Exception f) {
                Log.WriteError(f.Message, f);
                return;
            }

            RunAnimation(inPage, outPage, AnimationType.FaceInFaceOut, () => {
                // The previous screen is only hidden, not removed, so ClosePage can show it again
                // with its state intact.
                if (outPage != null)
                    outPage.IsVisible = false;
                inPage.OnAppeared();
                // IsDataLoaded makes sure data is loaded only the first time a screen appears.
                if (!inPage.IsDataLoaded)
                    inPage.OnLoadData();

                GC.Collect();
                GC.WaitForPendingFinalizers();
            });

        }
        public void ShowAsRoot(string PageName, AnimationType Animation = AnimationType.None, bool ReUse = false) {
            Log.WriteView(PageName, Log.ScreenShowingType.ShowAsRoot, "");
            PageBase inPage = null;
            PageBase outPage = null;
            try {
                inPage = GetPageInstance(PageName, null);
                // The outgoing page is captured before ClearAllPage empties the stack, so the fade
                // still has a page to fade out.
                if (ScreenStack.Count > 0)
                    outPage = ScreenStack[ScreenStack.Count - 1];
                ClearAllPage();
                inPage.VerticalOptions = LayoutOptions.Fill;
                inPage.HorizontalOptions = LayoutOptions.Fill;
                ScreenStack.Add(inPage);
                inPage.Opacity = 0;
                grdPageContainer.Children.Add(inPage);
                OnValidatingOrientation();
            } catch (Exception f) {
                Log.WriteError(f.Message, f);
                return;
            }

            RunAnimation(inPage, outPage, AnimationType.FaceInFaceOut, () => {
                // Every child is removed, including old screens and any open modal holders. That
                // also removes inPage, which is why it is added back straight away.
                while (grdPageContainer.Children.Count > 0)
                    grdPageContainer.Children.RemoveAt(0);
                grdPageContainer.Children.Add(inPage);

                inPage.OnAppeared();
                if (!inPage.IsDataLoaded)
                    inPage.OnLoadData();

                GC.Collect();
                GC.WaitForPendingFinalizers();
            });
        }

        /// <summary>
        /// Only logs the request and adds nothing to the screen.
        /// </summary>
        public void ShowPopup(string PageName, AnimationType Animation = AnimationType.None, bool ReUse = true) {
            Log.WriteView(PageName, Log.ScreenShowingType.ShowPopup, "");
        }
        public void ClosePage() {
            PageBase inPage = null;
            PageBase outPage = null;
            // With fewer than two screens there is nothing to go back to, so the call does
            // nothing.
            if (ScreenStack.Count < 2) return;
            outPage = ScreenStack[ScreenStack.Count - 1];
            inPage = ScreenStack[ScreenStack.Count - 2];
            ScreenStack.Remove(outPage);
            //INFO: Xóa absolute layout điều kiện cho Dropdown màn hình mà ở trên ở dưới hiện hết 
            for (int i = grdPageContainer.Children.Count - 1; i >= 0; i--) {
                if (grdPageContainer.Children[i] is AbsoluteLayout)
                    grdPageContainer.Children.RemoveAt(i);
            }

            Log.WriteView(inPage.GetType().Name, Log.ScreenShowingType.BackTo, "");
            // The previous screen was hidden by Show. It is made visible at opacity 0 so it can
            // fade in.
            inPage.Opacity = 0;
            inPage.IsVisible = true;
            OnValidatingOrientation();
            // This runs before the transition starts, so the screen can refresh while it is still
            // transparent.
            inPage.OnReloadAfterClosePage();

            RunAnimation(inPage, outPage, AnimationType.FaceInFaceOut, () => {
                // The closed screen's view is removed and its data disposed only after it has
                // faded out.
                grdPageContainer.Children.Remove(outPage);
                outPage.OnDisposeData();

                inPage.OnAppeared();
                if (!inPage.IsDataLoaded)
                    inPage.OnLoadData();

                GC.Collect();
                GC.WaitForPendingFinalizers();
            });

        }

        /// <summary>
        /// Adds the control on top of the current screen, sized and placed at bounds, without a
        /// stack entry. The 200 ms fade-in is not awaited, and CloseUC removes the control.
        /// </summary>
        public void ShowUC(UCBase content, Rectangle bounds, AnimationType animation) {
            content.Opacity = 0;
            content.WidthRequest = bounds.Width;
            content.HeightRequest = bounds.Height;
            grdPageContainer.Children.Add(content);
            content.Layout(bounds);
            content.FadeTo(1, 200);
        }
        /// <summary>
        /// Always returns true, so the hardware back button is always consumed. With two or more
        /// screens, the top screen's OnBack decides whether ClosePage runs. With a single screen, a
        /// logged-in user goes to TopPage, going back from TopPage logs out to LoginPage, and
        /// LoginPage itself stays put.
        /// </summary>
        public bool GoBack() {
            if (ScreenStack.Count >= 2) {
                if (ScreenStack[ScreenStack.Count - 1].OnBack()) ClosePage();
            } else if (Shared.CurrentPage == null) { 
                return true;
            }
            else
            {
                if (Shared.CurrentPage.GetType().Name != "TopPage" && GlobalData.IsLogined)
                {
                    GlobalData.CurrentFuction = GlobalData.Functions.Home;
                    ShowAsRoot("TopPage", AnimationType.None, false);
                }
                else if(Shared.CurrentPage.GetType().Name == "TopPage") { 
                    // Logout when user goes back from toppage
                    Firebase.LogEvent("logout", new Dictionary<string, string>() { { "user_id", GlobalData.UserID } });
                    // Clears the URL-launch state so the next login does not reuse it.
                    GlobalData.IsOpenViaURL = false;
                    GlobalData.OpenUrl = null;
                    ShowAsRoot("LoginPage", AnimationType.None, false);
                }
                else if (Shared.CurrentPage.GetType().Name != "LoginPage")
                    ShowAsRoot("LoginPage", AnimationType.None, false);
            }
            return true;
        }
        protected override bool OnBackButtonPressed() {
            return GoBack();
        }
        public void CloseUC(UCBase content, AnimationType animation) {
            SetEnableInteraction(false);
            // Fades the control from 1 to 0 in 16 ms steps over 200 ms, with input disabled until
            // the control has been removed.
            content.Animate("RemovePage", d => { content.Opacity = d; }, 1, 0, 16, 200, Easing.Linear, (sim, d) => {
                grdPageContainer.Children.Remove(content);
                SetEnableInteraction(true);
            });
        }
        /// <summary>
        /// With non-zero bounds, the content goes into a transparent AbsoluteLayout, offset by
        /// grdMain's origin: bounds X 50 with grdMain at X 10 places it at 40. Otherwise the
        /// content is centred in a new Grid. Input stays disabled until the 200 ms fade-in ends,
        /// and only then are the outside-tap handler and finished applied.
        /// </summary>
        public void ShowModal(UCBase content, Rectangle bounds = default(Rectangle), AnimationType animation = AnimationType.FaceInFaceOut, bool closedTouchOutside = false, Action callback = null, Action finished = null) {
            SetEnableInteraction(false);
            Layout childHolder;
            if (bounds != Rectangle.Zero) {
                var layout = new AbsoluteLayout { VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill, BackgroundColor = Color.Transparent };
                content.WidthRequest = bounds.Width;
                content.HeightRequest = bounds.Height;
                layout.Children.Add(content);
                AbsoluteLayout.SetLayoutBounds(content,
                    new Rectangle(bounds.X - getGridMain.Bounds.X, bounds.Y - getGridMain.Bounds.Y, bounds.Width, bounds.Height));
                childHolder = layout;
            } else {
                var grid = new Grid();
                content.VerticalOptions = LayoutOptions.Center;
                content.HorizontalOptions = LayoutOptions.Center;
                grid.Children.Add(content);
                childHolder = grid;
            }
            grdPageContainer.Children.Add(childHolder);
            childHolder.Opacity = 0;
            childHolder.Animate("AddPage", d => { childHolder.Opacity = d; }, 0, 1, 16, 200, Easing.Linear, (sim, d) => {
                SetEnableInteraction(true);
                if (closedTouchOutside) {
                    var tapless = new TapGestureRecognizer();
                    // The tap recognizer sits on the full-size holder, so a tap on it closes the
                    // modal through CloseModal with the callback passed along.
                    tapless.Tapped += (s, e) => {
                        if (callback == null)
                            CloseModal(AnimationType.FaceInFaceOut);
                        else
                            CloseModal(AnimationType.FaceInFaceOut, callback);
                    };
                    childHolder.GestureRecognizers.Add(tapless);
                }
                if (finished != null) {
                    finished();
                }
            });
        }

        public void CloseModal(AnimationType animation = AnimationType.FaceInFaceOut, Action callback = null) {   
            SetEnableInteraction(false);
            // Removes whatever child is topmost. The cast requires that child to be a Layout, as
            // ShowModal's holders are. The callback runs synchronously right after the removal.
            Layout lastLayout = (Layout)grdPageContainer.Children[grdPageContainer.Children.Count - 1];
            grdPageContainer.Children.Remove(lastLayout);
            if (callback != null) callback();
            SetEnableInteraction(true);
        }

        public void ShowLoadingIndcator() {
            // With no current screen, for example during the splash, the indicator is not shown.
            if (CurrentPage == null) 
                return;
            grdLoadingIndicator.IsVisible = true;
            loadingIndicator.IsRunning = true;
        }

        public void CloseLoadingIndcator() {
            loadingIndicator.IsRunning = false;
            grdLoadingIndicator.IsVisible = false;
        }

        /// <summary>
        /// A single timer is reused: each new notice stops it and starts it again, so the notice
        /// fades out 2 seconds after the latest message.
        /// </summary>
        private Timer myTimer = null;
        public void ShowMessageNotice(string content) {
            MsgNoticeContent = content;
            // Cancels any fade-out in progress so the new message shows at 0.9 opacity.
            this.msgNotice.CancelAnimations();
            this.msgNotice.IsVisible = true;
            this.msgNotice.Opacity = 0.9;
            if (myTimer == null) {
                myTimer = new Timer(TimeSpan.FromSeconds(2), () => {
                    msgNotice.Animate("ShowNotice", d => { msgNotice.Opacity = d; }, 0.9, 0, 16, 200, Easing.Linear, (arg1, arg2) => { msgNotice.IsVisible = false; });
                }, false);
            } else
                myTimer.Stop();
            myTimer.Start();
        }

        public void AppDisableProcess(ErrorCode LastErrorCode) {
            // Losing app access, or an SW2 session without a Cyvobex user id, logs the user out and
            // clears the URL-launch state; other errors only send a logged-in SW2 user with an id
            // back to TopPage in disabled mode.
            if (LastErrorCode == ErrorCode.CyvobexAppUseError || (GlobalData.SystemFlg == GlobalData.SystemFlgs.SW2 && string.IsNullOrEmpty(GlobalData.CyvobexUserId))) {
                // If the current screen is already LoginPage, nothing happens, which avoids
                // logging the logout twice.
                if (CurrentPage.GetType().Name != "LoginPage") {
                    Firebase.LogEvent("logout", new Dictionary<string, string>() { { "user_id", GlobalData.UserID } });
                    GlobalData.SystemFlg = null;
                    GlobalData.IsOpenViaURL = false;
                    GlobalData.OpenUrl = null;
                    ShowAsRoot("LoginPage");
                }
            } else {
                if (GlobalData.IsLogined) {
                    if (GlobalData.SystemFlg == GlobalData.SystemFlgs.SW2 && !string.IsNullOrEmpty(GlobalData.CyvobexUserId)) {
                        // The flag is set before ShowAsRoot, so it is already in place when
                        // TopPage is created and initialised.
                        GlobalData.Sw2DisableFlg = true;
                        ShowAsRoot("TopPage");
                    }
                }
            }
        }
    }
}
