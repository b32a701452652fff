// Stand-in for Xamarin.Essentials.Clipboard: the clipboard is held in memory.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Clipboard
    {
        private static readonly object gate = new object();
        private static string text;

        public static bool HasText
        {
            get { lock (gate) return !string.IsNullOrEmpty(text); }
        }

        public static Task SetTextAsync(string value)
        {
            // Lives in this process only, unlike the system clipboard that other apps share.
            lock (gate) text = value;
            return Task.CompletedTask;
        }

        public static Task<string> GetTextAsync()
        {
            lock (gate) return Task.FromResult(text);
        }
    }
}
