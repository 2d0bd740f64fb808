// The device's own side of the stand-in (not an Android API): it creates activities and runs
// their lifecycle on the main looper, keeps the activity stack and the intents started, and
// lets a host or a test run code on the main thread and wait until it is idle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public static class Device
    {
        internal enum LifecycleState
        {
            Created,
            Resumed,
            Stopped,
            Destroyed,
        }

        static readonly List<Activity> stack = new List<Activity>();
        static readonly List<Intent> startedIntents = new List<Intent>();

        /// <summary>
        /// Where the device is; null while it has no fix.
        /// </summary>
        public static Android.Locations.Location Location { get; set; }

        /// <summary>
        /// Whether the app holds the location permission, and whether the user grants it when
        /// the app asks.
        /// </summary>
        public static bool LocationPermissionGranted { get; set; }

        public static bool GrantsLocationPermissionWhenAsked { get; set; }

        /// <summary>
        /// The app's Application object, once the host has created it.
        /// </summary>
        public static Application Application { get; set; }

        public static Activity TopActivity
        {
            get
            {
                lock (stack)
                    return stack.LastOrDefault();
            }
        }

        public static IReadOnlyList<Activity> Activities
        {
            get
            {
                lock (stack)
                    return stack.ToList();
            }
        }

        /// <summary>
        /// Every intent passed to StartActivity, in order; the app's own activities are also
        /// started.
        /// </summary>
        public static IReadOnlyList<Intent> StartedIntents
        {
            get
            {
                lock (startedIntents)
                    return startedIntents.ToList();
            }
        }

        public static T RunOnMain<T>(Func<T> work)
        {
            if (Looper.MainLooper.IsCurrentThread)
                return work();
            T result = default;
            Exception error = null;
            using var done = new ManualResetEventSlim();
            new Handler(Looper.MainLooper).Post(() =>
            {
                try
                {
                    result = work();
                }
                catch (Exception e)
                {
                    error = e;
                }
                done.Set();
            });
            done.Wait();
            if (error != null)
                throw new AggregateException(error);
            return result;
        }

        public static void RunOnMain(Action work) => RunOnMain(() =>
        {
            work();
            return 0;
        });

        /// <summary>
        /// Waits until the main looper has run everything posted to it so far, and what that
        /// posted in turn, up to the timeout.
        /// </summary>
        public static void WaitForIdle(TimeSpan? timeout = null)
        {
            var deadline = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(10));
            while (DateTime.UtcNow < deadline && !RunOnMain(() => Looper.MainLooper.IsIdle))
                Thread.Sleep(5);
        }

        /// <summary>
        /// Waits, up to the timeout, until the main looper is idle and the top window shows no
        /// spinning progress bar: what a person takes for the app having finished its work.
        /// </summary>
        public static void WaitUntilSettled(TimeSpan timeout)
        {
            WaitUntil(() => TopActivity == null || !VisibleViews(TopActivity.Window.DecorView).Any(v => v is Android.Widget.ProgressBar { Indeterminate: true }), timeout);
            WaitForIdle(timeout);
        }

        /// <summary>
        /// Checks the condition on the main thread until it holds; false when the timeout passes
        /// first.
        /// </summary>
        public static bool WaitUntil(Func<bool> condition, TimeSpan? timeout = null)
        {
            var deadline = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(10));
            while (!RunOnMain(condition))
            {
                if (DateTime.UtcNow >= deadline)
                    return false;
                Thread.Sleep(10);
            }
            WaitForIdle();
            return true;
        }

        /// <summary>
        /// Creates the activity, then runs OnCreate, OnStart and OnResume on the main looper and
        /// shows its window; the activity below it is paused and stopped.
        /// </summary>
        public static TActivity StartActivity<TActivity>(Intent intent = null) where TActivity : Activity
            => (TActivity)StartActivity(intent ?? new Intent(Application.Context, typeof(TActivity)));

        /// <summary>
        /// Records the intent; one naming an activity class is started.
        /// </summary>
        public static Activity StartActivity(Intent intent)
        {
            lock (startedIntents)
                startedIntents.Add(intent);
            if (intent.Component == null || !typeof(Activity).IsAssignableFrom(intent.Component))
                return null;
            return RunOnMain(() =>
            {
                var below = TopActivity;
                var activity = (Activity)Activator.CreateInstance(intent.Component);
                activity.Intent = intent;
                lock (stack)
                    stack.Add(activity);
                activity.PerformCreate(null);
                activity.State = LifecycleState.Created;
                activity.PerformStart();
                activity.PerformResume();
                activity.State = LifecycleState.Resumed;
                activity.Window.Show();
                activity.Window.PerformTraversal();
                if (below != null && below.State == LifecycleState.Resumed)
                {
                    below.PerformPause();
                    below.PerformStop();
                    below.State = LifecycleState.Stopped;
                    below.Window.Hide();
                }
                return activity;
            });
        }

        /// <summary>
        /// The views of the top activity's window that a person can see: shown, not faded out,
        /// and of some size once laid out.
        /// </summary>
        static IEnumerable<Android.Views.View> VisibleViews(Android.Views.View view)
        {
            if (view.Visibility != Android.Views.ViewStates.Visible || view.Alpha <= 0 || (!view.IsLayoutRequested && (view.Width <= 0 || view.Height <= 0)))
                yield break;
            yield return view;
            if (view is Android.Views.ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++)
                    foreach (var child in VisibleViews(group.GetChildAt(i)))
                        yield return child;
        }

        static string Label(Android.Views.View view) => view is Android.Widget.TextView text && !string.IsNullOrWhiteSpace(text.Text)
            ? text.Text
            : !string.IsNullOrWhiteSpace(view.ContentDescription) ? $"[{view.ContentDescription.Trim()}]" : null;

        /// <summary>
        /// The screen as text: each visible text, and each content description in brackets, in
        /// the order the views are drawn.
        /// </summary>
        public static IReadOnlyList<string> Screen() => RunOnMain(() =>
            TopActivity == null ? new List<string>() : VisibleViews(TopActivity.Window.DecorView).Select(Label).Where(l => l != null).ToList());

        /// <summary>
        /// A finger tap (down and up) on the centre of the first (or the occurrence-th, from 0)
        /// view, in drawing order, whose text or content description is the given text and that
        /// a person can see there: its centre is in the window, and nothing drawn later with
        /// content (a background, text, an image or a click handler) covers its centre. False
        /// when there is none.
        /// </summary>
        public static bool Tap(string text, int occurrence = 0)
        {
            var tapped = RunOnMain(() =>
            {
                var decor = TopActivity?.Window.DecorView;
                if (decor == null)
                    return false;
                var visible = VisibleViews(decor).ToList();
                (float X, float Y) Centre(Android.Views.View v)
                {
                    var location = new int[2];
                    v.GetLocationInWindow(location);
                    return (location[0] + v.Width / 2f, location[1] + v.Height / 2f);
                }
                bool Contains(Android.Views.View v, (float X, float Y) p)
                {
                    var location = new int[2];
                    v.GetLocationInWindow(location);
                    return p.X >= location[0] && p.X < location[0] + v.Width && p.Y >= location[1] && p.Y < location[1] + v.Height;
                }
                bool Within(Android.Views.View inner, Android.Views.View outer)
                {
                    for (var v = inner; v != null; v = v.Parent as Android.Views.View)
                        if (v == outer) return true;
                    return false;
                }
                bool Seen(Android.Views.View candidate)
                {
                    var centre = Centre(candidate);
                    if (!Contains(decor, centre))
                        return false;
                    var top = visible.LastOrDefault(v => (v.Background != null || v.Clickable || v is Android.Widget.TextView || v is Android.Widget.ImageView) && Contains(v, centre));
                    return top == null || Within(top, candidate) || Within(candidate, top);
                }
                var target = visible.Where(v => v is Android.Widget.TextView t && t.Text == text
                    || v.ContentDescription != null && (v.ContentDescription == text || v.ContentDescription.Trim().StartsWith(text))).Where(Seen).Skip(occurrence).FirstOrDefault();
                if (target == null)
                    return false;
                var (x, y) = Centre(target);
                Touch(decor, x, y);
                return true;
            });
            WaitForIdle();
            return tapped;
        }

        /// <summary>
        /// A swipe on the scroll view that holds the first view showing this text, until that
        /// view is in the middle of it or the scroll view's content ends. False when there is none.
        /// </summary>
        public static bool ScrollTo(string text) => RunOnMain(() =>
        {
            var target = TopActivity == null ? null : VisibleViews(TopActivity.Window.DecorView).FirstOrDefault(v => Label(v) == text || Label(v) == $"[{text}]");
            var scroll = target?.Parent as Android.Views.View;
            while (scroll != null && scroll is not Android.Widget.ScrollView)
                scroll = scroll.Parent as Android.Views.View;
            if (scroll is not Android.Widget.ScrollView { ChildCount: > 0 } scrollView)
                return false;
            int[] targetAt = new int[2], scrollAt = new int[2];
            target.GetLocationInWindow(targetAt);
            scrollView.GetLocationInWindow(scrollAt);
            var y = scrollView.ScrollY + targetAt[1] + target.Height / 2 - scrollAt[1] - scrollView.Height / 2;
            scrollView.ScrollTo(0, Math.Clamp(y, 0, Math.Max(0, scrollView.GetChildAt(0).Height + scrollView.PaddingTop + scrollView.PaddingBottom - scrollView.Height)));
            return true;
        });

        static void Touch(Android.Views.View decor, float x, float y)
        {
            var now = (long)Looper.UptimeMillis;
            decor.DispatchTouchEvent(Android.Views.MotionEvent.Obtain(now, now, Android.Views.MotionEventActions.Down, x, y, Android.Views.MetaKeyStates.None));
            decor.DispatchTouchEvent(Android.Views.MotionEvent.Obtain(now, now + 50, Android.Views.MotionEventActions.Up, x, y, Android.Views.MetaKeyStates.None));
        }

        /// <summary>
        /// A finger tap at a point of the top activity's window, in pixels.
        /// </summary>
        public static void TapAt(float x, float y)
        {
            RunOnMain(() =>
            {
                if (TopActivity?.Window.DecorView is { } decor)
                    Touch(decor, x, y);
            });
            WaitForIdle();
        }

        /// <summary>
        /// The back key, given to the top activity, or first to a dialog shown over it, which
        /// it cancels.
        /// </summary>
        public static void Back()
        {
            RunOnMain(() =>
            {
                if (TopActivity is AndroidX.Fragment.App.FragmentActivity { SupportFragmentManager.ShownDialogs: [.., var dialog] })
                    dialog.Dismiss();
                else
                    TopActivity?.OnBackPressed();
            });
            WaitForIdle();
        }

        /// <summary>
        /// Memory is low: every live activity hears it.
        /// </summary>
        public static void LowMemory() => RunOnMain(() =>
        {
            foreach (var activity in Activities)
            {
                activity.OnLowMemory();
                activity.OnTrimMemory(TrimMemory.RunningLow);
            }
        });

        /// <summary>
        /// Ends an activity on the main looper: paused, stopped and destroyed, with the one below
        /// it resumed again.
        /// </summary>
        internal static void Finish(Activity activity) => new Handler(Looper.MainLooper).Post(() =>
        {
            bool wasTop;
            lock (stack)
            {
                wasTop = stack.LastOrDefault() == activity;
                stack.Remove(activity);
            }
            if (activity.State == LifecycleState.Resumed)
            {
                activity.PerformPause();
                activity.PerformStop();
            }
            activity.Window.Hide();
            activity.PerformDestroy();
            activity.State = LifecycleState.Destroyed;
            activity.MarkDestroyed();
            var below = TopActivity;
            if (wasTop && below != null && below.State == LifecycleState.Stopped)
            {
                below.PerformStart();
                below.PerformResume();
                below.State = LifecycleState.Resumed;
                below.Window.Show();
            }
        });
    }
}
