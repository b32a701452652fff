// Stands in for the phone's platform project (Android/iOS), headless: see README "Stand-ins".
using System;
using System.Threading;
using CyvoBex.Commons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.ImageEditor;

namespace CyvoBex.Host
{
    /// <summary>
    /// Starts the app as the phone's platform project does: the platform services, the app's
    /// platform interfaces, the server URLs from the setting CYVOBEX_SERVER, then App and its start.
    /// The page on top is printed each time it changes.
    /// </summary>
    public class AppHost
    {
        public const string DefaultServer = "http://127.0.0.1:5080/";

        public MainThread Main { get; private set; }
        public App App { get; private set; }
        public Screen Screen { get; private set; }
        public string LastPageName { get; private set; }

        public static AppHost Start(string server = null)
        {
            server = server ?? Environment.GetEnvironmentVariable("CYVOBEX_SERVER") ?? DefaultServer;
            if (!server.EndsWith("/"))
                server += "/";

            var host = new AppHost { Main = new MainThread(), Screen = Screen.FromSetting() };
            Device.PlatformServices = new PlatformServices(host.Main);
            Device.Info = new HostDeviceInfo(host.Screen);
            Device.SetIdiom(host.Screen.Width >= 600 ? TargetIdiom.Tablet : TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);

            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResourcesProvider());
            DependencyService.RegisterSingleton<IBaseUrl>(new BaseUrl());
            DependencyService.RegisterSingleton<IFirebase>(new FirebaseLog());
            DependencyService.RegisterSingleton<IInitMap>(new InitMap());
            DependencyService.RegisterSingleton<ILocalize>(new Localize());
            DependencyService.RegisterSingleton<IMediaUtility>(new MediaUtilityService(host.Screen));
            DependencyService.RegisterSingleton<IPDFUtils>(new PdfUtils());
            DependencyService.RegisterSingleton<ITimerBase>(new TimerService(host.Main));
            DependencyService.RegisterSingleton<IUIUtils>(new UIUtilsService(host.Screen));
            DependencyService.RegisterSingleton<IImageHelper>(new ImageHelper());
            DependencyService.RegisterSingleton<IVideoPicker>(new VideoPicker());

            // The app's documents folder (its logs, saved files) is its private one, as on a phone
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", DataFolder.Get("Documents"));
            GlobalData.ServiceBaseCyvoBexURL = server + "cyvobex/";
            GlobalData.ServiceBaseSw2URL = server + "sw2/";
            // K-Nav, the DTC guide the DTC history opens in the browser (the app names no address)
            GlobalData.KNavURL = Environment.GetEnvironmentVariable("CYVOBEX_KNAV") ?? server + "knav";

            host.Main.Invoke(() =>
            {
                host.App = new App();
                // As the phone's renderers do, each element put on screen is platform-enabled, so
                // Forms lays the pages out at the screen's size (the sizes come from GetNativeSize).
                EnablePlatform(host.App.MainPage);
                foreach (var element in host.App.MainPage.Descendants())
                    EnablePlatform(element);
                host.App.MainPage.DescendantAdded += (sender, e) => EnablePlatform(e.Element);
                host.App.MainPage.Layout(new Rectangle(0, 0, host.Screen.Width, host.Screen.Height));
                host.App.SendStart();
            });
            Device.StartTimer(TimeSpan.FromMilliseconds(50), () =>
            {
                host.PrintPageChange();
                return true;
            });
            return host;
        }

        private static void EnablePlatform(Element element)
        {
            if (element is VisualElement visual)
                visual.IsPlatformEnabled = true;
            if (element is ScrollView scroll)
            {
                scroll.ScrollToRequested -= ScrollTo;
                scroll.ScrollToRequested += ScrollTo;
            }
        }

        /// <summary>
        /// What the scroll view's renderer does: moves at once to the asked position (inside the
        /// content), reports it (Scrolled) and ends the ScrollToAsync task.
        /// </summary>
        private static void ScrollTo(object sender, ScrollToRequestedEventArgs e)
        {
            var scroll = (ScrollView)sender;
            var asked = e.Mode == ScrollToMode.Element
                ? scroll.GetScrollPositionForElement((VisualElement)e.Element, e.Position)
                : new Point(e.ScrollX, e.ScrollY);
            var content = scroll.ContentSize;
            var x = Math.Max(0, Math.Min(asked.X, content.Width - scroll.Width));
            var y = Math.Max(0, Math.Min(asked.Y, content.Height - scroll.Height));
            ((IScrollViewController)scroll).SetScrolledPosition(x, y);
            ((IScrollViewController)scroll).SendScrollFinished();
        }

        private void PrintPageChange()
        {
            var name = CyvoBex.MainPage.Shared?.CurrentPage?.GetType().Name;
            if (name != null && name != LastPageName)
            {
                LastPageName = name;
                Console.WriteLine("Page: " + name);
            }
        }
    }
}
