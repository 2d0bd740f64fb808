// Stand-in for android.graphics.Path, held as a SkiaSharp path.
using SkiaSharp;

namespace Android.Graphics
{
    public class Path : Java.Lang.Object
    {
        public enum Direction
        {
            Cw,
            Ccw,
        }

        internal SKPath Sk { get; } = new SKPath();

        public void MoveTo(float x, float y) => Sk.MoveTo(x, y);

        public void LineTo(float x, float y) => Sk.LineTo(x, y);

        public void Close() => Sk.Close();

        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir)
            => Sk.AddRoundRect(new SKRoundRect(rect.ToSk(), rx, ry), dir == Direction.Cw ? SKPathDirection.Clockwise : SKPathDirection.CounterClockwise);

        /// <summary>
        /// radii holds an x and y radius for each corner, clockwise from the top left.
        /// </summary>
        public void AddRoundRect(RectF rect, float[] radii, Direction dir)
        {
            var roundRect = new SKRoundRect();
            roundRect.SetRectRadii(rect.ToSk(), new[]
            {
                new SKPoint(radii[0], radii[1]),
                new SKPoint(radii[2], radii[3]),
                new SKPoint(radii[4], radii[5]),
                new SKPoint(radii[6], radii[7]),
            });
            Sk.AddRoundRect(roundRect, dir == Direction.Cw ? SKPathDirection.Clockwise : SKPathDirection.CounterClockwise);
        }

        protected override void Dispose(bool disposing) => Sk.Dispose();
    }
}
