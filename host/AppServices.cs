// Stands in for the phone's platform project (Android/iOS), headless: see README "Stand-ins".
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CyvoBex.Commons;
using SkiaSharp;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.ImageEditor;

namespace CyvoBex.Host
{
    /// <summary>The app's private folder: setting CYVOBEX_DATA_DIR, else LocalApplicationData/CyvoBex.</summary>
    public static class DataFolder
    {
        /// <summary>
        /// The folder is resolved on every call. A blank or whitespace-only CYVOBEX_DATA_DIR counts
        /// as unset, and sub is joined under the base, so with no setting Get("Documents") gives
        /// LocalApplicationData/CyvoBex/Documents. CreateDirectory makes every missing level and
        /// does nothing when the folder exists, so callers can write into the returned path at
        /// once.
        /// </summary>
        public static string Get(string sub = null)
        {
            var dir = Environment.GetEnvironmentVariable("CYVOBEX_DATA_DIR");
            if (string.IsNullOrWhiteSpace(dir))
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CyvoBex");
            if (sub != null)
                dir = Path.Combine(dir, sub);
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    /// <summary>Where the app's bundled web files (terms and conditions) are: host/www, shipped beside the host.</summary>
    public class BaseUrl : IBaseUrl
    {
        public string Get()
        {
            // The path comes from the running program's base folder, not the working directory, so
            // it holds wherever the host is started from.
            return Path.Combine(AppContext.BaseDirectory, "www");
        }
    }

    /// <summary>Analytics: the events are printed and kept.</summary>
    public class FirebaseLog : IFirebase
    {
        /// <summary>
        /// It is static, so every instance adds to one queue, and concurrent because logging may
        /// come from any thread; nothing here removes entries.
        /// </summary>
        public static readonly ConcurrentQueue<string> Events = new ConcurrentQueue<string>();

        public void LogEvent(string eventName, Dictionary<string, string> paramenters)
        {
            // A null dictionary logs as no parameters. Each pair prints as KeyValuePair does, so
            // LogEvent("open", {id: 3}) records "event open [id, 3]".
            Record("event " + eventName + " " + string.Join(", ", paramenters ?? new Dictionary<string, string>()));
        }

        public void LogUserProperty(string userId, Dictionary<string, string> properties)
        {
            Record("user " + userId + " " + string.Join(", ", properties ?? new Dictionary<string, string>()));
        }

        public void LogException(string message, string stackTrace)
        {
            Record("exception " + message);
        }

        private static void Record(string line)
        {
            Events.Enqueue(line);
            Console.WriteLine("Firebase: " + line);
        }
    }

    /// <summary>The map library is ready at once; nothing is drawn here.</summary>
    public class InitMap : IInitMap
    {
        public int GetGooglePlayServicesStatus()
        {
            return 0;
        }

        public bool InitGoogleMap()
        {
            return true;
        }
    }

    /// <summary>The device's language: setting CYVOBEX_LANGUAGE (e.g. "ja-JP"), else en-US.</summary>
    public class Localize : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo()
        {
            var name = Environment.GetEnvironmentVariable("CYVOBEX_LANGUAGE");
            // A null or empty setting falls back to en-US, and a name that is no known culture
            // makes the constructor throw CultureNotFoundException.
            return new CultureInfo(string.IsNullOrEmpty(name) ? "en-US" : name);
        }

        public void SetLocale(CultureInfo ci)
        {
            // The defaults reach threads that have not set a culture of their own, while the
            // current thread is set directly in case it already has one.
            CultureInfo.DefaultThreadCurrentCulture = ci;
            CultureInfo.DefaultThreadCurrentUICulture = ci;
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }
    }

    /// <summary>Image work with SkiaSharp; files in the app's folder.</summary>
    public class MediaUtilityService : IMediaUtility
    {
        private readonly Screen screen;

        public MediaUtilityService(Screen screen)
        {
            this.screen = screen;
        }

