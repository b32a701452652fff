/*
 * Wraps image bytes in a small value type and hands image, video and file work to a platform
 * implementation of IMediaUtility, fetched from DependencyService on each call. Video trimming
 * goes to VideoTrimmerService instead. The image helpers pass bytes to the platform service and
 * wrap the bytes it returns in a new MediaUtility, so callers read the result through imageBytes.
 * The string and task helpers return the platform result unchanged.
 */
using System;
using System.Threading.Tasks;
using SkiaSharp;
using System.Web;
using Xamarin.Forms;
using System.IO;
using CyvoBex.Commons;
using VideoTrimmer;
using VideoTrimmer.Services;
using Xamarin.Forms.GoogleMaps;
using System.Linq;

namespace CyvoBex.Commons
{
    public struct MediaUtility
    {
        public byte[] imageBytes { get; }    
        public MediaUtility(byte[] imgBytes)
        {            
            imageBytes = imgBytes;
        }
        
        /// <summary>
        /// Reads the stream from its current position to the end into memory. The caller keeps
        /// ownership of the stream, which is not closed here.
        /// </summary>
        public MediaUtility(System.IO.Stream ImageStream)
        {
            using (var ms = new System.IO.MemoryStream())
            {
                ImageStream.CopyTo(ms);
                imageBytes = ms.ToArray();
            }
        }

        /// <summary>
        /// Every static helper resolves IMediaUtility again, so a missing platform registration
        /// only shows up when a helper is called.
        /// </summary>
        public static MediaUtility ResizeImage(byte[] imageBytes, float reqWidth, float reqHeight, bool withDensity = true, bool keepAspectRatio = true, float compresstionQuality = 1.0f, ImageTypes imageType = ImageTypes.Png)
        {
            return new MediaUtility(DependencyService.Get<IMediaUtility>().ResizeImage(imageBytes, reqWidth, reqHeight, withDensity, keepAspectRatio, compresstionQuality, imageType));
        }

        public static MediaUtility ImageToPNG(byte[] imageBytes)
        {
            return new MediaUtility(DependencyService.Get<IMediaUtility>().ImageToPNG(imageBytes));
        }

        public static MediaUtility ImageToJPEG(byte[] imageBytes)
        {
            return new MediaUtility(DependencyService.Get<IMediaUtility>().ImageToJPEG(imageBytes));
        }

        public static MediaUtility ResizeCyvobexMapIcon(byte[] imageBytes)
        {
            return new MediaUtility(DependencyService.Get<IMediaUtility>().ResizeCyvobexMapIcon(imageBytes));
        }

        public static MediaUtility ImageReCompresstionQuality(byte[] imageBytes, float compresstionQuality = 1.0f)
        {
            return new MediaUtility(DependencyService.Get<IMediaUtility>().ImageReCompresstionQuality(imageBytes, compresstionQuality));
        }

        public static string SaveFile(byte[] data, string filename)
        {
            return DependencyService.Get<IMediaUtility>().SaveFile(data, filename);
        }

        public static async Task<string> VideoToMp4(string path, string fileName)
        {
            return await DependencyService.Get<IMediaUtility>().VideoToMp4(path, fileName);
        }

        /// <summary>
        /// Converts the second bounds to milliseconds before trimming, so 5 and 12 become 5000 and
        /// 12000. The result is true only when the trimmer reports success.
        /// </summary>
        public static async Task<Boolean> TrimVideoAsync(int startTimeinSeconds, int endTimeSeconds, string inputFilePath, string outputPath)
        {
            if (await VideoTrimmerService.Instance.TrimAsync(startTimeinSeconds * 1000, endTimeSeconds * 1000, inputFilePath, outputPath))
            {
                return true;
            }
            return false;
        }

        public static int GetVideoLenght(string path)
        {
            return DependencyService.Get<IMediaUtility>().GetVideoLenght(path);
        }

        public static string RotateRightImage(string path)
        {
            return DependencyService.Get<IMediaUtility>().RotateRightImage(path);
        }
    }
}
