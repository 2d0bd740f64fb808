// Stand-in for android.widget's layouts: FrameLayout stacks its children by gravity,
// LinearLayout lines them up and shares the space left by weight, RelativeLayout places them by
// the parent-relative rules, and the scroll views measure their child without a limit along the
// scrolling axis.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public enum LayoutRules
    {
        AlignParentLeft = 9,
        AlignParentTop = 10,
        AlignParentRight = 11,
        AlignParentBottom = 12,
        CenterInParent = 13,
        CenterHorizontal = 14,
        CenterVertical = 15,
    }

    internal static class Gravity
    {
        /// <summary>
        /// Where a child of the given size goes in the span [start, end) for a gravity's bits on
        /// one axis.
        /// </summary>
        public static int Place(int gravityAxis, int specified, int before, int after, int start, int end, int size, int marginBefore, int marginAfter)
        {
            bool pullBefore = (gravityAxis & before) != 0, pullAfter = (gravityAxis & after) != 0;
            if (pullAfter && !pullBefore)
                return end - size - marginAfter;
            if (!pullBefore && (gravityAxis & specified) != 0)
                return start + (end - start - size) / 2 + marginBefore - marginAfter;
            return start + marginBefore;
        }

        public static (int x, int y) Place(GravityFlags gravity, View child, ViewGroup.MarginLayoutParams margins, int left, int top, int right, int bottom)
        {
            var g = (int)gravity;
            if (g == -1 || g == 0)
                g = (int)(GravityFlags.Top | GravityFlags.Left);
            return (
                Place(g & 0x07, 1, 2, 4, left, right, child.MeasuredWidth, margins?.LeftMargin ?? 0, margins?.RightMargin ?? 0),
                Place(g & 0xF0, 16, 32, 64, top, bottom, child.MeasuredHeight, margins?.TopMargin ?? 0, margins?.BottomMargin ?? 0));
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (child.Visibility == ViewStates.Gone)
                    continue;
                var lp = child.LayoutParameters as LayoutParams;
                var (x, y) = Gravity.Place(lp?.Gravity ?? GravityFlags.NoGravity, child, lp, PaddingLeft, PaddingTop, right - left - PaddingRight, bottom - top - PaddingBottom);
                child.Layout(x, y, x + child.MeasuredWidth, y + child.MeasuredHeight);
            }
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height)
            {
                Gravity = gravity;
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
                if (source is LayoutParams frame)
                    Gravity = frame.Gravity;
            }

            public GravityFlags Gravity { get; set; } = (GravityFlags)(-1);
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public Orientation Orientation { get; set; }

        public GravityFlags Gravity { get; set; }

        /// <summary>
        /// Unlike Android, setting the gravity here does not request a new layout; the new gravity
        /// only takes effect at the next layout pass.
        /// </summary>
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => Orientation == Orientation.Horizontal
            ? new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent)
            : new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);

        bool Vertical => Orientation == Orientation.Vertical;

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var mainSpec = Vertical ? heightMeasureSpec : widthMeasureSpec;
            var crossSpec = Vertical ? widthMeasureSpec : heightMeasureSpec;
            var mainPadding = Vertical ? PaddingTop + PaddingBottom : PaddingLeft + PaddingRight;
            var crossPadding = Vertical ? PaddingLeft + PaddingRight : PaddingTop + PaddingBottom;
            var used = 0;
            var cross = 0;
            var totalWeight = 0f;
            var weighted = new List<View>();

            void Measure(View child, int mainSize)
            {
                var lp = (LayoutParams)child.LayoutParameters;
                var mainMargins = Vertical ? lp.TopMargin + lp.BottomMargin : lp.LeftMargin + lp.RightMargin;
                var crossMargins = Vertical ? lp.LeftMargin + lp.RightMargin : lp.TopMargin + lp.BottomMargin;
                var childMain = mainSize >= 0
                    ? MeasureSpec.MakeMeasureSpec(mainSize, MeasureSpecMode.Exactly)
                    : GetChildMeasureSpec(mainSpec, mainPadding + used + mainMargins, Vertical ? lp.Height : lp.Width);
                var childCross = GetChildMeasureSpec(crossSpec, crossPadding + crossMargins, Vertical ? lp.Width : lp.Height);
                if (Vertical)
                    child.Measure(childCross, childMain);
                else
                    child.Measure(childMain, childCross);
                used += (Vertical ? child.MeasuredHeight : child.MeasuredWidth) + mainMargins;
                // Unlike Android, a match-parent child is not measured a second time to the
                // layout's final cross size when the cross spec was not exact.
                cross = Math.Max(cross, (Vertical ? child.MeasuredWidth : child.MeasuredHeight) + crossMargins);
            }

            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (child.Visibility == ViewStates.Gone)
                    continue;
                if (!(child.LayoutParameters is LayoutParams lp))
                    child.LayoutParameters = lp = new LayoutParams(child.LayoutParameters ?? GenerateDefaultLayoutParams());
                if (lp.Weight > 0 && MeasureSpec.GetMode(mainSpec) != MeasureSpecMode.Unspecified)
                {
                    totalWeight += lp.Weight;
                    weighted.Add(child);
                    used += Vertical ? lp.TopMargin + lp.BottomMargin : lp.LeftMargin + lp.RightMargin;
                }
                else
                {
                    Measure(child, -1);
                }
            }

            // The space left over is shared by weight.
            var remaining = Math.Max(0, MeasureSpec.GetSize(mainSpec) - mainPadding - used);
            foreach (var child in weighted)
            {
                var lp = (LayoutParams)child.LayoutParameters;
                // A weighted child's content size counts for nothing here: it gets its share plus
                // only an exact size of its own, whereas Android adds the share to a wrap-content
                // child's measured size. Each share is also truncated on its own, so 100 pixels
                // over three equal weights gives 33, 33 and 33, where Android gives the last pixel
                // to the last child.
                var share = (int)(remaining * lp.Weight / totalWeight);
                used -= Vertical ? lp.TopMargin + lp.BottomMargin : lp.LeftMargin + lp.RightMargin;
                Measure(child, share + Math.Max(0, Vertical ? lp.Height : lp.Width));
            }

            var mainResolved = ResolveSize(Math.Max(used + mainPadding, Vertical ? SuggestedMinimumHeight : SuggestedMinimumWidth), mainSpec);
            var crossResolved = ResolveSize(Math.Max(cross + crossPadding, Vertical ? SuggestedMinimumWidth : SuggestedMinimumHeight), crossSpec);
            if (Vertical)
                SetMeasuredDimension(crossResolved, mainResolved);
            else
                SetMeasuredDimension(mainResolved, crossResolved);
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            // The main-axis position always starts at the padding. Unlike Android, the layout's
            // own gravity along that axis, such as CenterVertical in a vertical layout, does not
            // shift the children as a group; it only places them across.
            var position = Vertical ? PaddingTop : PaddingLeft;
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (child.Visibility == ViewStates.Gone)
                    continue;
                var lp = (LayoutParams)child.LayoutParameters;
                var gravity = lp.Gravity != (GravityFlags)(-1) ? lp.Gravity : Gravity;
                var (x, y) = Android.Widget.Gravity.Place(gravity, child, lp, PaddingLeft, PaddingTop, right - left - PaddingRight, bottom - top - PaddingBottom);
                if (Vertical)
                {
                    y = position + lp.TopMargin;
                    position = y + child.MeasuredHeight + lp.BottomMargin;
                }
                else
                {
                    x = position + lp.LeftMargin;
                    position = x + child.MeasuredWidth + lp.RightMargin;
                }
                child.Layout(x, y, x + child.MeasuredWidth, y + child.MeasuredHeight);
            }
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, float weight) : base(width, height)
            {
                Weight = weight;
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }

            public float Weight { get; set; }

            public GravityFlags Gravity { get; set; } = (GravityFlags)(-1);
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (child.Visibility == ViewStates.Gone)
                    continue;
                var lp = child.LayoutParameters as LayoutParams;
                var gravity = GravityFlags.NoGravity;
                if (lp != null)
                {
                    // When both AlignParentLeft and AlignParentRight are set, the child is only
                    // pushed to the right here, whereas Android stretches it between the parent's
                    // edges.
                    if (lp.Rules.Contains(LayoutRules.AlignParentRight))
                        gravity |= GravityFlags.Right;
                    if (lp.Rules.Contains(LayoutRules.AlignParentBottom))
                        gravity |= GravityFlags.Bottom;
                    if (lp.Rules.Contains(LayoutRules.CenterInParent))
                        gravity |= GravityFlags.Center;
                    if (lp.Rules.Contains(LayoutRules.CenterHorizontal))
                        gravity |= GravityFlags.CenterHorizontal;
                    if (lp.Rules.Contains(LayoutRules.CenterVertical))
                        gravity |= GravityFlags.CenterVertical;
                }
                var (x, y) = Gravity.Place(gravity == GravityFlags.NoGravity ? GravityFlags.Left | GravityFlags.Top : gravity, child, lp, PaddingLeft, PaddingTop, right - left - PaddingRight, bottom - top - PaddingBottom);
                child.Layout(x, y, x + child.MeasuredWidth, y + child.MeasuredHeight);
            }
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }

            internal HashSet<LayoutRules> Rules { get; } = new HashSet<LayoutRules>();

            public void AddRule(LayoutRules verb) => Rules.Add(verb);

            public void RemoveRule(LayoutRules verb) => Rules.Remove(verb);
        }
    }

    public abstract class AbsListView : ViewGroup
    {
        protected AbsListView(Context context) : base(context)
        {
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }

        public bool SmoothScrollingEnabled { get; set; } = true;

        protected virtual bool ScrollsVertically => true;

        protected override void MeasureChildWithMargins(View child, int parentWidthMeasureSpec, int widthUsed, int parentHeightMeasureSpec, int heightUsed)
        {
            // Android also measures the child without a limit along the scrolling axis, but there
            // the spec still carries the space that is left; here the size in the spec is 0.
            var unlimited = MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            base.MeasureChildWithMargins(child,
                ScrollsVertically ? parentWidthMeasureSpec : unlimited, widthUsed,
                ScrollsVertically ? unlimited : parentHeightMeasureSpec, heightUsed);
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => ScrollsVertically
            ? new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent)
            : new LayoutParams(LayoutParams.WrapContent, LayoutParams.MatchParent);
    }

    public class HorizontalScrollView : ScrollView
    {
        public HorizontalScrollView(Context context) : base(context)
        {
        }

        protected override bool ScrollsVertically => false;
    }
}
