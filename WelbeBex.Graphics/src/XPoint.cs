/*
 * Mutable value-type points with int or float coordinates, printed as "(x, y)".
 */
namespace WelbeBex.Graphics
{
    /// <summary>
    /// Being a struct, assignment copies it, so setting X on a copy leaves the original unchanged.
    /// </summary>
    public struct XPoint
    {
        public XPoint(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }
        public int Y { get; set; }

        public override string ToString() => $"({X}, {Y})";
    }

    public struct XPointF
    {
        public XPointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }

        public override string ToString() => $"({X}, {Y})";
    }
}
