// Stand-in for android.graphics.drawable: drawables keep their state (colour, corners, stroke,
// layers, states) and paint it into their bounds.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public Rect Bounds { get; private set; } = new Rect();

        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
        public virtual int MinimumWidth => Math.Max(0, IntrinsicWidth);
        public virtual int MinimumHeight => Math.Max(0, IntrinsicHeight);

        /// <summary>
        /// Alpha and ColorFilter are stored but never used when drawing, while Android's
        /// ColorDrawable and GradientDrawable apply both.
        /// </summary>
        public int Alpha { get; set; } = 255;

        public ColorFilter ColorFilter { get; private set; }

        public virtual void SetBounds(int left, int top, int right, int bottom) => Bounds = new Rect(left, top, right, bottom);

        public void SetColorFilter(ColorFilter colorFilter) => ColorFilter = colorFilter;

        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);

        public virtual void Draw(Canvas canvas)
        {
        }

        protected void FillBounds(Canvas canvas, Color color)
        {
            if (color.A > 0)
                canvas.DrawRect(Bounds, new Paint { Color = color });
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }

        public override void Draw(Canvas canvas) => FillBounds(canvas, Color);
    }

    public class BitmapDrawable : Drawable
    {
        /// <summary>
        /// This constructor also scales to the 480 dpi screen, while Android's constructor without
        /// resources uses the default density of 160, so the intrinsic size equals the bitmap's
        /// size.
        /// </summary>
        public BitmapDrawable(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public BitmapDrawable(Resources res, Bitmap bitmap) : this(bitmap)
        {
        }

        public Bitmap Bitmap { get; }

        /// <summary>
        /// In pixels at the screen's density: a bitmap of 160 dpi shows 3 pixels for each of its
        /// own on this 480 dpi screen.
        /// </summary>
        public override int IntrinsicWidth => Bitmap == null ? -1 : Bitmap.Width * 480 / Math.Max(1, Bitmap.Density);
        public override int IntrinsicHeight => Bitmap == null ? -1 : Bitmap.Height * 480 / Math.Max(1, Bitmap.Density);

        public override void Draw(Canvas canvas)
        {
            if (Bitmap != null && !Bitmap.IsRecycled)
                canvas.DrawBitmap(Bitmap, null, Bounds, new Paint { FilterBitmap = true });
        }
    }

    public class GradientDrawable : Drawable
    {
        public enum Orientation
        {
            TopBottom,
            BottomTop,
            LeftRight,
            RightLeft,
        }

        public GradientDrawable()
        {
        }

        public GradientDrawable(Orientation orientation, int[] colors)
        {
            Colors = colors;
        }

        public Color Color { get; private set; }
        public int[] Colors { get; set; }
        public float CornerRadius { get; private set; }
        public float[] CornerRadii { get; private set; }
        public int StrokeWidth { get; private set; }
        public Color StrokeColor { get; private set; }
        public ShapeType Shape { get; private set; }

        public void SetColor(Color color) => Color = color;
        public void SetColor(int argb) => Color = new Color(argb);
        public void SetCornerRadius(float radius) => CornerRadius = radius;
        public void SetCornerRadii(float[] radii) => CornerRadii = radii;
        public void SetShape(ShapeType shape) => Shape = shape;

        public void SetStroke(int width, Color color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }

        /// <summary>
        /// Only Color is filled over the whole bounds: the orientation, gradient colours, corners,
        /// stroke and shape are kept but not painted, unlike Android.
        /// </summary>
        public override void Draw(Canvas canvas) => FillBounds(canvas, Color);
    }

    public enum ShapeType
    {
        Rectangle = 0,
        Oval = 1,
        Line = 2,
        Ring = 3,
    }

    public class LayerDrawable : Drawable
    {
        readonly Drawable[] layers;

        public LayerDrawable(Drawable[] layers)
        {
            this.layers = layers;
        }

        public int NumberOfLayers => layers.Length;

        public Drawable GetDrawable(int index) => layers[index];

        public override int IntrinsicWidth => layers.Length == 0 ? -1 : layers.Max(l => l.IntrinsicWidth);
        public override int IntrinsicHeight => layers.Length == 0 ? -1 : layers.Max(l => l.IntrinsicHeight);

        public override void SetBounds(int left, int top, int right, int bottom)
        {
            base.SetBounds(left, top, right, bottom);
            foreach (var layer in layers)
                layer.SetBounds(left, top, right, bottom);
        }

        public override void Draw(Canvas canvas)
        {
            foreach (var layer in layers)
                layer.Draw(canvas);
        }
    }

    /// <summary>
    /// A cross-fade between its first and last layer; transitions end at once, showing the last.
    /// </summary>
    public class TransitionDrawable : LayerDrawable
    {
        bool transitioned;

        public TransitionDrawable(Drawable[] layers) : base(layers)
        {
        }

        public bool CrossFadeEnabled { get; set; }

        public void StartTransition(int durationMillis) => transitioned = true;

        public void ResetTransition() => transitioned = false;

        public override void Draw(Canvas canvas) => GetDrawable(transitioned ? NumberOfLayers - 1 : 0).Draw(canvas);
    }

    public class StateListDrawable : Drawable
    {
        readonly List<(int[] states, Drawable drawable)> states = new List<(int[], Drawable)>();

        public void AddState(int[] stateSet, Drawable drawable) => states.Add((stateSet, drawable));

        public override void SetBounds(int left, int top, int right, int bottom)
        {
            base.SetBounds(left, top, right, bottom);
            foreach (var (_, drawable) in states)
                drawable.SetBounds(left, top, right, bottom);
        }

        /// <summary>
        /// Drawn in its plain state: the first entry whose states are all off, or the last.
        /// </summary>
        public override void Draw(Canvas canvas)
            => (states.FirstOrDefault(s => s.states.All(v => v < 0)).drawable ?? states.LastOrDefault().drawable)?.Draw(canvas);
    }

    /// <summary>
    /// No ripple is ever drawn: only the content layer is painted, and Color and Mask are kept but
    /// unused.
    /// </summary>
    public class RippleDrawable : LayerDrawable
    {
        public RippleDrawable(ColorStateList color, Drawable content, Drawable mask) : base(content == null ? new Drawable[0] : new[] { content })
        {
            Color = color;
            Mask = mask;
        }

        public ColorStateList Color { get; }

        public Drawable Mask { get; }
    }

    public class ShapeDrawable : Drawable
    {
        public ShapeDrawable(Shapes.Shape shape)
        {
            Shape = shape;
        }

        public Shapes.Shape Shape { get; }

        public Paint Paint { get; } = new Paint();

        /// <summary>
        /// Always fills the whole bounds as a plain rectangle, whatever the shape; Android draws
        /// the shape itself, such as the rounded corners of a RoundRectShape.
        /// </summary>
        public override void Draw(Canvas canvas) => canvas.DrawRect(Bounds, Paint);
    }

    public class ColorFilter : Java.Lang.Object
    {
    }

    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
        {
            Color = color;
            Mode = mode;
        }

        public Color Color { get; }

        public PorterDuff.Mode Mode { get; }
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public abstract class Shape : Java.Lang.Object
    {
    }

    public class RoundRectShape : Shape
    {
        /// <summary>
        /// inset and innerRadii are ignored, while Android uses them to cut an inner rounded
        /// rectangle.
        /// </summary>
        public RoundRectShape(float[] outerRadii, RectF inset, float[] innerRadii)
        {
            OuterRadii = outerRadii;
        }

        public float[] OuterRadii { get; }
    }
}
