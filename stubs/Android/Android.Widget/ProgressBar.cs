// Stand-in for android.widget.ProgressBar and SeekBar: they keep their progress; a SeekBar
// reports each change, saying whether the user made it.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Views;

namespace Android.Widget
{
    public class ProgressBar : View
    {
        int progress;

        public ProgressBar(Context context) : base(context)
        {
        }

        /// <summary>
        /// False by default here, whereas a ProgressBar built in code on Android is an
        /// indeterminate spinner.
        /// </summary>
        public bool Indeterminate { get; set; }

        /// <summary>
        /// Unlike Android, lowering Max here leaves a larger current progress as it is; only
        /// progress set later is clamped.
        /// </summary>
        public int Max { get; set; } = 100;

        public ColorStateList IndeterminateTintList { get; set; }

        public int Progress
        {
            get => progress;
            set => SetProgress(value, false);
        }

        public void SetProgress(int progress, bool animate) => SetProgressInternal(progress, false);

        internal virtual void SetProgressInternal(int value, bool fromUser) => progress = Math.Clamp(value, 0, Max);

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var size = (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, Indeterminate ? 48 : 4, Resources.System.DisplayMetrics);
            SetMeasuredDimension(ResolveSize(size, widthMeasureSpec), ResolveSize(size, heightMeasureSpec));
        }
    }

    public class SeekBar : ProgressBar
    {
        public SeekBar(Context context) : base(context)
        {
            Clickable = true;
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        internal override void SetProgressInternal(int value, bool fromUser)
        {
            var before = Progress;
            base.SetProgressInternal(value, fromUser);
            if (Progress != before)
                ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, fromUser));
        }

        /// <summary>
        /// A touch moves the thumb to where it is along the bar, as the user's change.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (Width > PaddingLeft + PaddingRight)
                SetProgressInternal((int)Math.Round((e.GetX() - PaddingLeft) / (Width - PaddingLeft - PaddingRight) * Max), true);
            return true;
        }

        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
            {
                SeekBar = seekBar;
                Progress = progress;
                FromUser = fromUser;
            }

            public SeekBar SeekBar { get; }
            public int Progress { get; }
            public bool FromUser { get; }
        }
    }
}
