// Stand-in for Plugin.Media.Abstractions: the media interface, the media file and the option classes.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsTakePhotoSupported { get; }

        bool IsPickPhotoSupported { get; }

        bool IsTakeVideoSupported { get; }

        bool IsPickVideoSupported { get; }

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);

        Task<MediaFile> TakeVideoAsync(StoreVideoOptions options);

        Task<MediaFile> PickVideoAsync();
    }

    public enum PhotoSize
    {
        Full,
        MaxWidthHeight
    }

    /// <summary>Where a taken photo or video is stored: Directory and Name under the app's data folder.</summary>
    public class StoreMediaOptions
    {
        public string Directory { get; set; }

        public string Name { get; set; }
    }

    public class StoreCameraMediaOptions : StoreMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;

        /// <summary>Largest side in pixels when PhotoSize is MaxWidthHeight.</summary>
        public int? MaxWidthHeight { get; set; }
    }

    public class StoreVideoOptions : StoreCameraMediaOptions
    {
        public TimeSpan DesiredLength { get; set; } = TimeSpan.FromMinutes(10);
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;

        public int? MaxWidthHeight { get; set; }
    }

    public sealed class MediaFile : IDisposable
    {
        private bool disposed;

        public MediaFile(string path)
        {
            Path = path ?? throw new ArgumentNullException(nameof(path));
        }

        public string Path { get; }

        /// <summary>A new read stream on the file each time; it stays usable after the MediaFile is disposed.</summary>
        public Stream GetStream()
        {
            if (disposed) throw new ObjectDisposedException(nameof(MediaFile));
            return new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public void Dispose() => disposed = true;
    }
}
