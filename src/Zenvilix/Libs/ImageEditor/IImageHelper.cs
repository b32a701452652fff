/*
 * Async image save taking bytes, a file name and an optional folder that is null by default.
 */
using System.Threading.Tasks;

namespace Zenvilix.Libs.ImageEditor
{
    public interface IImageHelper
    {
        Task<bool> SaveImageAsync(byte[] data, string filename, string folder = null);
    }
}
