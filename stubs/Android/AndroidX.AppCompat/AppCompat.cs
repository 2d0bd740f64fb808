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
        /// <summary>
        /// An empty object here, with no state or observers, unlike the AndroidX Lifecycle.
        /// </summary>
        public AndroidX.Lifecycle.Lifecycle Lifecycle { get; } = new AndroidX.Lifecycle.Lifecycle();
    }
}

namespace AndroidX.Lifecycle
{
    public class Lifecycle : Java.Lang.Object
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

        /// <summary>
        /// The dialog fragments shown and not yet dismissed, the last one on top.
        /// </summary>
        internal List<DialogFragment> ShownDialogs { get; } = new List<DialogFragment>();
    }

    /// <summary>
    /// A fragment's view is made when it is added to a container, and destroyed when removed.
    /// </summary>
    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; internal set; }

        public Context Context => Activity;

        public Bundle Arguments { get; set; }

        public View View { get; private set; }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnDestroyView()
        {
        }

        /// <summary>
        /// Creates the fragment and its view for the container, and adds the view to it.
        /// </summary>
        internal View AddTo(FragmentActivity activity, ViewGroup container)
        {
            if (Activity == null)
            {
                Activity = activity;
                OnCreate(null);
            }
            View = OnCreateView(new LayoutInflater(activity), container, null);
            if (View != null && container != null)
                container.AddView(View);
            return View;
        }

        internal void RemoveView()
        {
            if (View?.Parent is ViewGroup parent)
                parent.RemoveView(View);
            OnDestroyView();
            View = null;
        }
    }

    /// <summary>
    /// A dialog's content is shown over the activity's views, in its decor view, until dismissed.
    /// </summary>
    public class DialogFragment : Fragment
    {
        public Android.App.Dialog Dialog { get; private set; }

        public virtual Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) => new Android.App.Dialog(Context);

        /// <summary>
        /// The tag is ignored, and the content view goes at once into the activity's decor view.
        /// AndroidX commits a transaction instead, shows the content in the Dialog's own window and
        /// keeps the tag for lookup.
        /// </summary>
        public void Show(FragmentManager manager, string tag)
        {
            Activity = manager.Activity;
            OnCreate(null);
            Dialog = OnCreateDialog(null);
            AddTo(manager.Activity, (ViewGroup)manager.Activity.Window.DecorView);
            manager.ShownDialogs.Add(this);
        }

        public void Dismiss()
        {
            Activity?.SupportFragmentManager.ShownDialogs.Remove(this);
            RemoveView();
        }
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
            // Always at the left edge, while Android's Toolbar puts it at the right in
            // right-to-left layouts.
            navigationButton.Layout(0, 0, navigationButton.MeasuredWidth, b - t);
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (child != navigationButton && child.Visibility != ViewStates.Gone)
                {
                    var top = (b - t - child.MeasuredHeight) / 2;
                    // Every child goes at ContentStart and is centred vertically, ignoring its
                    // layout gravity, which Android's Toolbar honours.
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
