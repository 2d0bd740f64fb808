// Stand-in for android.view.ViewGroup: an ordered list of children with parent links. Children
// added without params get the group's own default params type. A touch goes to the topmost
// visible child under its Down that takes it, unless the group intercepts it.
using System.Linq;
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
    public abstract class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        protected ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => children.Count;

        public bool ClipToPadding { get; set; } = true;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public int IndexOfChild(View child) => children.IndexOf(child);

        public void SetClipToPadding(bool clipToPadding) => ClipToPadding = clipToPadding;

        /// <summary>
        /// Ignored: no child is ever clipped in this stub, while Android clips children to the
        /// group's bounds unless this is turned off.
        /// </summary>
        public void SetClipChildren(bool clipChildren)
        {
        }

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());

        public virtual void AddView(View child, int width, int height)
        {
            var lp = GenerateDefaultLayoutParams();
            lp.Width = width;
            lp.Height = height;
            AddView(child, -1, lp);
        }

        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);

        /// <summary>
        /// Params made for another kind of group become this group's kind, keeping their size
        /// and margins.
        /// </summary>
        protected virtual LayoutParams GenerateLayoutParams(LayoutParams p)
        {
            var type = GenerateDefaultLayoutParams().GetType();
            if (type.IsInstanceOfType(p))
                return p;
            var constructor = type.GetConstructors().FirstOrDefault(c => c.GetParameters() is { Length: 1 } ps && ps[0].ParameterType.IsInstanceOfType(p));
            return constructor == null ? p : (LayoutParams)constructor.Invoke(new object[] { p });
        }

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null)
            {
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            child.LayoutParameters = GenerateLayoutParams(@params);
            children.Insert(index < 0 || index > children.Count ? children.Count : index, child);
            child.Parent = this;
            RequestLayout();
            if (IsAttachedToWindow)
            {
                child.DispatchAttachedToWindow();
            }
        }

        public virtual void RemoveView(View view)
        {
            if (children.Remove(view))
            {
                view.Parent = null;
                view.DispatchDetachedFromWindow();
                RequestLayout();
            }
        }

        public virtual void RemoveAllViews()
        {
            foreach (var child in children.ToArray())
            {
                RemoveView(child);
            }
        }

        internal override void ForEachChild(Action<View> action)
        {
            foreach (var child in children.ToArray())
            {
                action(child);
            }
        }

        internal override View FindViewTraversal(int id)
        {
            if (Id == id)
            {
                return this;
            }
            foreach (var child in children)
            {
                if (child.FindViewTraversal(id) is View found)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Android's ViewGroup keeps View's default measuring; this stub instead measures every
        /// child that is not Gone and takes the largest size, with padding and margins added.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var width = SuggestedMinimumWidth;
            var height = SuggestedMinimumHeight;
            foreach (var child in children)
            {
                if (child.Visibility != ViewStates.Gone)
                {
                    MeasureChildWithMargins(child, widthMeasureSpec, 0, heightMeasureSpec, 0);
                    var margins = child.LayoutParameters as MarginLayoutParams;
                    width = Math.Max(width, child.MeasuredWidth + (margins?.LeftMargin ?? 0) + (margins?.RightMargin ?? 0) + PaddingLeft + PaddingRight);
                    height = Math.Max(height, child.MeasuredHeight + (margins?.TopMargin ?? 0) + (margins?.BottomMargin ?? 0) + PaddingTop + PaddingBottom);
                }
            }
            SetMeasuredDimension(ResolveSize(width, widthMeasureSpec), ResolveSize(height, heightMeasureSpec));
        }

        /// <summary>
        /// Empty, so no child is laid out unless a subclass does it; in Android this method is
        /// abstract.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }

        /// <summary>
        /// The spec a child gets from its parent's spec, the space used so far, and the size its
        /// layout params ask for, as Android works it out.
        /// </summary>
        public static int GetChildMeasureSpec(int spec, int padding, int childDimension)
        {
            var specMode = MeasureSpec.GetMode(spec);
            var size = Math.Max(0, MeasureSpec.GetSize(spec) - padding);
            if (childDimension >= 0)
            {
                return MeasureSpec.MakeMeasureSpec(childDimension, MeasureSpecMode.Exactly);
            }
            if (specMode == MeasureSpecMode.Unspecified)
            {
                return MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            }
            return MeasureSpec.MakeMeasureSpec(size, childDimension == LayoutParams.MatchParent ? specMode : MeasureSpecMode.AtMost);
        }

        protected void MeasureChild(View child, int parentWidthMeasureSpec, int parentHeightMeasureSpec)
            => MeasureChildWithMargins(child, parentWidthMeasureSpec, 0, parentHeightMeasureSpec, 0);

        protected virtual void MeasureChildWithMargins(View child, int parentWidthMeasureSpec, int widthUsed, int parentHeightMeasureSpec, int heightUsed)
        {
            var lp = child.LayoutParameters ?? GenerateDefaultLayoutParams();
            var margins = lp as MarginLayoutParams;
            child.Measure(
                GetChildMeasureSpec(parentWidthMeasureSpec, PaddingLeft + PaddingRight + (margins?.LeftMargin ?? 0) + (margins?.RightMargin ?? 0) + widthUsed, lp.Width),
                GetChildMeasureSpec(parentHeightMeasureSpec, PaddingTop + PaddingBottom + (margins?.TopMargin ?? 0) + (margins?.BottomMargin ?? 0) + heightUsed, lp.Height));
        }

        /// <summary>
        /// Only translates each child: Alpha is tested for zero but not applied, scale is not
        /// applied, and nothing is clipped to bounds or padding, unlike Android.
        /// </summary>
        protected override void DispatchDraw(Canvas canvas)
        {
            foreach (var child in children)
            {
                if (child.Visibility == ViewStates.Visible && child.Alpha > 0)
                {
                    canvas.Save();
                    canvas.Translate(child.Left + child.TranslationX - ScrollX, child.Top + child.TranslationY - ScrollY);
                    child.Draw(canvas);
                    canvas.Restore();
                }
            }
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        View touchTarget;

        /// <summary>
        /// As on a device, the child that takes a touch's Down gets the rest of that touch, where
        /// ever the finger goes, until the group intercepts it (the child then gets Cancel).
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
                touchTarget = null;
            if ((e.Action == MotionEventActions.Down || touchTarget != null) && OnInterceptTouchEvent(e))
            {
                if (touchTarget != null)
                    DispatchTo(touchTarget, e.WithAction(MotionEventActions.Cancel));
                touchTarget = null;
            }
            else if (touchTarget != null)
            {
                var target = touchTarget;
                if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel)
                    touchTarget = null;
                return DispatchTo(target, e);
            }
            else if (e.Action == MotionEventActions.Down)
            {
                for (var i = children.Count - 1; i >= 0; i--)
                {
                    var child = children[i];
                    var x = e.GetX() + ScrollX - child.Left - child.TranslationX;
                    var y = e.GetY() + ScrollY - child.Top - child.TranslationY;
                    if (child.Visibility == ViewStates.Visible && x >= 0 && y >= 0 && x < child.Width && y < child.Height && DispatchTo(child, e))
                    {
                        touchTarget = child;
                        return true;
                    }
                }
            }
            return base.DispatchTouchEvent(e);
        }

        bool DispatchTo(View child, MotionEvent e)
        {
            var (dx, dy) = (ScrollX - child.Left - child.TranslationX, ScrollY - child.Top - child.TranslationY);
            e.OffsetLocation(dx, dy);
            var handled = child.DispatchTouchEvent(e);
            e.OffsetLocation(-dx, -dy);
            return handled;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public LayoutParams(LayoutParams source) : this(source.Width, source.Height)
            {
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public MarginLayoutParams(LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams margins)
                {
                    SetMargins(margins.LeftMargin, margins.TopMargin, margins.RightMargin, margins.BottomMargin);
                }
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            /// <summary>
            /// Start and End map to left and right whatever the layout direction; Android swaps
            /// them to the other side in right-to-left layouts.
            /// </summary>
            public int MarginStart
            {
                get => LeftMargin;
                set => LeftMargin = value;
            }

            public int MarginEnd
            {
                get => RightMargin;
                set => RightMargin = value;
            }

            public void SetMargins(int left, int top, int right, int bottom)
                => (LeftMargin, TopMargin, RightMargin, BottomMargin) = (left, top, right, bottom);
        }
    }
}
