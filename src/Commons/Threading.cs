/*
 * Thin helpers that start work on the thread pool or queue it to the UI thread. Both return
 * without waiting for the work to finish.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CyvoBex.Commons
{
    public class Threading
    {
        public Threading()
        {
        }

        public static void RunTask(Action task)
        {
            Task.Run(task);
        }

        public static void RunOnMainThread(Action task)
        {
            Device.BeginInvokeOnMainThread(task);
        }
    }
}
