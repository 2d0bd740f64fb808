// Stand-in for android.view.Window: holds the decor view, the root of the activity's views,
// with its content frame (android.R.id.content). Once the window is shown, a layout request
// anywhere in it schedules one measure and layout pass over the whole screen on the main
// looper, as a device does on its next frame.
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;

namespace Android.Views
{
    public class Window : Java.Lang.Object
    {
        bool traversalScheduled;

        public Window(Context context)
        {
            var decor = new DecorViewGroup(context, this);
            decor.AddView(new FrameLayout(context) { Id = Android.Resource.Id.Content }, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            DecorView = decor;
        }

        public View DecorView { get; }

        internal bool IsShown { get; private set; }

        internal bool DecorFitsSystemWindows { get; set; } = true;

        public Color StatusBarColor { get; private set; }

        public Color NavigationBarColor { get; private set; }

        public void SetStatusBarColor(Color color) => StatusBarColor = color;

        public void SetNavigationBarColor(Color color) => NavigationBarColor = color;

        internal void Show()
        {
            IsShown = true;
            DecorView.DispatchAttachedToWindow();
            DecorView.OnApplyWindowInsetsListener?.OnApplyWindowInsets(DecorView, WindowInsets.SystemBars);
            ScheduleTraversal();
        }

        internal void Hide()
        {
            IsShown = false;
            DecorView.DispatchDetachedFromWindow();
        }

        void ScheduleTraversal()
        {
            if (traversalScheduled || !IsShown)
                return;
            traversalScheduled = true;
            new Handler(Looper.MainLooper).Post(PerformTraversal);
        }

        internal void PerformTraversal()
        {
            traversalScheduled = false;
            if (!IsShown)
                return;
            var metrics = Android.Content.Res.Resources.System.DisplayMetrics;
            // The pass serves every layout request made while it runs.
            DecorView.IsLayoutRequested = true;
            DecorView.Measure(View.MeasureSpec.MakeMeasureSpec(metrics.WidthPixels, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(metrics.HeightPixels, MeasureSpecMode.Exactly));
            DecorView.Layout(0, 0, metrics.WidthPixels, metrics.HeightPixels);
        }

        class DecorViewGroup : FrameLayout
        {
            readonly Window window;

            public DecorViewGroup(Context context, Window window) : base(context)
            {
                this.window = window;
            }

            public override void RequestLayout()
            {
                base.RequestLayout();
                window?.ScheduleTraversal();
            }
        }
    }
}
