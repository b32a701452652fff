// Stand-in for Xamarin.Essentials.MediaPicker, FileBase and FileResult: the "picked" or "captured" file is the
// one named by env CYVOBEX_PICK_FILE; when it is unset the user cancelled (null).
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Has no ContentType, which Xamarin.Essentials' FileBase also carries.
    /// </summary>
    public abstract class FileBase
    {
        protected FileBase(string fullPath)
        {
            if (fullPath == null) throw new ArgumentNullException(nameof(fullPath));
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }

        public string FileName { get; set; }

        public Task<Stream> OpenReadAsync() =>
            Task.FromResult<Stream>(new FileStream(FullPath, FileMode.Open, FileAccess.Read, FileShare.Read));
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath) : base(fullPath)
        {
        }
    }

    public static class MediaPicker
    {
        /// <summary>
        /// These take no MediaPickerOptions argument and show no picker or camera, unlike
        /// Xamarin.Essentials.
        /// </summary>
        public static Task<FileResult> PickPhotoAsync() => Task.FromResult(Chosen());

        public static Task<FileResult> PickVideoAsync() => Task.FromResult(Chosen());

        public static Task<FileResult> CapturePhotoAsync() => Task.FromResult(Chosen());

        private static FileResult Chosen()
        {
            var path = Environment.GetEnvironmentVariable("CYVOBEX_PICK_FILE");
            if (string.IsNullOrWhiteSpace(path))
                return null;
            path = Path.GetFullPath(path);
            if (!File.Exists(path))
                throw new FileNotFoundException("CYVOBEX_PICK_FILE names a file that does not exist", path);
            return new FileResult(path);
        }
    }
}
