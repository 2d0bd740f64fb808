// Stand-in for android.widget.ImageView and ImageButton: they keep their drawable and scale
// type, size themselves to the drawable, and draw it scaled as the scale type says.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Widget
{
    public class ImageView : View
    {
        ScaleType scaleType = ScaleType.FitCenter;

        public ImageView(Context context) : base(context)
        {
        }

        public Drawable Drawable { get; private set; }

        public virtual void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
            RequestLayout();
        }

        public virtual void SetImageBitmap(Bitmap bm) => SetImageDrawable(bm == null ? null : new BitmapDrawable(bm));

        public ScaleType GetScaleType() => scaleType;

        /// <summary>
        /// Unlike Android, changing the scale type here neither requests a new layout nor redraws
        /// the view; the new type only takes effect at the next draw.
        /// </summary>
        public void SetScaleType(ScaleType scaleType) => this.scaleType = scaleType;

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var width = Math.Max(0, Drawable?.IntrinsicWidth ?? 0) + PaddingLeft + PaddingRight;
            var height = Math.Max(0, Drawable?.IntrinsicHeight ?? 0) + PaddingTop + PaddingBottom;
            SetMeasuredDimension(ResolveSize(Math.Max(width, SuggestedMinimumWidth), widthMeasureSpec), ResolveSize(Math.Max(height, SuggestedMinimumHeight), heightMeasureSpec));
        }

        protected override void OnDraw(Canvas canvas)
        {
            if (Drawable == null)
                return;
            var width = Width - PaddingLeft - PaddingRight;
            var height = Height - PaddingTop - PaddingBottom;
            var intrinsicWidth = Drawable.IntrinsicWidth > 0 ? Drawable.IntrinsicWidth : width;
            var intrinsicHeight = Drawable.IntrinsicHeight > 0 ? Drawable.IntrinsicHeight : height;
            float scale = 1;
            if (scaleType == ScaleType.CenterCrop)
                scale = Math.Max((float)width / intrinsicWidth, (float)height / intrinsicHeight);
            else if (scaleType == ScaleType.FitCenter || (scaleType == ScaleType.CenterInside && (intrinsicWidth > width || intrinsicHeight > height)))
                scale = Math.Min((float)width / intrinsicWidth, (float)height / intrinsicHeight);
            var (drawWidth, drawHeight) = scaleType == ScaleType.FitXy ? (width, height) : ((int)(intrinsicWidth * scale), (int)(intrinsicHeight * scale));
            var left = PaddingLeft + (width - drawWidth) / 2;
            var top = PaddingTop + (height - drawHeight) / 2;
            Drawable.SetBounds(left, top, left + drawWidth, top + drawHeight);
            Drawable.Draw(canvas);
        }

        public sealed class ScaleType : Java.Lang.Object
        {
            readonly string name;

            ScaleType(string name)
            {
                this.name = name;
            }

            public static ScaleType Center { get; } = new ScaleType("CENTER");
            public static ScaleType CenterCrop { get; } = new ScaleType("CENTER_CROP");
            public static ScaleType CenterInside { get; } = new ScaleType("CENTER_INSIDE");
            public static ScaleType FitCenter { get; } = new ScaleType("FIT_CENTER");
            public static ScaleType FitXy { get; } = new ScaleType("FIT_XY");

            public override string ToString() => name;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
            Clickable = true;
            Focusable = true;
        }
    }
}
