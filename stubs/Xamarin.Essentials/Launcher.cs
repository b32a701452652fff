// Stand-in for Xamarin.Essentials.Launcher: there is no other app to open here, so the URI is printed and recorded.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        private static readonly List<string> opened = new List<string>();

        /// <summary>Every URI opened so far, oldest first (a copy; for tests).</summary>
        public static IReadOnlyList<string> Opened
        {
            get { lock (opened) return opened.ToArray(); }
        }

        public static Task OpenAsync(Uri uri)
        {
            if (uri == null) throw new ArgumentNullException(nameof(uri));
            var text = uri.OriginalString;
            lock (opened) opened.Add(text);
            Console.WriteLine("Launcher: " + text);
            return Task.CompletedTask;
        }

        /// <summary>Opens a file with the app the system picks: here the file's path is printed.</summary>
        public static Task OpenAsync(OpenFileRequest request)
        {
            if (request?.File == null) throw new ArgumentNullException(nameof(request));
            var text = request.File.FullPath;
            lock (opened) opened.Add(text);
            Console.WriteLine("Launcher: open file " + text);
            return Task.CompletedTask;
        }
    }
}
