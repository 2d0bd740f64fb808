// Stand-in for androidx.recyclerview's RecyclerView with a vertical LinearLayoutManager: it
// makes and binds a view holder for every item of its adapter (nothing is recycled), stacks
// them top to bottom with the decorations' offsets, and rebuilds them when the data changes.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        readonly List<ItemDecoration> decorations = new List<ItemDecoration>();
        readonly List<ViewHolder> holders = new List<ViewHolder>();
        readonly List<IOnItemTouchListener> itemTouchListeners = new List<IOnItemTouchListener>();
        IOnItemTouchListener activeTouchListener;
        Adapter adapter;
        bool dataChanged;

        public RecyclerView(Context context) : base(context)
        {
        }

        public bool HasFixedSize { get; set; }

        public LayoutManager GetLayoutManager() => layoutManager;

        LayoutManager layoutManager;

        public void SetLayoutManager(LayoutManager layout)
        {
            layoutManager = layout;
            layout.RecyclerView = this;
        }

        public Adapter GetAdapter() => adapter;

        public virtual void SetAdapter(Adapter adapter)
        {
            this.adapter?.Detach(this);
            this.adapter = adapter;
            adapter?.Attach(this);
            DataChanged();
        }

        public void AddItemDecoration(ItemDecoration decor)
        {
            decorations.Add(decor);
            RequestLayout();
        }

        public void RemoveItemDecoration(ItemDecoration decor)
        {
            decorations.Remove(decor);
            RequestLayout();
        }

        public void AddOnItemTouchListener(IOnItemTouchListener listener) => itemTouchListeners.Add(listener);

        public void RemoveOnItemTouchListener(IOnItemTouchListener listener) => itemTouchListeners.Remove(listener);

        /// <summary>
        /// An item touch listener that takes a touch gets the rest of it.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
                activeTouchListener = null;
            if (activeTouchListener != null)
                return true;
            foreach (var listener in itemTouchListeners)
            {
                if (listener.OnInterceptTouchEvent(this, e))
                {
                    activeTouchListener = listener;
                    return true;
                }
            }
            return false;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (activeTouchListener == null)
                return base.OnTouchEvent(e);
            if (e.Action != MotionEventActions.Down)
                activeTouchListener.OnTouchEvent(this, e);
            if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel)
                activeTouchListener = null;
            return true;
        }

        public interface IOnItemTouchListener : Android.Runtime.IJavaObject
        {
            bool OnInterceptTouchEvent(RecyclerView recyclerView, MotionEvent e);
            void OnTouchEvent(RecyclerView recyclerView, MotionEvent e);
            /// <summary>
            /// This stub never calls it, even when a child asks its parent not to intercept; the
            /// real RecyclerView passes that request on to its item touch listeners.
            /// </summary>
            void OnRequestDisallowInterceptTouchEvent(bool disallowIntercept);
        }

        public void ScrollToPosition(int position)
        {
            // As the linear layout does: the least scroll that shows the whole item.
            if ((position >= 0 && position < holders.Count ? holders[position].ItemView : null) is not { } child)
                return;
            ScrollTo(0, Math.Max(Math.Min(ScrollY, child.Top - PaddingTop), child.Bottom + PaddingBottom - Height));
        }

        /// <summary>
        /// Jumps at once through ScrollToPosition; the real RecyclerView animates the scroll.
        /// </summary>
        public void SmoothScrollToPosition(int position) => ScrollToPosition(position);

        public ViewHolder FindViewHolderForAdapterPosition(int position) => position >= 0 && position < holders.Count ? holders[position] : null;

        internal void DataChanged()
        {
            dataChanged = true;
            RequestLayout();
        }

        /// <summary>
        /// Makes a holder for each item, binds it, and adds its view.
        /// </summary>
        void Populate()
        {
            if (!dataChanged)
                return;
            dataChanged = false;
            RemoveAllViews();
            holders.Clear();
            for (var position = 0; adapter != null && position < adapter.ItemCount; position++)
            {
                var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(position));
                holder.AdapterPosition = position;
                adapter.OnBindViewHolder(holder, position);
                holders.Add(holder);
                var lp = holder.ItemView.LayoutParameters;
                AddView(holder.ItemView, lp as LayoutParams ?? new LayoutParams(lp?.Width ?? ViewGroup.LayoutParams.MatchParent, lp?.Height ?? ViewGroup.LayoutParams.WrapContent));
            }
        }

        Rect Offsets(View child)
        {
            var offsets = new Rect();
            foreach (var decoration in decorations)
            {
                var outRect = new Rect();
                // Each call gets a fresh, empty State, where the real RecyclerView passes its own
                // shared State with details such as the item count.
                decoration.GetItemOffsets(outRect, child, this, new State());
                // Only the top and bottom offsets are used; the left and right ones a decoration
                // sets are dropped, unlike the real RecyclerView, which insets the child on all
                // four sides.
                offsets.Top += outRect.Top;
                offsets.Bottom += outRect.Bottom;
            }
            return offsets;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            Populate();
            var height = PaddingTop + PaddingBottom;
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (child.Visibility == ViewStates.Gone)
                    continue;
                var lp = child.LayoutParameters as MarginLayoutParams;
                child.Measure(
                    GetChildMeasureSpec(widthMeasureSpec, PaddingLeft + PaddingRight + (lp?.LeftMargin ?? 0) + (lp?.RightMargin ?? 0), child.LayoutParameters.Width),
                    GetChildMeasureSpec(MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified), 0, child.LayoutParameters.Height));
                var offsets = Offsets(child);
                height += child.MeasuredHeight + offsets.Top + offsets.Bottom + (lp?.TopMargin ?? 0) + (lp?.BottomMargin ?? 0);
            }
            SetMeasuredDimension(ResolveSize(SuggestedMinimumWidth, widthMeasureSpec), ResolveSize(height, heightMeasureSpec));
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            var y = PaddingTop;
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (child.Visibility == ViewStates.Gone)
                    continue;
                var lp = child.LayoutParameters as MarginLayoutParams;
                var offsets = Offsets(child);
                y += offsets.Top + (lp?.TopMargin ?? 0);
                var x = PaddingLeft + (lp?.LeftMargin ?? 0);
                child.Layout(x, y, x + child.MeasuredWidth, y + child.MeasuredHeight);
                y += child.MeasuredHeight + offsets.Bottom + (lp?.BottomMargin ?? 0);
            }
        }

        protected override void DispatchDraw(Canvas canvas)
        {
            base.DispatchDraw(canvas);
            // Decorations are drawn after the children, so over them; the real RecyclerView draws
            // ItemDecoration.OnDraw beneath the children and has OnDrawOver for drawing on top.
            foreach (var decoration in decorations)
                decoration.OnDraw(canvas, this, new State());
        }

        public abstract class Adapter : Java.Lang.Object
        {
            readonly List<RecyclerView> views = new List<RecyclerView>();

            public abstract int ItemCount { get; }

            public virtual int GetItemViewType(int position) => 0;

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            internal void Attach(RecyclerView view) => views.Add(view);

            internal void Detach(RecyclerView view) => views.Remove(view);

            public void NotifyDataSetChanged()
            {
                foreach (var view in views)
                    view.DataChanged();
            }

            /// <summary>
            /// Rebuilds and rebinds every item, where the real adapter rebinds only the changed
            /// one.
            /// </summary>
            public void NotifyItemChanged(int position) => NotifyDataSetChanged();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView;
            }

            public View ItemView { get; }

            public int AdapterPosition { get; internal set; } = -1;

            public int LayoutPosition => AdapterPosition;
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView RecyclerView { get; set; }

            public View FindViewByPosition(int position) => RecyclerView?.FindViewHolderForAdapterPosition(position)?.ItemView;
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            public virtual void OnDraw(Canvas c, RecyclerView parent, State state)
            {
            }

            public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state) => outRect.Left = outRect.Top = outRect.Right = outRect.Bottom = 0;
        }

        public class State : Java.Lang.Object
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context)
        {
        }
    }
}