        public byte[] ResizeImage(byte[] imageData, float reqWidth, float reqHeight, bool withDensity, bool keepAspectRatio, float compresstionQuality = 1f, ImageTypes image = ImageTypes.Png)
        {
            using (var bitmap = SKBitmap.Decode(imageData))
            {
                // With withDensity the box is in dp. At the default density 2.625,
                // ResizeCyvobexMapIcon's 40 by 40 becomes 105 by 105 pixels. A 400 by 200 image
                // then gets scale min(0.2625, 0.525, 1) = 0.2625, which is 105 by 52.5, truncated
                // to 105 by 52.
                double width = withDensity ? reqWidth * screen.Density : reqWidth;
                double height = withDensity ? reqHeight * screen.Density : reqHeight;
                if (keepAspectRatio)
                {
                    // Capping the scale at 1 keeps an image smaller than the box at its size.
                    // Without keepAspectRatio the image is stretched to the exact box, up or down.
                    double scale = Math.Min(Math.Min(width / bitmap.Width, height / bitmap.Height), 1);
                    width = bitmap.Width * scale;
                    height = bitmap.Height * scale;
                }
                // Math.Max keeps each side at least one pixel. Only ImageTypes.Jpeg gives JPEG;
                // any other value encodes PNG, where Skia ignores the quality.
                using (var resized = bitmap.Resize(new SKImageInfo(Math.Max(1, (int)width), Math.Max(1, (int)height)), SKFilterQuality.High))
                    return Encode(resized, image == ImageTypes.Jpeg ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Png, compresstionQuality);
            }
        }

        public byte[] ImageToPNG(byte[] imageData)
        {
            using (var bitmap = SKBitmap.Decode(imageData))
                return Encode(bitmap, SKEncodedImageFormat.Png, 1);
        }

        public byte[] ImageToJPEG(byte[] imageData)
        {
            using (var bitmap = SKBitmap.Decode(imageData))
                return Encode(bitmap, SKEncodedImageFormat.Jpeg, 1);
        }

        public byte[] ResizeCyvobexMapIcon(byte[] imageData)
        {
            return ResizeImage(imageData, 40, 40, true, true);
        }

        public byte[] ImageReCompresstionQuality(byte[] imageData, float compresstionQuality = 1f)
        {
            // The result is JPEG whatever the input format, so any transparency is dropped; a
            // quality of 0.8 encodes at 80.
            using (var bitmap = SKBitmap.Decode(imageData))
                return Encode(bitmap, SKEncodedImageFormat.Jpeg, compresstionQuality);
        }

        public string SaveFile(byte[] data, string fileName)
        {
            // The file goes into the app folder's root. A file of the same name is overwritten,
            // and the full path is returned.
            var path = Path.Combine(DataFolder.Get(), fileName);
            File.WriteAllBytes(path, data);
            return path;
        }

        /// <summary>No video codec here: the file is copied under the .mp4 name.</summary>
        public Task<string> VideoToMp4(string path, string fileName)
        {
            // The extension is appended, not swapped: "clip" gives clip.mp4, and the copy
            // overwrites an earlier file of that name.
            var target = Path.Combine(DataFolder.Get(), fileName + ".mp4");
            File.Copy(path, target, true);
            return Task.FromResult(target);
        }

        /// <summary>No video codec here: the length in seconds is unknown, 0.</summary>
        public int GetVideoLenght(string path)
        {
            return 0;
        }

        public string RotateRightImage(string path)
        {
            using (var bitmap = SKBitmap.Decode(path))
            using (var rotated = new SKBitmap(bitmap.Height, bitmap.Width))
            {
                using (var canvas = new SKCanvas(rotated))
                {
                    // Translating by the new width and then rotating 90 degrees clockwise maps a
                    // source point (x, y) to (newWidth - y, x). A 400 by 300 image becomes 300 by
                    // 400, with its top-left corner at the top-right.
                    canvas.Translate(rotated.Width, 0);
                    canvas.RotateDegrees(90);
                    canvas.DrawBitmap(bitmap, 0, 0);
                }
                // The canvas is disposed before encoding so its drawing is finished. Only a .png
                // name keeps PNG; any other extension is written as JPEG back over the same file.
                var format = path.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg;
                File.WriteAllBytes(path, Encode(rotated, format, 1));
            }
            return path;
        }

        private static byte[] Encode(SKBitmap bitmap, SKEncodedImageFormat format, float quality)
        {
            // Quality is clamped to 0..1 and scaled to Skia's 0..100, so 0.8 becomes 80 and 1.5
            // becomes 100.
            using (var data = bitmap.Encode(format, (int)Math.Round(Math.Clamp(quality, 0, 1) * 100)))
                return data.ToArray();
        }
    }

