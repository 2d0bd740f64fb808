// Stand-in for android.os.Looper, Handler and HandlerThread: a looper is a queue of actions
// run in order on the thread that loops it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper : Java.Lang.Object
    {
        [ThreadStatic]
        static Looper current;

        readonly Queue<Action> queue = new Queue<Action>();
        bool quitting;

        public static void Prepare()
        {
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

        internal bool Enqueue(Action action)
        {
            lock (queue)
            {
                if (quitting)
                {
                    return false;
                }
                queue.Enqueue(action);
                Monitor.PulseAll(queue);
                return true;
            }
        }

        Action Next()
        {
            lock (queue)
            {
                while (queue.Count == 0 && !quitting)
                {
                    Monitor.Wait(queue);
                }
                return queue.Count > 0 ? queue.Dequeue() : null;
            }
        }

        public void Quit()
        {
            lock (queue)
            {
                quitting = true;
                queue.Clear();
                Monitor.PulseAll(queue);
            }
        }
    }

    public class Handler : Java.Lang.Object
    {
        public Handler(Looper looper)
        {
            Looper = looper;
        }

        public Looper Looper { get; }

        public bool Post(Action action) => Looper.Enqueue(action);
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
}
