/*
 * Contract for timers keyed by name; Stop takes the name that was given to Start.
 */
using System;

namespace CyvoBex.Commons
{
    public interface ITimerBase
    {
        void Start(string timerName, EventHandler CallBackMethod, int dueTime, int period);

        void Stop(string timerName);
    }
}
