// Stand-in for Plugin.Media.CrossMedia: the camera and gallery are the files named by env CYVOBEX_PHOTO and
// CYVOBEX_VIDEO (unset = the user cancelled, null). A taken photo or video is stored as a copy in the app's
// data folder (env CYVOBEX_DATA_DIR, default LocalApplicationData/CyvoBex), as a camera stores its shot; a
// picked one is returned where it is.
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        private static readonly Lazy<IMedia> current = new Lazy<IMedia>(() => new SettingMedia());

        public static bool IsSupported => true;

        public static IMedia Current => current.Value;
    }

    internal sealed class SettingMedia : IMedia
    {
        private static readonly object gate = new object();

        public bool IsTakePhotoSupported => true;

        public bool IsPickPhotoSupported => true;

        public bool IsTakeVideoSupported => true;

        public bool IsPickVideoSupported => true;

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            if (options == null) throw new ArgumentNullException(nameof(options));
            var source = Source("CYVOBEX_PHOTO");
            // The PhotoSize and MaxWidthHeight of options are ignored here, so the stored copy
            // keeps the source's full size, unlike Plugin.Media, which scales a taken photo down
            // to MaxWidthHeight when PhotoSize is MaxWidthHeight.
            return Task.FromResult(source == null ? null : new MediaFile(Store(source, options, "Pictures", "IMG")));
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            var source = Source("CYVOBEX_PHOTO");
            // The options are ignored and the file comes back at full size, while Plugin.Media
            // resizes a picked photo the same way when PickMediaOptions asks for MaxWidthHeight.
            return Task.FromResult(source == null ? null : new MediaFile(source));
        }

        public Task<MediaFile> TakeVideoAsync(StoreVideoOptions options)
        {
            if (options == null) throw new ArgumentNullException(nameof(options));
            var source = Source("CYVOBEX_VIDEO");
            return Task.FromResult(source == null ? null : new MediaFile(Store(source, options, "Movies", "VID")));
        }

        public Task<MediaFile> PickVideoAsync()
        {
            var source = Source("CYVOBEX_VIDEO");
            return Task.FromResult(source == null ? null : new MediaFile(source));
        }

        private static string Source(string setting)
        {
            var path = Environment.GetEnvironmentVariable(setting);
            if (string.IsNullOrWhiteSpace(path))
                return null;
            path = Path.GetFullPath(path);
            if (!File.Exists(path))
                throw new FileNotFoundException(setting + " names a file that does not exist", path);
            return path;
        }

        /// <summary>
        /// Copies the file to DATA/kind/Directory/Name (the source's extension when Name has none; a
        /// timestamped name when Name is empty), adding _1, _2 ... when that name is taken.
        /// </summary>
        private static string Store(string source, StoreMediaOptions options, string kind, string prefix)
        {
            var dir = Path.Combine(DataFolder(), kind);
            if (!string.IsNullOrWhiteSpace(options.Directory))
                dir = Path.Combine(dir, options.Directory.Trim(Path.DirectorySeparatorChar, '/'));
            if (!Path.GetFullPath(dir).StartsWith(Path.GetFullPath(DataFolder()), StringComparison.Ordinal))
                throw new ArgumentException("Directory must stay inside the app's data folder", nameof(options));
            Directory.CreateDirectory(dir);

            var ext = Path.GetExtension(source);
            var name = string.IsNullOrWhiteSpace(options.Name)
                ? prefix + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture) + ext
                : Path.GetFileName(options.Name);
            if (!Path.HasExtension(name))
                name += ext;

            lock (gate)
            {
                var target = Path.Combine(dir, name);
                for (var i = 1; File.Exists(target); i++)
                    target = Path.Combine(dir, Path.GetFileNameWithoutExtension(name) + "_" + i + Path.GetExtension(name));
                File.Copy(source, target);
                return target;
            }
        }

        private static string DataFolder()
        {
            var dir = Environment.GetEnvironmentVariable("CYVOBEX_DATA_DIR");
            if (string.IsNullOrWhiteSpace(dir))
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CyvoBex");
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
