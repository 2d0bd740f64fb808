// Stand-in for android.view.WindowInsets and the system UI flags: the screen's system bars, a
// 24 dp status bar at the top and a 48 dp navigation bar at the bottom, in pixels.
using System;

namespace Android.Views
{
    public sealed class WindowInsets : Java.Lang.Object
    {
        WindowInsets(int left, int top, int right, int bottom)
        {
            (StableInsetLeft, StableInsetTop, StableInsetRight, StableInsetBottom) = (left, top, right, bottom);
        }

        internal static WindowInsets SystemBars
        {
            get
            {
                var density = Android.Content.Res.Resources.System.DisplayMetrics.Density;
                return new WindowInsets(0, (int)(24 * density), 0, (int)(48 * density));
            }
        }

        public int StableInsetLeft { get; }
        public int StableInsetTop { get; }
        public int StableInsetRight { get; }
        public int StableInsetBottom { get; }
    }

    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0,
        LayoutFullscreen = 1024,
        LightStatusBar = 8192,
    }

    [Flags]
    public enum StatusBarVisibility
    {
        Visible = 0,
    }

    /// <summary>
    /// Views are built in code here; fragments are handed one of these and don't use it.
    /// </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        internal LayoutInflater(Android.Content.Context context)
        {
            Context = context;
        }

        public Android.Content.Context Context { get; }
    }
}
