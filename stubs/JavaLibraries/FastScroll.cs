// Stand-in for the Java side of the fast-scroll library (me.quavizo.android.fastscroll): a
// builder that makes a fast scroller for a RecyclerView. Dragging along the view's right edge
// scrolls to the item at that height and shows a popup with the text the popup text provider
// gives for its position; the popup is styled by the popup style consumer.
using System;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Interop;

namespace JavaLibraries.FastScroll
{
    [JavaClass("me/quavizo/android/fastscroll/FastScrollerBuilder")]
    public sealed class FastScrollerBuilder : Java.Lang.Object
    {
        readonly ViewGroup view;
        object popupTextProvider;
        Drawable thumbDrawable;
        Drawable trackDrawable;
        AndroidX.Core.Util.IConsumer popupStyle;

        [JavaMethod("<init>.(Landroid/view/ViewGroup;)V")]
        public FastScrollerBuilder(ViewGroup view)
        {
            this.view = view;
        }

        [JavaMethod("setPopupTextProvider.(Lme/quavizo/android/fastscroll/PopupTextProvider;)Lme/quavizo/android/fastscroll/FastScrollerBuilder;")]
        public FastScrollerBuilder SetPopupTextProvider(object provider)
        {
            popupTextProvider = provider;
            return this;
        }

        [JavaMethod("setThumbDrawable.(Landroid/graphics/drawable/Drawable;)Lme/quavizo/android/fastscroll/FastScrollerBuilder;")]
        public FastScrollerBuilder SetThumbDrawable(Drawable drawable)
        {
            thumbDrawable = drawable;
            return this;
        }

        [JavaMethod("setTrackDrawable.(Landroid/graphics/drawable/Drawable;)Lme/quavizo/android/fastscroll/FastScrollerBuilder;")]
        public FastScrollerBuilder SetTrackDrawable(Drawable drawable)
        {
            trackDrawable = drawable;
            return this;
        }

        [JavaMethod("setPopupStyle.(Landroidx/core/util/Consumer;)Lme/quavizo/android/fastscroll/FastScrollerBuilder;")]
        public FastScrollerBuilder SetPopupStyle(AndroidX.Core.Util.IConsumer style)
        {
            popupStyle = style;
            return this;
        }

        [JavaMethod("build.()Lme/quavizo/android/fastscroll/FastScroller;")]
        public FastScroller Build() => new FastScroller((RecyclerView)view, popupTextProvider, thumbDrawable, trackDrawable, popupStyle);
    }

    [JavaClass("me/quavizo/android/fastscroll/FastScroller")]
    public sealed class FastScroller : Java.Lang.Object, RecyclerView.IOnItemTouchListener
    {
        readonly RecyclerView view;
        readonly object popupTextProvider;
        readonly TextView popup;
        bool enabled = true;
        bool dragging;

        internal FastScroller(RecyclerView view, object popupTextProvider, Drawable thumbDrawable, Drawable trackDrawable, AndroidX.Core.Util.IConsumer popupStyle)
        {
            this.view = view;
            this.popupTextProvider = popupTextProvider;
            ThumbDrawable = thumbDrawable;
            TrackDrawable = trackDrawable;
            popup = new TextView(view.Context) { Visibility = ViewStates.Gone };
            popupStyle?.Accept(popup);
            view.AddOnItemTouchListener(this);
        }

        public Drawable ThumbDrawable { get; }

        public Drawable TrackDrawable { get; }

        [JavaMethod("setEnabled.(Z)V")]
        public void SetEnabled(bool enabled) => this.enabled = enabled;

        int TouchWidth => (int)(48 * Android.Content.Res.Resources.System.DisplayMetrics.Density);

        public bool OnInterceptTouchEvent(RecyclerView recyclerView, MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
                dragging = enabled && e.GetX() >= recyclerView.Width - TouchWidth;
            if (dragging)
                OnTouchEvent(recyclerView, e);
            return dragging;
        }

        public void OnTouchEvent(RecyclerView recyclerView, MotionEvent e)
        {
            if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel)
            {
                dragging = false;
                popup.Visibility = ViewStates.Gone;
                return;
            }
            var count = recyclerView.GetAdapter()?.ItemCount ?? 0;
            if (count == 0)
                return;
            var span = Math.Max(1, recyclerView.Height - recyclerView.PaddingTop - recyclerView.PaddingBottom);
            var fraction = Math.Clamp((e.GetY() - recyclerView.PaddingTop) / span, 0, 1);
            var position = Math.Min(count - 1, (int)(fraction * count));
            recyclerView.ScrollToPosition(position);
            if (popupTextProvider != null)
            {
                popup.Text = (string)JavaSide.Call(popupTextProvider, null, "getPopupText.(I)Ljava/lang/String;", new object[] { position });
                popup.Visibility = ViewStates.Visible;
                if (popup.Parent == null && recyclerView.Parent is ViewGroup parent)
                    parent.AddView(popup, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, GravityFlags.Right | GravityFlags.CenterVertical));
            }
        }

        public void OnRequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
        }
    }
}
