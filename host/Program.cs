// Stands in for the phone's platform project (Android/iOS), headless: see README "Stand-ins".
using System;
using System.Threading;

namespace CyvoBex.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var host = AppHost.Start();
            // A link given on the command line opens the app, as the phone hands the app a link it was opened by.
            if (args.Length > 0)
                host.Main.Invoke(() => host.App.SendOnAppLinkRequestReceived(new Uri(args[0])));
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.Wait();
            host.Main.Invoke(() => host.App.SendSleep());
            host.Main.Stop();
        }
    }
}
