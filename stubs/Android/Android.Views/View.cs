// Stand-in for android.view.View: a view knows its context, parent, frame, layout params and the
// properties set on it. Measure/layout follow Android's two passes with real MeasureSpec bits;
// Draw paints the background drawable, then OnDraw, then the children. Clicks and touches come
// only from input (PerformClick, DispatchTouchEvent), as on a device.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public interface IViewParent
    {
        IViewParent Parent { get; }

        void RequestLayout();
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum ImportantForAccessibility
    {
        Auto = 0,
        Yes = 1,
        No = 2,
        NoHideDescendants = 4,
    }

    public enum OverScrollMode
    {
        Always = 0,
        IfContentScrolls = 1,
        Never = 2,
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1073741824,
        AtMost = -2147483648,
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        FillHorizontal = 7,
        CenterVertical = 16,
        Top = 48,
        Bottom = 80,
        FillVertical = 112,
        Center = 17,
        Fill = 119,
        Start = 8388611,
        End = 8388613,
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper(Context baseContext) : base(baseContext)
        {
        }
    }

    public class LayoutChangeEventArgs : EventArgs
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

    public class View : Java.Lang.Object
    {
        /// <summary>
        /// Counting starts here, so the first generated id is 2 and ids never wrap; Android returns
        /// 1 first and keeps generated ids below 0x01000000.
        /// </summary>
        static int nextGeneratedId = 1;

        ViewStates visibility;
        Drawable background;
        ViewGroup.LayoutParams layoutParameters;
        IOnClickListener onClickListener;
        IOnTouchListener onTouchListener;
        int measuredWidth, measuredHeight;
        bool enabled = true;

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public IViewParent Parent { get; internal set; }
        public bool IsAttachedToWindow { get; private set; }

        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;

        public int Id { get; set; } = -1;
        public Java.Lang.Object Tag { get; set; }
        public string ContentDescription { get; set; }
        public float Alpha { get; set; } = 1;
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public float Elevation { get; set; }
        public virtual bool Selected { get; set; }
        public bool Clickable { get; set; }
        public bool Focusable { get; set; }
        public ImportantForAccessibility ImportantForAccessibility { get; set; }
        public OverScrollMode OverScrollMode { get; set; }
        public bool HorizontalScrollBarEnabled { get; set; } = true;
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public int MinimumWidth { get; set; }
        public int MinimumHeight { get; set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int ScrollX { get; private set; }
        public int ScrollY { get; private set; }
        public bool WillNotDraw { get; private set; }
        internal bool IsLayoutRequested { get; set; } = true;

        public virtual bool Enabled
        {
            get => enabled;
            set => enabled = value;
        }

        public ViewStates Visibility
        {
            get => visibility;
            set
            {
                if (visibility != value)
                {
                    var wasGone = visibility == ViewStates.Gone || value == ViewStates.Gone;
                    visibility = value;
                    if (wasGone)
                    {
                        RequestLayout();
                    }
                }
            }
        }

        public Drawable Background
        {
            get => background;
            set => background = value;
        }

        public ViewGroup.LayoutParams LayoutParameters
        {
            get => layoutParameters;
            set
            {
                layoutParameters = value;
                RequestLayout();
            }
        }

        EventHandler click;

        /// <summary>
        /// Listening for clicks makes the view clickable, as setting a listener does on Android.
        /// </summary>
        public event EventHandler Click
        {
            add
            {
                click += value;
                Clickable = true;
            }
            remove => click -= value;
        }

        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<LayoutChangeEventArgs> LayoutChange;

        public static int GenerateViewId() => Interlocked.Increment(ref nextGeneratedId);

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public void SetBackgroundResource(int resid) => Background = Context.Resources.GetDrawable(resid, null);

        public void SetBackgroundDrawable(Drawable drawable) => Background = drawable;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            (PaddingLeft, PaddingTop, PaddingRight, PaddingBottom) = (left, top, right, bottom);
            RequestLayout();
        }

        public void SetMinimumWidth(int minWidth) => MinimumWidth = minWidth;

        public void SetMinimumHeight(int minHeight) => MinimumHeight = minHeight;

        public void SetWillNotDraw(bool willNotDraw) => WillNotDraw = willNotDraw;

        public void SetOnClickListener(IOnClickListener l)
        {
            onClickListener = l;
            Clickable = Clickable || l != null;
        }

        public void SetOnTouchListener(IOnTouchListener l) => onTouchListener = l;

        public void ScrollTo(int x, int y)
        {
            var (oldX, oldY) = (ScrollX, ScrollY);
            (ScrollX, ScrollY) = (x, y);
            if ((oldX, oldY) != (x, y))
                onScrollChangeListener?.OnScrollChange(this, x, y, oldX, oldY);
        }

        public interface IOnScrollChangeListener
        {
            void OnScrollChange(View v, int scrollX, int scrollY, int oldScrollX, int oldScrollY);
        }

        public interface IOnApplyWindowInsetsListener
        {
            WindowInsets OnApplyWindowInsets(View v, WindowInsets insets);
        }

        IOnScrollChangeListener onScrollChangeListener;

        public void SetOnScrollChangeListener(IOnScrollChangeListener l) => onScrollChangeListener = l;

        internal IOnApplyWindowInsetsListener OnApplyWindowInsetsListener { get; private set; }

        public void SetOnApplyWindowInsetsListener(IOnApplyWindowInsetsListener listener) => OnApplyWindowInsetsListener = listener;

        public StatusBarVisibility SystemUiVisibility { get; set; }

        public int AccessibilityTraversalBefore { get; set; } = -1;

        public int AccessibilityTraversalAfter { get; set; } = -1;

        public void GetHitRect(Rect outRect) => (outRect.Left, outRect.Top, outRect.Right, outRect.Bottom) = ((int)GetX(), (int)GetY(), (int)GetX() + Width, (int)GetY() + Height);

        public float GetX() => Left + TranslationX;

        public float GetY() => Top + TranslationY;

        public View FindViewById(int id) => FindViewTraversal(id);

        public T FindViewById<T>(int id) where T : View => FindViewTraversal(id) as T;

        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        /// <summary>
        /// Does nothing in this stub; on Android it marks the view dirty so that it is redrawn on a
        /// later frame.
        /// </summary>
        public virtual void Invalidate()
        {
        }

        // Layout

        public int MeasuredWidth => measuredWidth;
        public int MeasuredHeight => measuredHeight;

        protected int SuggestedMinimumWidth => Math.Max(MinimumWidth, background?.MinimumWidth ?? 0);
        protected int SuggestedMinimumHeight => Math.Max(MinimumHeight, background?.MinimumHeight ?? 0);

        /// <summary>
        /// Goes up to the window unless an ancestor already waits for layout: a request made
        /// during a layout pass is served by that pass, as on a device.
        /// </summary>
        public virtual void RequestLayout()
        {
            IsLayoutRequested = true;
            if (!(Parent is View parent && parent.IsLayoutRequested))
                Parent?.RequestLayout();
        }

        /// <summary>
        /// Calls OnMeasure directly, with no caching of specs and no check that a size was set;
        /// Android throws IllegalStateException when OnMeasure never calls SetMeasuredDimension.
        /// </summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
            => SetMeasuredDimension(GetDefaultSize(SuggestedMinimumWidth, widthMeasureSpec), GetDefaultSize(SuggestedMinimumHeight, heightMeasureSpec));

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
            => (this.measuredWidth, this.measuredHeight) = (measuredWidth, measuredHeight);

        public static int GetDefaultSize(int size, int measureSpec)
            => MeasureSpec.GetMode(measureSpec) == MeasureSpecMode.Unspecified ? size : MeasureSpec.GetSize(measureSpec);

        public static int ResolveSize(int size, int measureSpec)
        {
            var specSize = MeasureSpec.GetSize(measureSpec);
            return MeasureSpec.GetMode(measureSpec) switch
            {
                MeasureSpecMode.Exactly => specSize,
                MeasureSpecMode.AtMost => Math.Min(size, specSize),
                _ => size,
            };
        }

        public void Layout(int l, int t, int r, int b)
        {
            var changed = l != Left || t != Top || r != Right || b != Bottom;
            var (oldLeft, oldTop, oldRight, oldBottom) = (Left, Top, Right, Bottom);
            var sizeChanged = r - l != oldRight - oldLeft || b - t != oldBottom - oldTop;
            (Left, Top, Right, Bottom) = (l, t, r, b);
            background?.SetBounds(0, 0, r - l, b - t);
            if (sizeChanged)
            {
                OnSizeChanged(r - l, b - t, oldRight - oldLeft, oldBottom - oldTop);
            }
            OnLayout(changed, l, t, r, b);
            IsLayoutRequested = false;
            if (changed)
            {
                LayoutChange?.Invoke(this, new LayoutChangeEventArgs(l, t, r, b, oldLeft, oldTop, oldRight, oldBottom));
            }
        }

        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        public void GetLocationInWindow(int[] outLocation)
        {
            outLocation[0] = 0;
            outLocation[1] = 0;
            for (var view = this; view != null; view = view.Parent as View)
            {
                outLocation[0] += view.Left + (int)view.TranslationX - (view == this ? 0 : view.ScrollX);
                outLocation[1] += view.Top + (int)view.TranslationY - (view == this ? 0 : view.ScrollY);
            }
        }

        /// <summary>
        /// Same as the window location here; Android also adds the window's own offset on the
        /// screen.
        /// </summary>
        public void GetLocationOnScreen(int[] outLocation) => GetLocationInWindow(outLocation);

        // Window attachment

        internal void DispatchAttachedToWindow()
        {
            if (!IsAttachedToWindow)
            {
                IsAttachedToWindow = true;
                OnAttachedToWindow();
                ForEachChild(child => child.DispatchAttachedToWindow());
            }
        }

        internal void DispatchDetachedFromWindow()
        {
            if (IsAttachedToWindow)
            {
                ForEachChild(child => child.DispatchDetachedFromWindow());
                IsAttachedToWindow = false;
                OnDetachedFromWindow();
            }
        }

        internal virtual void ForEachChild(Action<View> action)
        {
        }

        protected virtual void OnAttachedToWindow()
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        // Drawing

        public virtual void Draw(Canvas canvas)
        {
            background?.Draw(canvas);
            OnDraw(canvas);
            DispatchDraw(canvas);
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        protected virtual void DispatchDraw(Canvas canvas)
        {
        }

        // Input

        public virtual bool PerformClick()
        {
            if (onClickListener == null && click == null)
            {
                return false;
            }
            onClickListener?.OnClick(this);
            click?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (!Enabled)
            {
                return Clickable;
            }
            if (onTouchListener != null && onTouchListener.OnTouch(this, e))
            {
                return true;
            }
            if (Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled)
                {
                    return true;
                }
            }
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (!Clickable)
            {
                return false;
            }
            // Any Up clicks here, even if the finger has left the view; Android clicks only when
            // the view is still pressed and the touch ends inside it.
            if (e.Action == MotionEventActions.Up)
            {
                PerformClick();
            }
            return true;
        }

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

        public Animations.Animation Animation { get; private set; }

        public void StartAnimation(Animations.Animation animation)
        {
            Animation = animation;
            void Run()
            {
                if (Animation == animation)
                {
                    Animation = null;
                    animation.Run();
                }
            }
            if (Android.OS.Looper.MyLooper() is Android.OS.Looper looper)
                new Android.OS.Handler(looper).Post(Run);
            else
                Run();
        }

        public void ClearAnimation() => Animation = null;

        public ViewOutlineProvider OutlineProvider { get; set; } = ViewOutlineProvider.Background;

        public bool ClipToOutline { get; set; }

        /// <summary>
        /// Always false here and acts on nothing; Android handles standard actions such as Click
        /// and Focus itself.
        /// </summary>
        public virtual bool PerformAccessibilityAction(Accessibility.Action action, Android.OS.Bundle arguments) => false;

        public void SendAccessibilityEvent(Accessibility.EventTypes eventType)
        {
        }

        public static class MeasureSpec
        {
            const int ModeMask = unchecked((int)0xC0000000);

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);

            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & ModeMask);

            public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;
        }

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }
    }

    /// <summary>
    /// Property animations of one view: they start on the looper's next turn, where the end
    /// values are set, the listener hears start and end, and the end action runs.
    /// </summary>
    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;
        readonly List<Action> endValues = new List<Action>();
        Java.Lang.IRunnable endAction;
        Android.Animation.Animator.IAnimatorListener listener;
        bool scheduled;

        internal ViewPropertyAnimator(View view)
        {
            this.view = view;
        }

        ViewPropertyAnimator Set(Action apply)
        {
            endValues.Add(apply);
            if (!scheduled)
            {
                scheduled = true;
                new Android.OS.Handler(Android.OS.Looper.MyLooper() ?? Android.OS.Looper.MainLooper).Post(Run);
            }
            return this;
        }

        public ViewPropertyAnimator Alpha(float value) => Set(() => view.Alpha = value);

        public ViewPropertyAnimator TranslationX(float value) => Set(() => view.TranslationX = value);

        public ViewPropertyAnimator TranslationY(float value) => Set(() => view.TranslationY = value);

        public ViewPropertyAnimator ScaleX(float value) => Set(() => view.ScaleX = value);

        public ViewPropertyAnimator ScaleY(float value) => Set(() => view.ScaleY = value);

        /// <summary>
        /// Duration, start delay and interpolator are ignored: the end values are set all at once
        /// on the looper's next turn, while Android animates toward them over time.
        /// </summary>
        public ViewPropertyAnimator SetDuration(long duration) => this;

        public ViewPropertyAnimator SetStartDelay(long startDelay) => this;

        public ViewPropertyAnimator SetInterpolator(Animations.IInterpolator interpolator) => this;

        public ViewPropertyAnimator SetListener(Android.Animation.Animator.IAnimatorListener listener)
        {
            this.listener = listener;
            return this;
        }

        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable runnable)
        {
            endAction = runnable;
            return this;
        }

        /// <summary>
        /// Empty, since each property setter has already queued the run; on Android, Start begins
        /// the animation right away.
        /// </summary>
        public void Start()
        {
        }

        void Run()
        {
            // The listener gets null for the animator, while Android passes the running animation.
            listener?.OnAnimationStart(null);
            foreach (var apply in endValues)
                apply();
            listener?.OnAnimationEnd(null);
            endAction?.Run();
        }
    }
}
