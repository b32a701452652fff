/*
 * Contract whose single async call returns a picked video file as a string.
 */
using System.Threading.Tasks;

namespace Zenvilix.Libs.Controllers
{
    public interface IVideoPicker
    {
        Task<string> GetVideoFileAsync();
    }
}
