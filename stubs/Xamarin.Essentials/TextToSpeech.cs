// Stand-in for Xamarin.Essentials.TextToSpeech: there is no speaker here, so the text is printed and recorded; the
// speech ends as long after the call as a voice at 150 words a minute would take, and a cancel stops it.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class SpeechOptions
    {
        public float? Pitch { get; set; }

        public float? Volume { get; set; }
    }

    public static class TextToSpeech
    {
        private static readonly List<string> spoken = new List<string>();

        /// <summary>Every text spoken so far, oldest first (a copy; for tests).</summary>
        public static IReadOnlyList<string> Spoken
        {
            get { lock (spoken) return spoken.ToArray(); }
        }

        public static Task SpeakAsync(string text, CancellationToken cancelToken = default(CancellationToken)) =>
            SpeakAsync(text, null, cancelToken);

        public static Task SpeakAsync(string text, SpeechOptions settings, CancellationToken cancelToken = default(CancellationToken))
        {
            if (string.IsNullOrWhiteSpace(text)) throw new ArgumentNullException(nameof(text));
            cancelToken.ThrowIfCancellationRequested();
            lock (spoken) spoken.Add(text);
            Console.WriteLine("TextToSpeech: " + text);
            var words = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Length;
            return Task.Delay(TimeSpan.FromMinutes(words / 150.0), cancelToken);
        }
    }
}
