// Stand-in for android.graphics.Canvas: draws into its Bitmap's pixels with SkiaSharp.
using SkiaSharp;

namespace Android.Graphics
{
    [System.Flags]
    public enum SaveFlags
    {
        All = 31,
    }

    public class Canvas : Java.Lang.Object
    {
        readonly SKCanvas sk;

        public Canvas(Bitmap bitmap)
        {
            // Any bitmap can be drawn into here; Android throws IllegalStateException for an
            // immutable bitmap, such as one straight from BitmapFactory.
            sk = new SKCanvas(bitmap.Sk);
        }

        internal static SKSamplingOptions Sampling(bool filter)
            => filter ? new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None) : new SKSamplingOptions(SKFilterMode.Nearest, SKMipmapMode.None);

        static SKSamplingOptions Sampling(Paint paint) => Sampling(paint?.FilterBitmap ?? false);

        public int Save() => sk.Save();

        public void Restore() => sk.Restore();

        public void DrawRoundRect(float left, float top, float right, float bottom, float rx, float ry, Paint paint) => sk.DrawRoundRect(new SKRect(left, top, right, bottom), rx, ry, paint.Sk);

        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) => DrawRoundRect(rect.Left, rect.Top, rect.Right, rect.Bottom, rx, ry, paint);

        public int SaveLayer(float left, float top, float right, float bottom, Paint paint, SaveFlags saveFlags) => sk.SaveLayer(new SKRect(left, top, right, bottom), paint?.Sk);

        public void RestoreToCount(int saveCount) => sk.RestoreToCount(saveCount);

        public void Translate(float dx, float dy) => sk.Translate(dx, dy);

        public void Scale(float sx, float sy) => sk.Scale(sx, sy);

        /// <summary>
        /// Always true, while Android returns false when the clip becomes empty.
        /// </summary>
        public bool ClipPath(Path path)
        {
            sk.ClipPath(path.Sk, antialias: true);
            return true;
        }

        public void DrawARGB(int a, int r, int g, int b)
        {
            using var paint = new SKPaint { Color = new SKColor((byte)r, (byte)g, (byte)b, (byte)a) };
            sk.DrawPaint(paint);
        }

        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
            using var image = SKImage.FromBitmap(bitmap.Sk);
            sk.DrawImage(image, left, top, Sampling(paint), paint?.Sk);
        }

        public void DrawBitmap(Bitmap bitmap, Rect src, Rect dst, Paint paint)
        {
            using var image = SKImage.FromBitmap(bitmap.Sk);
            var source = src?.ToSk() ?? new SKRect(0, 0, bitmap.Width, bitmap.Height);
            sk.DrawImage(image, source, dst.ToSk(), Sampling(paint), paint?.Sk);
        }

        public void DrawBitmap(Bitmap bitmap, Matrix matrix, Paint paint)
        {
            using var image = SKImage.FromBitmap(bitmap.Sk);
            sk.Save();
            var m = matrix.Sk;
            sk.Concat(in m);
            sk.DrawImage(image, 0, 0, Sampling(paint), paint?.Sk);
            sk.Restore();
        }

        public void DrawRect(Rect rect, Paint paint) => sk.DrawRect(rect.ToSk(), paint.Sk);

        public void DrawRect(float left, float top, float right, float bottom, Paint paint)
            => sk.DrawRect(new SKRect(left, top, right, bottom), paint.Sk);

        public void DrawPath(Path path, Paint paint) => sk.DrawPath(path.Sk, paint.Sk);

        public void DrawText(string text, float x, float y, Paint paint)
        {
            using var font = paint.Font;
            sk.DrawText(text, x, y, font, paint.Sk);
        }

        protected override void Dispose(bool disposing) => sk.Dispose();
    }
}
