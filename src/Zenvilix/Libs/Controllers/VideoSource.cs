namespace Zenvilix.Libs.Controllers
{
    /// <summary>
    /// The video a VideoPlayer plays: a file on the device.
    /// </summary>
    public class VideoSource
    {
        public string File { get; private set; }

        public static VideoSource FromFile(string file)
        {
            return new VideoSource { File = file };
        }
    }
}
