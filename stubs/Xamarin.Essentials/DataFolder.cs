// Stand-in for Xamarin.Essentials: the app's data folder, where the platform would keep the app's private files.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    internal static class DataFolder
    {
        /// <summary>Env CYVOBEX_DATA_DIR, default LocalApplicationData/CyvoBex; created when missing.</summary>
        public static string Get()
        {
            var dir = Environment.GetEnvironmentVariable("CYVOBEX_DATA_DIR");
            if (string.IsNullOrWhiteSpace(dir))
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CyvoBex");
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
