// Stands in for the VideoTrimmer plugin's service. No video codec runs here, so a trim is
// always reported as not done.
using System.Threading.Tasks;

namespace VideoTrimmer.Services
{
    public class VideoTrimmerService
    {
        public static VideoTrimmerService Instance { get; } = new VideoTrimmerService();

        /// <summary>Times are in milliseconds; answers false: nothing was trimmed.</summary>
        public Task<bool> TrimAsync(int startMilliseconds, int endMilliseconds, string inputPath, string outputPath)
        {
            return Task.FromResult(false);
        }
    }
}

namespace VideoTrimmer
{
}
