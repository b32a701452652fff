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

            GlobalData.ServiceBaseCyvoBexURL = server + "cyvobex/";
            GlobalData.ServiceBaseSw2URL = server + "sw2/";

            host.Main.Invoke(() =>
            {
                host.App = new App();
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
