/*
 * Runs a callback on the Xamarin.Forms timer after each interval, once or repeatedly, and lets
 * Stop end it.
 */
using System;
using System.Threading;
using Xamarin.Forms;
namespace CyvoBex.Commons
{
    public class Timer
    {
        readonly TimeSpan timeSpan;
        readonly Action callback;
        CancellationTokenSource cancellation;
        readonly bool isLoopBehavior;

        public Timer(TimeSpan timeSpan, Action actionCallback, bool isLoopBehavior)
        {
            this.timeSpan = timeSpan;
            callback = actionCallback;
            this.isLoopBehavior = isLoopBehavior;
            cancellation = new CancellationTokenSource();
        }

        public void Start()
        {
            CancellationTokenSource cts = this.cancellation; // safe copy
            Device.StartTimer(timeSpan,
                () =>
                {
                    // Stop replaces the token source, so this check only sees cancellation of the
                    // source captured when Start ran. The tick that sees it returns false and
                    // skips the callback, which ends the timer.
                    if (cts.IsCancellationRequested)
                        return false;

                    callback();
                    return isLoopBehavior;
                });
        }

        public void Stop()
        {
            Interlocked.Exchange(ref cancellation, new CancellationTokenSource()).Cancel();
        }
    }
}
