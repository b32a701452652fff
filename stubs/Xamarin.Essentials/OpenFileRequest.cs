// Stand-in for Xamarin.Essentials' OpenFileRequest and ReadOnlyFile (what Launcher.OpenAsync opens).
namespace Xamarin.Essentials
{
    public class ReadOnlyFile
    {
        public ReadOnlyFile(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public class OpenFileRequest
    {
        public ReadOnlyFile File { get; set; }
    }
}
