/*
 * Rectangles stored as origin plus size, in int and float forms, that convert to Android's
 * edge-based Rect and RectF.
 */
namespace WelbeBex.Graphics
{
    public struct XRectangle
    {
        public XRectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public override string ToString() => $"({X}, {Y}, {Width}x{Height})";

        /// <summary>
        /// Android's Rect takes left, top, right and bottom, so (10, 20, 30x40) becomes Rect(10,
        /// 20, 40, 60).
        /// </summary>
        public static explicit operator Android.Graphics.Rect(XRectangle rectangle)
            => new Android.Graphics.Rect(rectangle.X, rectangle.Y, rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height);
    }

    public struct XRectangleF
    {
        public XRectangleF(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        public override string ToString() => $"({X}, {Y}, {Width}x{Height})";

        /// <summary>
        /// Implicit, unlike the int form; the edges are computed the same way.
        /// </summary>
        public static implicit operator Android.Graphics.RectF(XRectangleF rectangle)
            => new Android.Graphics.RectF(rectangle.X, rectangle.Y, rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height);
    }
}
