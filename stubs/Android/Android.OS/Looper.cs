// Stand-in for android.os.Looper, Handler and HandlerThread: a looper is a queue of actions,
// run in time order on the thread that loops it. The main looper runs on its own "main" thread,
// where async continuations come back through a SynchronizationContext.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper : Java.Lang.Object
    {
        [ThreadStatic]
        static Looper current;

        static readonly Lazy<Looper> mainLooper = new Lazy<Looper>(StartMainLooper);
        static readonly Stopwatch clock = Stopwatch.StartNew();

        readonly PriorityQueue<Action, (long due, long sequence)> queue = new PriorityQueue<Action, (long, long)>();
        long sequence;
        bool quitting;

        public static Looper MainLooper => mainLooper.Value;

        internal static long UptimeMillis => clock.ElapsedMilliseconds;

        internal bool IsCurrentThread => current == this;

        public static void Prepare()
        {
            // Android throws RuntimeException when a thread prepares twice; here a second call
            // keeps the existing looper.
            current ??= new Looper();
        }

        public static Looper MyLooper() => current;

        /// <summary>
        /// Runs the current thread's queue until Quit.
        /// </summary>
        public static void Loop()
        {
            var looper = current ?? throw new InvalidOperationException("No Looper; Looper.Prepare() wasn't called on this thread.");
            while (looper.Next() is Action action)
            {
                action();
            }
        }

        /// <summary>
        /// Android prepares the main looper on the process's first thread; here first access starts
        /// a background thread named "main" and blocks until its looper exists.
        /// </summary>
        static Looper StartMainLooper()
        {
            var ready = new ManualResetEventSlim();
            Looper looper = null;
            var thread = new System.Threading.Thread(() =>
            {
                Prepare();
                looper = current;
                SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(looper));
                ready.Set();
                Loop();
            }) { IsBackground = true, Name = "main" };
            thread.Start();
            ready.Wait();
            return looper;
        }

        internal bool Enqueue(Action action, long delayMillis)
        {
            lock (queue)
            {
                if (quitting)
                {
                    return false;
                }
                queue.Enqueue(action, (UptimeMillis + Math.Max(0, delayMillis), sequence++));
                Monitor.PulseAll(queue);
                return true;
            }
        }

        /// <summary>
        /// True when nothing is queued to run now; delayed actions not yet due don't count.
        /// </summary>
        internal bool IsIdle
        {
            get
            {
                lock (queue)
                {
                    return !queue.TryPeek(out _, out var next) || next.due > UptimeMillis;
                }
            }
        }

        Action Next()
        {
            lock (queue)
            {
                while (!quitting)
                {
                    if (queue.TryPeek(out _, out var next))
                    {
                        var wait = next.due - UptimeMillis;
                        if (wait <= 0)
                        {
                            return queue.Dequeue();
                        }
                        Monitor.Wait(queue, TimeSpan.FromMilliseconds(wait));
                    }
                    else
                    {
                        Monitor.Wait(queue);
                    }
                }
                return null;
            }
        }

        public void Quit()
        {
            lock (queue)
            {
                // Android throws IllegalStateException when the main looper is quit; here any
                // looper, the main one included, stops.
                quitting = true;
                queue.Clear();
                Monitor.PulseAll(queue);
            }
        }

        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper looper;

            public LooperSynchronizationContext(Looper looper)
            {
                this.looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state) => looper.Enqueue(() => d(state), 0);

            public override void Send(SendOrPostCallback d, object state)
            {
                if (looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                using var done = new ManualResetEventSlim();
                looper.Enqueue(() =>
                {
                    d(state);
                    done.Set();
                }, 0);
                done.Wait();
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler : Java.Lang.Object
    {
        public Handler(Looper looper)
        {
            Looper = looper;
        }

        public Looper Looper { get; }

        public bool Post(Action action) => Looper.Enqueue(action, 0);

        public bool PostDelayed(Action action, long delayMillis) => Looper.Enqueue(action, delayMillis);
    }

    public class HandlerThread : Java.Lang.Thread
    {
        readonly ManualResetEventSlim prepared = new ManualResetEventSlim();
        Looper looper;

        public HandlerThread(string name) : base(name)
        {
        }

        /// <summary>
        /// Blocks until the thread has started and prepared its looper.
        /// </summary>
        public Looper Looper
        {
            get
            {
                // Android's getLooper returns null when the thread isn't alive; this waits
                // instead, so reading it or calling Quit before Start blocks forever.
                prepared.Wait();
                return looper;
            }
        }

        public override void Run()
        {
            Looper.Prepare();
            looper = Looper.MyLooper();
            prepared.Set();
            Looper.Loop();
        }

        public bool Quit()
        {
            Looper.Quit();
            return true;
        }
    }

    public enum ThreadPriority
    {
        Display = -4,
        MoreFavorable = -1,
        Default = 0,
        LessFavorable = 1,
        Background = 10,
    }

    public static class Process
    {
        /// <summary>
        /// Maps the Linux nice level onto the managed thread's priority.
        /// </summary>
        public static void SetThreadPriority(ThreadPriority priority)
        {
            System.Threading.Thread.CurrentThread.Priority = priority switch
            {
                < ThreadPriority.Default => System.Threading.ThreadPriority.AboveNormal,
                > ThreadPriority.LessFavorable => System.Threading.ThreadPriority.Lowest,
                > ThreadPriority.Default => System.Threading.ThreadPriority.BelowNormal,
                _ => System.Threading.ThreadPriority.Normal,
            };
        }
    }
}
