// Stands in for the phone's platform project (Android/iOS), headless: see README "Stand-ins".
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace CyvoBex.Host
{
    /// <summary>
    /// The app's main (UI) thread: a queue of actions that one thread runs in order.
    /// </summary>
    public class MainThread
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private readonly Thread thread;

        public MainThread()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "Main" };
            thread.Start();
        }

        public bool IsCurrent { get { return Thread.CurrentThread == thread; } }

        public void Post(Action action)
        {
            queue.Add(action);
        }

        /// <summary>Runs func on the main thread and waits for its result.</summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsCurrent)
                return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action)
        {
            Invoke(() => { action(); return true; });
        }

        public void Stop()
        {
            queue.CompleteAdding();
        }

        private void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext(this));
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Main thread: " + e);
                }
            }
        }

        /// <summary>Continuations of awaits on the main thread come back to it, as on a phone.</summary>
        private class MainThreadContext : SynchronizationContext
        {
            private readonly MainThread main;

            public MainThreadContext(MainThread main) { this.main = main; }

            public override void Post(SendOrPostCallback d, object state) { main.Post(() => d(state)); }

            public override void Send(SendOrPostCallback d, object state) { main.Invoke(() => d(state)); }

            public override SynchronizationContext CreateCopy() { return this; }
        }
    }
}
