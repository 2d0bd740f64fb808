// Stand-in for android.app.Activity: a context that owns a window, whose lifecycle the device
// (Android.App.Device) runs on the main looper. Its content view sits in the decor view's
// content frame (android.R.id.content).
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Activity : ContextThemeWrapper
    {
        public Activity() : base(ContextImpl.Device)
        {
            Window = new Window(this);
        }

        public Window Window { get; }

        public Android.Content.Res.Resources.Theme Theme { get; } = new Android.Content.Res.Resources.Theme();

        public Intent Intent { get; set; }

        public Application Application => Device.Application;

        public IWindowManager WindowManager { get; } = new WindowManagerImpl();

        public bool IsFinishing { get; private set; }

        public bool IsDestroyed { get; private set; }

        internal Device.LifecycleState State { get; set; }

        public View FindViewById(int id) => Window.DecorView.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

        public void SetContentView(View view)
        {
            var content = (ViewGroup)FindViewById(Android.Resource.Id.Content);
            content.RemoveAllViews();
            content.AddView(view, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                new Handler(Looper.MainLooper).Post(action);
        }

        public override void StartActivity(Intent intent) => Device.StartActivity(intent);

        /// <summary>
        /// The request code is dropped and no result ever comes back, unlike Android, which returns
        /// a result to the caller under that code.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode) => Device.StartActivity(intent);

        public virtual void Finish()
        {
            if (!IsFinishing)
            {
                IsFinishing = true;
                Device.Finish(this);
            }
        }

        internal void MarkDestroyed() => IsDestroyed = true;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual void OnLowMemory()
        {
        }

        public virtual void OnTrimMemory(TrimMemory level)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }

        /// <summary>
        /// The user answers on the next turn of the main looper, as Device says they will.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) => new Handler(Looper.MainLooper).Post(() =>
        {
            Device.LocationPermissionGranted |= Device.GrantsLocationPermissionWhenAsked;
            var result = Device.GrantsLocationPermissionWhenAsked ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;
            // Every permission gets the same answer, set only by the device's flag, whatever was
            // asked; Android asks the user about each one.
            var grantResults = new Android.Content.PM.Permission[permissions.Length];
            Array.Fill(grantResults, result);
            OnRequestPermissionsResult(requestCode, permissions, grantResults);
        });

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        internal void PerformStart() => OnStart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();

        sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
        {
            public Display DefaultDisplay { get; } = new Display();
        }
    }

    /// <summary>
    /// A fragment of the old platform API: it knows the activity it is attached to.
    /// </summary>
    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
    }
}

namespace Android.Views
{
    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public class Display : Java.Lang.Object
    {
        public void GetMetrics(Android.Util.DisplayMetrics outMetrics)
        {
            var metrics = Android.Content.Res.Resources.System.DisplayMetrics;
            outMetrics.Density = metrics.Density;
            outMetrics.ScaledDensity = metrics.ScaledDensity;
            outMetrics.DensityDpi = metrics.DensityDpi;
            outMetrics.WidthPixels = metrics.WidthPixels;
            outMetrics.HeightPixels = metrics.HeightPixels;
        }
    }
}

namespace Android.Content
{
    public enum TrimMemory
    {
        RunningModerate = 5,
        RunningLow = 10,
        RunningCritical = 15,
        UiHidden = 20,
        Background = 40,
        Moderate = 60,
        Complete = 80,
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }
}