    /// <summary>No PDF viewer here: what would be opened is printed and kept.</summary>
    public class PdfUtils : IPDFUtils
    {
        public static readonly ConcurrentQueue<string> Opened = new ConcurrentQueue<string>();

        public void OpendPDFFile()
        {
            Opened.Enqueue("file");
            Console.WriteLine("PDF: file");
        }

        public void OpenPDFUrl(string Url)
        {
            Opened.Enqueue(Url);
            Console.WriteLine("PDF: " + Url);
        }
    }

    /// <summary>Named timers whose callbacks run on the main thread.</summary>
    public class TimerService : ITimerBase
    {
        private readonly MainThread main;
        private readonly ConcurrentDictionary<string, System.Threading.Timer> timers = new ConcurrentDictionary<string, System.Threading.Timer>();

        public TimerService(MainThread main)
        {
            this.main = main;
        }

        public void Start(string timerName, EventHandler CallBackMethod, int dueTime, int period)
        {
            // Stopping first means Start with a name already in use disposes that timer and
            // replaces it, rather than running both.
            Stop(timerName);
            // dueTime and period are milliseconds, and a period of 0 or Timeout.Infinite fires
            // once. Each tick arrives on a pool thread and is posted to the main thread, so the
            // handler runs in order with the UI, with this service as sender.
            timers[timerName] = new System.Threading.Timer(_ => main.Post(() => CallBackMethod(this, EventArgs.Empty)), null, dueTime, period);
        }

        public void Stop(string timerName)
        {
            if (timers.TryRemove(timerName, out var timer))
                timer.Dispose();
        }
    }

    /// <summary>The screen and device state of the phone.</summary>
    public class UIUtilsService : IUIUtils
    {
        private readonly Screen screen;

        public static int NotificationNumber;
        public static RContentPage.DeviceOrientation Orientation;

        public UIUtilsService(Screen screen)
        {
            this.screen = screen;
        }

        public double DeviceWidth() { return screen.Width; }

        public double DeviceHeight() { return screen.Height; }

        public bool IsGPSEnabled() { return true; }

        /// <summary>By the screen's width in dp.</summary>
        public ScreenSizeType DetectScreenSizeType()
        {
            // The shorter side is used, so turning the screen keeps the class. The default screen
            // is 411 dp across, which gives Medium; 360 gives Small, and 600 or more gives
            // MediumTablet.
            double width = Math.Min(screen.Width, screen.Height);
            if (width >= 600) return ScreenSizeType.MediumTablet;
            if (width >= 480) return ScreenSizeType.Large;
            if (width >= 400) return ScreenSizeType.Medium;
            if (width >= 340) return ScreenSizeType.Small;
            return ScreenSizeType.Xsmall;
        }

        public string OSVersion() { return Environment.OSVersion.VersionString; }

        public void PreventSleepMode(bool isPrevent) { }

        public void RequestAllowLocation() { }

        public void UpdateNotificationNumberIcon(int number) { NotificationNumber = number; }

        public byte[] ResizeIconForDisplayAtMap(byte[] iconBytes)
        {
            // The box is 30 dp, which is 78.75 at density 2.625, so the icon is at most 78 pixels
            // a side and is never upscaled.
            return new MediaUtilityService(screen).ResizeImage(iconBytes, 30, 30, true, true);
        }

        public void SetScreenOrientation(RContentPage.DeviceOrientation orientation) { Orientation = orientation; }
    }

    /// <summary>Saves edited images into the app's Pictures folder.</summary>
    public class ImageHelper : IImageHelper
    {
        public Task<bool> SaveImageAsync(byte[] data, string filename, string folder = null)
        {
            // A null folder joins an empty name, so the file lands directly in Pictures. The
            // folder is created if missing, and a file of the same name is overwritten.
            var dir = DataFolder.Get(Path.Combine("Pictures", folder ?? ""));
            File.WriteAllBytes(Path.Combine(dir, filename), data);
            return Task.FromResult(true);
        }
    }

    /// <summary>The picked video is the file named by the setting CYVOBEX_VIDEO; none when unset.</summary>
    public class VideoPicker : IVideoPicker
    {
        public Task<string> GetVideoFileAsync()
        {
            var path = Environment.GetEnvironmentVariable("CYVOBEX_VIDEO");
            // An empty setting counts as unset and yields null, as when nothing is picked. A set
            // path is returned without checking that the file exists.
            return Task.FromResult(string.IsNullOrEmpty(path) ? null : path);
        }
    }
}
