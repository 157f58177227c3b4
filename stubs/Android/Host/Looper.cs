// Stand-in for Android's main thread (its Looper): one thread that runs pages, lifecycle calls, timers and
// await continuations in turn, with a SynchronizationContext as Android's UI thread has.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Android.Host
{
    public static class Looper
    {
        static BlockingCollection<Action> queue;
        static Thread thread;

        public static bool IsMainThread => Thread.CurrentThread == thread;

        internal static void Start()
        {
            if (thread != null) return;
            queue = new BlockingCollection<Action>();
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public static void Post(Action action) => queue.Add(action);

        // Runs the function on the main thread and waits for it.
        public static T Invoke<T>(Func<T> function)
        {
            if (IsMainThread) return function();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() => { try { done.SetResult(function()); } catch (Exception e) { done.SetException(e); } });
            return done.Task.GetAwaiter().GetResult();
        }

        public static void Invoke(Action action) => Invoke(() => { action(); return true; });

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainContext());
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { Console.Error.WriteLine("FATAL EXCEPTION: main\n" + e); }
            }
        }

        sealed class MainContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Looper.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
