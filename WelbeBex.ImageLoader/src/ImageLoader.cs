/*
 * Specialises the generic loader for Android. Images are decoded through a BitmapProcessor built
 * with the same logger, byte size is the bitmap's own count, and the disk cache root is the
 * application context's cache folder.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using WelbeBex.Graphics;

namespace WelbeBex.ImageLoader
{
    /// <summary>
    /// The Android image loader: images are Bitmaps, and the disk cache lives in the app's cache
    /// folder.
    /// </summary>
    public class ImageLoader : ImageLoader<Bitmap>
    {
        public ImageLoader(ILogger logger, ImageLoaderOptions options) : base(logger, options, new BitmapProcessor(logger))
        {
        }

        /// <summary>
        /// For dependency injection: unwraps the options and forwards to the constructor above.
        /// </summary>
        public ImageLoader(ILogger<ImageLoader> logger, IOptions<ImageLoaderOptions> options) : this((ILogger)logger, options.Value)
        {
        }

        protected override string DiskCacheRootDirectory => Android.App.Application.Context.CacheDir.AbsolutePath;

        public override async Task<Bitmap> CreateImageAsync(Stream stream, CancellationToken cancellationToken)
            => (await Processor.LoadFromStreamAsync(stream).ConfigureAwait(false)).Native;

        /// <summary>
        /// Bitmap.ByteCount gives the number of bytes in the bitmap's pixel data.
        /// </summary>
        public override int GetByteSize(Bitmap image) => image.ByteCount;
    }
}
