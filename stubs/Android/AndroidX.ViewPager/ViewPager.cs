// Stand-in for androidx.viewpager's ViewPager and PagerAdapter, the fragment pager adapters, and
// androidx.viewpager2's ViewPager2 with FragmentStateAdapter. Pages are made by the adapter for
// the current item and its neighbours (within the offscreen limit) when the pager is measured
// or moved, and laid out side by side, the pager scrolled to the current one; pages out of range
// are destroyed.
// A horizontal swipe over a third of the pager's width moves to the next or previous page.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using AndroidX.Fragment.App;

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }

        /// <summary>
        /// Gives null where the real PagerAdapter throws because InstantiateItem was not
        /// overridden; DestroyItem below likewise does nothing where the real one throws.
        /// </summary>
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => null;

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object obj)
        {
        }

        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object obj)
        {
        }

        /// <summary>
        /// Abstract in the real PagerAdapter; this stub supplies a default that matches a
        /// fragment's view or else the object itself.
        /// </summary>
        public virtual bool IsViewFromObject(View view, Java.Lang.Object obj) => obj is AndroidX.Fragment.App.Fragment fragment ? fragment.View == view : view == obj;

        public virtual float GetPageWidth(int position) => 1;

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
    }

    public class ViewPager : ViewGroup
    {
        readonly SortedDictionary<int, Java.Lang.Object> items = new SortedDictionary<int, Java.Lang.Object>();
        PagerAdapter adapter;
        IOnPageChangeListener listener;
        int currentItem;

        public ViewPager(Context context) : base(context)
        {
        }

        public interface IOnPageChangeListener
        {
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
            void OnPageScrollStateChanged(int state);
        }

        public int PageMargin { get; set; }

        public int OffscreenPageLimit { get; set; } = 1;

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                foreach (var item in items) adapter?.DestroyItem(this, item.Key, item.Value);
                items.Clear();
                adapter = value;
                currentItem = 0;
                RequestLayout();
            }
        }

        public int CurrentItem
        {
            get => currentItem;
            set => SetCurrentItem(value, false);
        }

        public void SetOnPageChangeListener(IOnPageChangeListener listener) => this.listener = listener;

        float downX, downY;
        bool dragging;

        /// <summary>
        /// A move that goes sideways further than the touch slop, and more than it goes up or
        /// down, starts a drag; the pager then takes the rest of the touch.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                (downX, downY, dragging) = (e.GetX(), e.GetY(), false);
            }
            else if (e.Action == MotionEventActions.Move && !dragging && Math.Abs(e.GetX() - downX) > 8 * Context.Resources.DisplayMetrics.Density
                && Math.Abs(e.GetX() - downX) > Math.Abs(e.GetY() - downY))
            {
                dragging = true;
                listener?.OnPageScrollStateChanged(1);
            }
            return dragging;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // Move events are ignored, so the page does not follow the finger during a drag as it
            // does in the real ViewPager; the pager only jumps when the touch ends.
            if (dragging && (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel))
            {
                dragging = false;
                var dx = e.GetX() - downX;
                SetCurrentItem(currentItem + (e.Action == MotionEventActions.Up && Math.Abs(dx) > Width / 3 ? (dx < 0 ? 1 : -1) : 0), true);
            }
            return true;
        }

        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null) return;
            item = Math.Clamp(item, 0, Math.Max(0, adapter.Count - 1));
            var changed = item != currentItem;
            currentItem = item;
            if (IsAttachedToWindow) Populate();
            ScrollTo(OffsetOf(currentItem), 0);
            // The settling and idle states are reported straight after the jump, and
            // OnPageScrolled only with a zero offset; the real pager animates and reports offsets
            // along the way.
            if (smoothScroll) listener?.OnPageScrollStateChanged(2);
            if (changed) listener?.OnPageSelected(item);
            listener?.OnPageScrolled(item, 0, 0);
            if (smoothScroll) listener?.OnPageScrollStateChanged(0);
            RequestLayout();
        }

        void Populate()
        {
            if (adapter == null) return;
            var first = Math.Max(0, currentItem - OffscreenPageLimit);
            var last = Math.Min(adapter.Count - 1, currentItem + OffscreenPageLimit);
            foreach (var item in items.Where(i => i.Key < first || i.Key > last).ToList())
            {
                items.Remove(item.Key);
                adapter.DestroyItem(this, item.Key, item.Value);
            }
            for (var position = first; position <= last; position++)
            {
                if (!items.ContainsKey(position)) items[position] = adapter.InstantiateItem(this, position);
            }
            if (items.TryGetValue(currentItem, out var primary)) adapter.SetPrimaryItem(this, currentItem, primary);
        }

        /// <summary>
        /// Where the page starts: the widths of the pages before it, each with the page margin.
        /// </summary>
        int OffsetOf(int item) => (int)Enumerable.Range(0, item).Sum(i => Width * adapter.GetPageWidth(i) + PageMargin);

        View ViewFor(Java.Lang.Object item) => Enumerable.Range(0, ChildCount).Select(GetChildAt).FirstOrDefault(v => adapter.IsViewFromObject(v, item));

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            Populate();
            var width = MeasureSpec.GetSize(widthMeasureSpec);
            var height = MeasureSpec.GetSize(heightMeasureSpec);
            foreach (var item in items)
            {
                ViewFor(item.Value)?.Measure(MeasureSpec.MakeMeasureSpec((int)(width * adapter.GetPageWidth(item.Key)), MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly));
            }
            SetMeasuredDimension(width, height);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            foreach (var item in items)
            {
                var view = ViewFor(item.Value);
                if (view == null) continue;
                var left = OffsetOf(item.Key);
                view.Layout(left, 0, left + view.MeasuredWidth, b - t);
            }
            ScrollTo(OffsetOf(currentItem), 0);
        }
    }
}

