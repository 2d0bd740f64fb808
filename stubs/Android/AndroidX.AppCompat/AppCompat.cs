// Stand-in for the AndroidX activity and fragment classes (ComponentActivity, FragmentActivity,
// AppCompatActivity, Fragment, FragmentManager) and AppCompat's Toolbar.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AndroidX.Core.App
{
    public class ComponentActivity : Android.App.Activity
    {
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : AndroidX.Core.App.ComponentActivity
    {
        public FragmentActivity()
        {
            SupportFragmentManager = new FragmentManager(this);
        }

        public FragmentManager SupportFragmentManager { get; }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal FragmentManager(FragmentActivity activity)
        {
            Activity = activity;
        }

        internal FragmentActivity Activity { get; }
    }

    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; internal set; }

        public Context Context => Activity;

        public Bundle Arguments { get; set; }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
    }
}

namespace AndroidX.AppCompat.Widget
{
    /// <summary>
    /// An app bar: its navigation button (shown while it has an icon) sits at the left, and
    /// the views added to it fill the rest, one over another.
    /// </summary>
    public class Toolbar : ViewGroup
    {
        readonly AppCompatImageButton navigationButton;

        public Toolbar(Context context) : base(context)
        {
            navigationButton = new AppCompatImageButton(context) { Visibility = ViewStates.Gone, ContentDescription = "Navigate up" };
            navigationButton.Click += (sender, e) => NavigationClick?.Invoke(this, new NavigationClickEventArgs(navigationButton));
            AddView(navigationButton, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent));
        }

        public event EventHandler<NavigationClickEventArgs> NavigationClick;

        public int ContentInsetStartWithNavigation { get; set; }

        public int ContentInsetStart { get; private set; }

        public int ContentInsetEnd { get; private set; }

        public void SetContentInsetsAbsolute(int contentInsetLeft, int contentInsetRight)
            => (ContentInsetStart, ContentInsetEnd) = (contentInsetLeft, contentInsetRight);

        public Drawable NavigationIcon
        {
            get => navigationButton.Drawable;
            set
            {
                navigationButton.SetImageDrawable(value);
                navigationButton.Visibility = value == null ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        public string NavigationContentDescription
        {
            get => navigationButton.ContentDescription;
            set => navigationButton.ContentDescription = value;
        }

        int ContentStart => navigationButton.Visibility == ViewStates.Gone
            ? ContentInsetStart
            : Math.Max(ContentInsetStart, navigationButton.MeasuredWidth + ContentInsetStartWithNavigation);

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var height = MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.Exactly ? MeasureSpec.GetSize(heightMeasureSpec) : (int)(56 * Android.Content.Res.Resources.System.DisplayMetrics.Density);
            var childHeight = MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly);
            navigationButton.Measure(MeasureSpec.MakeMeasureSpec((int)(56 * Android.Content.Res.Resources.System.DisplayMetrics.Density), MeasureSpecMode.Exactly), childHeight);
            var width = MeasureSpec.GetSize(widthMeasureSpec);
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (child != navigationButton && child.Visibility != ViewStates.Gone)
                    child.Measure(GetChildMeasureSpec(widthMeasureSpec, ContentStart + ContentInsetEnd, child.LayoutParameters.Width), GetChildMeasureSpec(childHeight, 0, child.LayoutParameters.Height));
            }
            SetMeasuredDimension(ResolveSize(width, widthMeasureSpec), height);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            navigationButton.Layout(0, 0, navigationButton.MeasuredWidth, b - t);
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (child != navigationButton && child.Visibility != ViewStates.Gone)
                {
                    var top = (b - t - child.MeasuredHeight) / 2;
                    child.Layout(ContentStart, top, ContentStart + child.MeasuredWidth, top + child.MeasuredHeight);
                }
            }
        }

        public class NavigationClickEventArgs : EventArgs
        {
            public NavigationClickEventArgs(View view)
            {
                View = view;
            }

            public View View { get; }
        }
    }

    public class AppCompatImageButton : ImageButton
    {
        public AppCompatImageButton(Context context) : base(context)
        {
        }
    }
}
