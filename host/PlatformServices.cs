// Stands in for the phone's platform project (Android/iOS), headless: see README "Stand-ins".
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CyvoBex.Host
{
    /// <summary>
    /// What Forms.Init sets up on a phone: Device's platform services (main thread, timers, the
    /// animation ticker, named sizes), the device info and the system resources.
    /// </summary>
    public class PlatformServices : IPlatformServices
    {
        private readonly MainThread main;

        public PlatformServices(MainThread main)
        {
            this.main = main;
        }

        public bool IsInvokeRequired { get { return !main.IsCurrent; } }

        public OSAppTheme RequestedTheme { get { return OSAppTheme.Light; } }

        /// <summary>
        /// The platform is reported as Android, so Device.RuntimePlatform checks in the app take
        /// their Android branches.
        /// </summary>
        public string RuntimePlatform { get { return Device.Android; } }

        public void BeginInvokeOnMainThread(Action action)
        {
            main.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new FrameTicker(main);
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            // The UTF-8 bytes are hashed and written as 32 lowercase hex characters, and GetHash
            // returns the same value.
            var bytes = MD5.HashData(Encoding.UTF8.GetBytes(input));
            return Convert.ToHexString(bytes).ToLowerInvariant();
        }

        /// <summary>Android's text sizes in dp.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            // Each name has a fixed size, the element type and useOldSizes are ignored, and a name
            // not listed gets 14.
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                // The body is read fully into a MemoryStream before the client is disposed, so the
                // returned stream stays readable. A status outside 2xx throws
                // HttpRequestException.
                var response = await client.GetAsync(uri, cancellationToken);
                response.EnsureSuccessStatusCode();
                return new MemoryStream(await response.Content.ReadAsByteArrayAsync(cancellationToken));
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            throw new NotSupportedException("No isolated storage on this host");
        }

        public void OpenUriAction(Uri uri)
        {
            Console.WriteLine("Open: " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            System.Threading.Timer timer = null;
            // Each timer fires once and is re-armed only after the callback has run on the main
            // thread. Runs therefore never overlap, and the interval counts from the end of one
            // run to the next. Returning false disposes the timer; AppHost's page check, for
            // example, re-arms 50 ms after each run.
            timer = new System.Threading.Timer(_ => main.Post(() =>
            {
                if (!callback())
                    timer.Dispose();
                else
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication()
        {
            // Completing the queue lets the main thread run the actions already queued and then
            // end. Later posts throw, as BlockingCollection.Add does after CompleteAdding.
            main.Stop();
        }

        /// <summary>
        /// Nothing is rendered here; a view asks for its requested size, or for a size that
        /// fits its text.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // A side left at -1 (unset) is measured from the text. For a Label reading "Hello" at
            // font size 14 with no requests, width is min(5 × 14 × 0.6, constraint) = 42 and
            // height is 14 × 1.4 = 19.6.
            double width = view.WidthRequest, height = view.HeightRequest;
            if (width < 0 || height < 0)
            {
                string text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? "";
                // Only Label and Button font sizes are read, so an Entry or any other view is
                // measured at 14. A view with no text gets width 0.
                double fontSize = (view as Label)?.FontSize ?? (view as Button)?.FontSize ?? 14;
                // An unbounded constraint becomes double.MaxValue, so Math.Min keeps the text
                // width.
                if (width < 0) width = Math.Min(text.Length * fontSize * 0.6, double.IsInfinity(widthConstraint) ? double.MaxValue : widthConstraint);
                if (height < 0) height = fontSize * 1.4;
            }
            return new SizeRequest(new Size(width, height));
        }

        /// <summary>The animation ticker: a 60 Hz signal on the main thread while animations run.</summary>
        private class FrameTicker : Ticker
        {
            private readonly MainThread main;
            private System.Threading.Timer timer;

            public FrameTicker(MainThread main) { this.main = main; }

            protected override void EnableTimer()
            {
                // A 16 ms period gives about 60 ticks a second. Each tick posts SendSignals, so
                // animation steps run on the main thread.
                timer = new System.Threading.Timer(_ => main.Post(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                timer?.Dispose();
                timer = null;
            }
        }
    }

    /// <summary>The phone's screen, from the setting CYVOBEX_SCREEN ("WIDTHxHEIGHT@DENSITY").</summary>
    public class HostDeviceInfo : DeviceInfo
    {
        public HostDeviceInfo(Screen screen)
        {
            // The sizes are copied when the object is built, so later changes to the Screen do not
            // reach Device.Info.
            PixelScreenSize = new Size(screen.PixelWidth, screen.PixelHeight);
            ScaledScreenSize = new Size(screen.Width, screen.Height);
            ScalingFactor = screen.Density;
        }

        public override Size PixelScreenSize { get; }

        public override Size ScaledScreenSize { get; }

        public override double ScalingFactor { get; }
    }

    public class Screen
    {
        /// <summary>
        /// The defaults describe a 1080 by 1920 pixel screen at density 2.625, about 411 by 731 dp.
        /// </summary>
        public double PixelWidth = 1080, PixelHeight = 1920, Density = 2.625;

        public double Width { get { return PixelWidth / Density; } }

        public double Height { get { return PixelHeight / Density; } }

        public static Screen FromSetting()
        {
            var screen = new Screen();
            var setting = Environment.GetEnvironmentVariable("CYVOBEX_SCREEN");
            if (!string.IsNullOrEmpty(setting))
            {
                // The setting is split on both separators, so "720x1280@2" gives 720, 1280 and 2,
                // which is 360 by 640 dp. Without "@DENSITY" the density stays 2.625. A value with
                // no x has no second part and throws, and a non-number throws FormatException.
                var parts = setting.Split('x', '@');
                screen.PixelWidth = double.Parse(parts[0], CultureInfo.InvariantCulture);
                screen.PixelHeight = double.Parse(parts[1], CultureInfo.InvariantCulture);
                if (parts.Length > 2)
                    screen.Density = double.Parse(parts[2], CultureInfo.InvariantCulture);
            }
            return screen;
        }
    }

    /// <summary>The platform's system styles; nothing here looks them up.</summary>
    public class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }
}