namespace AndroidX.Fragment.App
{
    using AndroidX.ViewPager.Widget;

    /// <summary>
    /// Each page is a fragment from GetItem, its view added to the pager.
    /// </summary>
    public abstract class FragmentStatePagerAdapter : PagerAdapter
    {
        readonly FragmentManager fragmentManager;

        protected FragmentStatePagerAdapter(FragmentManager fm)
        {
            fragmentManager = fm;
        }

        public abstract Fragment GetItem(int position);

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var fragment = GetItem(position);
            fragment.AddTo(fragmentManager.Activity, container);
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object obj) => ((Fragment)obj).RemoveView();
    }

    /// <summary>
    /// Acts the same as the state adapter here: GetItem is called again whenever a page comes back
    /// in range, where the real FragmentPagerAdapter reuses the fragment it kept in the fragment
    /// manager.
    /// </summary>
    public abstract class FragmentPagerAdapter : FragmentStatePagerAdapter
    {
        protected FragmentPagerAdapter(FragmentManager fm) : base(fm)
        {
        }
    }
}

namespace AndroidX.ViewPager2.Adapter
{
    using Fragment = AndroidX.Fragment.App.Fragment;

    public abstract class FragmentStateAdapter : Java.Lang.Object
    {
        /// <summary>
        /// The lifecycle is ignored; the real adapter uses it to manage its fragments' lifecycles.
        /// </summary>
        protected FragmentStateAdapter(FragmentManager fragmentManager, AndroidX.Lifecycle.Lifecycle lifecycle)
        {
            FragmentManager = fragmentManager;
        }

        internal FragmentManager FragmentManager { get; }

        public abstract int ItemCount { get; }

        public abstract Fragment CreateFragment(int position);
    }
}

namespace AndroidX.ViewPager2.Widget
{
    using AndroidX.ViewPager2.Adapter;
    using Fragment = AndroidX.Fragment.App.Fragment;

    /// <summary>
    /// Shows the current page's fragment; the others are made when they become current.
    /// </summary>
    public class ViewPager2 : ViewGroup
    {
        readonly List<OnPageChangeCallback> callbacks = new List<OnPageChangeCallback>();
        readonly Dictionary<int, Fragment> fragments = new Dictionary<int, Fragment>();
        FragmentStateAdapter adapter;
        int currentItem = -1;

        public ViewPager2(Context context) : base(context)
        {
        }

        public abstract class OnPageChangeCallback : Java.Lang.Object
        {
            public virtual void OnPageSelected(int position)
            {
            }
        }

        public FragmentStateAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                RequestLayout();
            }
        }

        public int CurrentItem
        {
            get => Math.Max(0, currentItem);
            set => SetCurrentItem(value, false);
        }

        public void RegisterOnPageChangeCallback(OnPageChangeCallback callback) => callbacks.Add(callback);

        public void UnregisterOnPageChangeCallback(OnPageChangeCallback callback) => callbacks.Remove(callback);

        /// <summary>
        /// smoothScroll is ignored and the page switches at once; fragments once made are never
        /// destroyed, the other pages only being made invisible.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || adapter.ItemCount == 0) return;
            item = Math.Clamp(item, 0, adapter.ItemCount - 1);
            if (item == currentItem) return;
            currentItem = item;
            if (!fragments.ContainsKey(item))
                (fragments[item] = adapter.CreateFragment(item)).AddTo(adapter.FragmentManager.Activity, this);
            foreach (var page in fragments)
            {
                if (page.Value.View != null) page.Value.View.Visibility = page.Key == item ? ViewStates.Visible : ViewStates.Invisible;
            }
            foreach (var callback in callbacks.ToArray()) callback.OnPageSelected(item);
            RequestLayout();
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            if (currentItem < 0) SetCurrentItem(0, false);
            var width = MeasureSpec.GetSize(widthMeasureSpec);
            var height = MeasureSpec.GetSize(heightMeasureSpec);
            for (var i = 0; i < ChildCount; i++)
                GetChildAt(i).Measure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly));
            SetMeasuredDimension(width, height);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            for (var i = 0; i < ChildCount; i++)
                GetChildAt(i).Layout(0, 0, r - l, b - t);
        }
    }
}
