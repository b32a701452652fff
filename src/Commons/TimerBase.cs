/*
 * Turns the platform ITimerBase service into a .NET event: Start registers Callback under a name,
 * and each tick raises ElasedEvent. The name is stored so Stop cancels the same timer; calling
 * Stop before Start passes a null name.
 */
using System;
using Xamarin.Forms;

namespace CyvoBex.Commons
{
    public class TimerBase
    {
        public event EventHandler ElasedEvent;
        private string TimerName;

        public void Callback(object sender, EventArgs e)
        {
            if (ElasedEvent != null)
            {
                ElasedEvent(this, new EventArgs());
            }
        }

        public void Start(string timerName, int dueTime, int period)
        {
            ITimerBase timerBase = DependencyService.Get<ITimerBase>();
            TimerName = timerName;
            timerBase.Start(TimerName, Callback, dueTime, period);
        }

        public void Stop()
        {
            ITimerBase timerBase = DependencyService.Get<ITimerBase>();
            timerBase.Stop(TimerName);
        }
    }
}
