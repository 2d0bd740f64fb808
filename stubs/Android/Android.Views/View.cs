// Stand-in for android.view.View, ViewGroup and ContextThemeWrapper: a view knows its context,
// parent and frame, and draws itself and its children onto a Canvas.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
    public interface IViewParent
    {
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper(Context baseContext) : base(baseContext)
        {
        }
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public IViewParent Parent { get; internal set; }

        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;

        public float Alpha { get; set; } = 1;

        public event System.EventHandler<LayoutChangeEventArgs> LayoutChange;

        public void Layout(int l, int t, int r, int b)
        {
            var changed = l != Left || t != Top || r != Right || b != Bottom;
            var (oldLeft, oldTop, oldRight, oldBottom) = (Left, Top, Right, Bottom);
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
            OnLayout(changed, l, t, r, b);
            LayoutChange?.Invoke(this, new LayoutChangeEventArgs(l, t, r, b, oldLeft, oldTop, oldRight, oldBottom));
        }

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        /// <summary>
        /// The view's top-left corner in its window: its frame offsets added up through its
        /// parents.
        /// </summary>
        public void GetLocationInWindow(int[] outLocation)
        {
            outLocation[0] = 0;
            outLocation[1] = 0;
            for (var view = this; view != null; view = view.Parent as View)
            {
                outLocation[0] += view.Left;
                outLocation[1] += view.Top;
            }
        }

        public virtual void Draw(Canvas canvas)
        {
            OnDraw(canvas);
            DispatchDraw(canvas);
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        protected virtual void DispatchDraw(Canvas canvas)
        {
        }
    }

    public class LayoutChangeEventArgs : System.EventArgs
    {
        public LayoutChangeEventArgs(int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom)
        {
            (Left, Top, Right, Bottom, OldLeft, OldTop, OldRight, OldBottom) = (left, top, right, bottom, oldLeft, oldTop, oldRight, oldBottom);
        }

        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
        public int OldLeft { get; }
        public int OldTop { get; }
        public int OldRight { get; }
        public int OldBottom { get; }
    }

    /// <summary>
    /// Animations end at once: each property is set to its end value when it is given.
    /// </summary>
    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;

        internal ViewPropertyAnimator(View view)
        {
            this.view = view;
        }

        public ViewPropertyAnimator Alpha(float value)
        {
            view.Alpha = value;
            return this;
        }

        public ViewPropertyAnimator SetDuration(long duration) => this;
    }

    public abstract class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        protected ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public virtual void AddView(View child)
        {
            children.Add(child);
            child.Parent = this;
        }

        protected override void DispatchDraw(Canvas canvas)
        {
            foreach (var child in children)
            {
                canvas.Save();
                canvas.Translate(child.Left, child.Top);
                child.Draw(canvas);
                canvas.Restore();
            }
        }
    }
}
