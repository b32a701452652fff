// Stand-in for Xamarin.Essentials.HapticFeedback: there is no vibration motor here; each request is counted.
using System.Threading;

namespace Xamarin.Essentials
{
    public enum HapticFeedbackType
    {
        Click,
        LongPress
    }

    public static class HapticFeedback
    {
        private static int performed;

        /// <summary>How many feedbacks were asked for so far (for tests).</summary>
        public static int Performed => Volatile.Read(ref performed);

        public static void Perform(HapticFeedbackType type = HapticFeedbackType.Click) =>
            Interlocked.Increment(ref performed);
    }
}
