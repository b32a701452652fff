/*
 * Declares media operations: image resizing, conversion and recompression return new byte arrays,
 * while saving, video conversion and rotation return strings.
 */
using System.Threading.Tasks;

namespace CyvoBex.Commons
{
    public enum ImageTypes
    {
        Png,
        Jpeg
    }

    public interface IMediaUtility
    {
        /// <summary>
        /// Unless callers pass them, compression quality defaults to 1 and the output type defaults
        /// to Png.
        /// </summary>
        byte[] ResizeImage(byte[] imageData, float reqWidth, float reqHeight, bool withDensity, bool keepAspectRatio, float compresstionQuality = 1f, ImageTypes image = ImageTypes.Png);

        byte[] ImageToPNG(byte[] imageData);

        byte[] ImageToJPEG(byte[] imageData);

        byte[] ResizeCyvobexMapIcon(byte[] imageData);

        byte[] ImageReCompresstionQuality(byte[] imageData, float compresstionQuality = 1f);

        string SaveFile(byte[] data, string fileName);

        Task<string> VideoToMp4(string path, string fileName);

        /// <summary>
        /// Returns an int length for the video at a path, for callers to check against a limit.
        /// </summary>
        int GetVideoLenght(string path);

        string RotateRightImage(string path);
    }
}
