/*
 * Wraps an Android Bitmap, exposing its size and converting implicitly both ways so either type
 * can be passed where the other is expected.
 */
using System;
using Android.Graphics;

namespace WelbeBex.Graphics
{
    public class XBitmap : IDisposable
    {
        public XBitmap(Bitmap nativeBitmap)
        {
            Native = nativeBitmap;
        }

        public Bitmap Native { get; }
        public int Width => Native.Width;
        public int Height => Native.Height;

        public override string ToString() => $"{Width}x{Height}, Native = {Native.GetType()}";

        public static implicit operator Bitmap(XBitmap bitmap)
        {
            return bitmap.Native;
        }

        public static implicit operator XBitmap(Bitmap bitmap)
        {
            return new XBitmap(bitmap);
        }

        /// <summary>
        /// Disposing frees the shared native bitmap, so every wrapper made over it, including ones
        /// from implicit conversion, becomes unusable.
        /// </summary>
        public void Dispose()
        {
            Native?.Dispose();
        }
    }
}
