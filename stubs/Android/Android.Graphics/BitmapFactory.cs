// Stand-in for android.graphics.BitmapFactory: decodes PNG, JPEG, WebP and GIF with SkiaSharp,
// honouring InJustDecodeBounds and InSampleSize. Bad data gives null, as on Android.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        public static Bitmap DecodeStream(Stream stream) => DecodeStream(stream, null, null);

        /// <summary>
        /// outPadding is never filled, while Android writes nine-patch padding into it.
        /// </summary>
        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
        {
            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            return DecodeByteArray(memory.ToArray(), 0, (int)memory.Length, opts);
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, null);

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            using var skData = SKData.CreateCopy(new ReadOnlySpan<byte>(data, offset, length));
            using var codec = SKCodec.Create(skData);
            if (codec == null)
            {
                return null;
            }

            // Sample sizes are rounded down to a power of two.
            var sampleSize = 1;
            while (sampleSize * 2 <= (opts?.InSampleSize ?? 1))
            {
                sampleSize *= 2;
            }
            var width = Math.Max(1, codec.Info.Width / sampleSize);
            var height = Math.Max(1, codec.Info.Height / sampleSize);

            if (opts != null)
            {
                opts.OutWidth = width;
                opts.OutHeight = height;
                if (opts.InJustDecodeBounds)
                {
                    return null;
                }
            }

            var decoded = SKBitmap.Decode(codec, Bitmap.Info(codec.Info.Width, codec.Info.Height));
            if (decoded == null)
            {
                return null;
            }
            if (sampleSize == 1)
            {
                return new Bitmap(decoded);
            }
            using var full = new Bitmap(decoded);
            return Bitmap.CreateScaledBitmap(full, width, height, true);
        }
    }
}
