/*
 * Runs actions on a shared fixed-size Java thread pool, or posts them to an Android Looper's
 * Handler, either right away or after a delay. Background tasks set the Android thread priority on
 * the pool thread just before running, so the priority belongs to whichever pool thread picked the
 * task up. Delay overloads that take a double treat it as seconds, and every delay path ends in
 * the TimeSpan-and-Looper overload, which converts the delay to milliseconds.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Android.OS;
using Java.Lang;
using Java.Util.Concurrent;

namespace WelbeBex.Xplat
{
    [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Inconsistency with Java platform API.")]
    public static class Async
    {
        /// <summary>
        /// Sized once, at class initialization, to the processor count reported then; threads come
        /// from the nested factory below.
        /// </summary>
        private static IExecutorService threadPool = Executors.NewFixedThreadPool(Runtime.GetRuntime().AvailableProcessors(), new ThreadFactory());

        public static void DoInBackground(Action task)
        {
            DoInBackground(AsyncTaskPriority.Default, task);
        }

        public static void DoInBackground(AsyncTaskPriority priority, Action task)
        {
            // The priority is applied inside the runnable, so it changes the pool thread's
            // priority. Because pool threads are reused, every task sets a priority (Default
            // included) rather than inheriting the last task's one.
            threadPool.Execute(new Runnable(() =>
            {
                // Default and any unlisted value keep the default priority.
                ThreadPriority androidPriority = ThreadPriority.Default;
                switch (priority)
                {
                    case AsyncTaskPriority.High:
                        androidPriority = ThreadPriority.Display;
                        break;
                    case AsyncTaskPriority.Low:
                        androidPriority = ThreadPriority.LessFavorable;
                        break;
                    case AsyncTaskPriority.Background:
                        androidPriority = ThreadPriority.Background;
                        break;
                }
                Android.OS.Process.SetThreadPriority(androidPriority);
                task();
            }));
        }

        public static void DoOnMain(Action task)
        {
            // A new Handler is created per call; the action runs on the main thread's queue after
            // work already posted there.
            new Handler(Looper.MainLooper).Post(task);
        }

        public static void DoAfter(TimeSpan delay, Action task)
        {
            DoAfter(delay, Looper.MainLooper, task);
        }

        public static void DoAfter(double delay, Action task)
        {
            DoAfter(TimeSpan.FromSeconds(delay), task);
        }

        public static void DoAfter(TimeSpan delay, Looper looper, Action task)
        {
            // The cast truncates fractional milliseconds: 0.0015 seconds gives 1.5 ms, which posts
            // with a delay of 1.
            new Handler(looper).PostDelayed(task, (long)delay.TotalMilliseconds);
        }

        public static void DoAfter(double delay, Looper looper, Action task)
        {
            DoAfter(TimeSpan.FromSeconds(delay), looper, task);
        }

        private class ThreadFactory : Java.Lang.Object, IThreadFactory
        {
            public Thread? NewThread(IRunnable? r)
            {
                // Wraps the pool's runnable in a plain Java thread with default settings.
                return new Thread(r);
            }
        }
    }
}
