using System;
using System.Threading;

namespace CyvoBex.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var host = AppHost.Start();
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.Wait();
            host.Main.Invoke(() => host.App.SendSleep());
            host.Main.Stop();
        }
    }
}
