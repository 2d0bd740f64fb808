/*
 * Wraps any stream as encoded image data for the image pipeline, forwarding every Stream member to
 * the inner stream and disposing it with the wrapper. ToPngStream encodes a bitmap into a rewound
 * in-memory PNG stream, and ToBitmap decodes a stream back from its start; each bitmap step makes
 * this round trip.
 */
using System.IO;
using Android.Graphics;

namespace WelbeBex.ImageLoader
{
    /// <summary>
    /// Encoded image data passed between the steps of a pipeline; the built-in steps write PNG.
    /// </summary>
    public class PngDataStream : Stream
    {
        /// <summary>
        /// The wrapper owns this stream: disposing the wrapper closes it, so it must not be used
        /// afterwards.
        /// </summary>
        private readonly Stream inner;

        public PngDataStream(Stream inner)
        {
            this.inner = inner;
        }

        public override bool CanRead => inner.CanRead;
        public override bool CanSeek => inner.CanSeek;
        public override bool CanWrite => inner.CanWrite;
        public override long Length => inner.Length;

        public override long Position
        {
            get => inner.Position;
            set => inner.Position = value;
        }

        public override void Flush() => inner.Flush();
        public override int Read(byte[] buffer, int offset, int count) => inner.Read(buffer, offset, count);
        public override long Seek(long offset, SeekOrigin origin) => inner.Seek(offset, origin);
        public override void SetLength(long value) => inner.SetLength(value);
        public override void Write(byte[] buffer, int offset, int count) => inner.Write(buffer, offset, count);

        /// <summary>
        /// Decodes the whole stream, from its start.
        /// </summary>
        public Bitmap ToBitmap()
        {
            // Rewinding lets a stream that was already read decode again. It needs a seekable
            // inner stream.
            Position = 0;
            return BitmapFactory.DecodeStream(this) ?? throw new InvalidDataException("The stream holds no image that can be decoded.");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public static class BitmapExtensions
    {
        public static PngDataStream ToPngStream(this Bitmap bitmap)
        {
            var stream = new MemoryStream();
            bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
            // Rewound so the next reader starts at the first PNG byte and not at the end the write
            // left.
            stream.Position = 0;
            return new PngDataStream(stream);
        }
    }
}
