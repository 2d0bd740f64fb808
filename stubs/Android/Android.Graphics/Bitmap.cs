// Stand-in for android.graphics.Bitmap: a SkiaSharp bitmap in the platform's premultiplied
// 32-bit format, so pixels are real and can be read back.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public sealed class Bitmap : Java.Lang.Object
    {
        public enum Config
        {
            Alpha8,
            Rgb565,
            Argb4444,
            Argb8888,
        }

        public enum CompressFormat
        {
            Jpeg,
            Png,
            Webp,
        }

        internal Bitmap(SKBitmap skBitmap)
        {
            Sk = skBitmap;
        }

        internal SKBitmap Sk { get; private set; }

        public int Width => Sk.Width;
        public int Height => Sk.Height;
        public int Density { get; set; } = 160;
        public int ByteCount => Sk.ByteCount;
        public bool IsRecycled => Sk == null;

        internal static SKImageInfo Info(int width, int height) => new SKImageInfo(width, height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);

        /// <summary>
        /// config is ignored: every bitmap is 32-bit, so Alpha8 or Rgb565 don't shrink it as on
        /// Android.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentException("width and height must be > 0");
            }
            var skBitmap = new SKBitmap(Info(width, height));
            skBitmap.Erase(SKColors.Transparent);
            return new Bitmap(skBitmap);
        }

        /// <summary>
        /// The source rectangle is transformed by the matrix; the new bitmap is the size of the
        /// transformed rectangle's bounds, with the image moved to start at its top left.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            // A region reaching outside the source is not rejected here, while Android throws
            // IllegalArgumentException for it.
            var matrix = m?.Sk ?? SKMatrix.Identity;
            var bounds = matrix.MapRect(new SKRect(0, 0, width, height));
            var result = CreateBitmap((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height), Config.Argb8888);
            using var canvas = new SKCanvas(result.Sk);
            canvas.Translate(-bounds.Left, -bounds.Top);
            canvas.Concat(in matrix);
            using var image = SKImage.FromBitmap(source.Sk);
            canvas.DrawImage(image, new SKRect(x, y, x + width, y + height), new SKRect(0, 0, width, height), Canvas.Sampling(filter), null);
            result.Density = source.Density;
            return result;
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            var result = CreateBitmap(dstWidth, dstHeight, Config.Argb8888);
            using var canvas = new SKCanvas(result.Sk);
            using var image = SKImage.FromBitmap(src.Sk);
            canvas.DrawImage(image, new SKRect(0, 0, dstWidth, dstHeight), Canvas.Sampling(filter), null);
            result.Density = src.Density;
            return result;
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var skFormat = format switch
            {
                CompressFormat.Jpeg => SKEncodedImageFormat.Jpeg,
                CompressFormat.Webp => SKEncodedImageFormat.Webp,
                _ => SKEncodedImageFormat.Png,
            };
            using var data = Sk.Encode(skFormat, quality);
            if (data == null)
            {
                return false;
            }
            data.SaveTo(stream);
            return true;
        }

        /// <summary>
        /// Copies unpremultiplied ARGB pixels of the given region into pixels, row by row.
        /// </summary>
        public void GetPixels(int[] pixels, int offset, int stride, int x, int y, int width, int height)
        {
            for (var row = 0; row < height; row++)
            {
                for (var column = 0; column < width; column++)
                {
                    pixels[offset + row * stride + column] = (int)(uint)Sk.GetPixel(x + column, y + row);
                }
            }
        }

        public Bitmap Copy(Config config, bool isMutable) => new Bitmap(Sk.Copy()) { Density = Density };

        public int GetPixel(int x, int y) => (int)(uint)Sk.GetPixel(x, y);

        public void Recycle() => Dispose();

        protected override void Dispose(bool disposing)
        {
            Sk?.Dispose();
            Sk = null;
        }
    }
}
