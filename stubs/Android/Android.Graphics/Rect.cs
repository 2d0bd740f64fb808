// Stand-in for android.graphics.Rect and RectF.
namespace Android.Graphics
{
    public sealed class Rect : Java.Lang.Object
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Width() => Right - Left;
        public int Height() => Bottom - Top;

        internal SkiaSharp.SKRect ToSk() => new SkiaSharp.SKRect(Left, Top, Right, Bottom);

        public override string ToString() => $"Rect({Left}, {Top} - {Right}, {Bottom})";
    }

    public sealed class RectF : Java.Lang.Object
    {
        public float Left;
        public float Top;
        public float Right;
        public float Bottom;

        public RectF()
        {
        }

        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public RectF(Rect r) : this(r.Left, r.Top, r.Right, r.Bottom)
        {
        }

        public float Width() => Right - Left;
        public float Height() => Bottom - Top;

        internal SkiaSharp.SKRect ToSk() => new SkiaSharp.SKRect(Left, Top, Right, Bottom);

        public override string ToString() => $"RectF({Left}, {Top}, {Right}, {Bottom})";
    }
}
