/*
 * Defines the pipeline steps that turn encoded image data into PNG data, each with a
 * CacheDescription that goes into the cache key. BitmapProcessTask holds the shared path: it
 * decodes the input with its processor, hands the bitmap to the subclass's operation, then encodes
 * the returned bitmap's Native form as PNG. ResizeTask and FillBackgroundTask each supply one
 * operation and build their description from their settings.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using WelbeBex.Graphics;

namespace WelbeBex.ImageLoader
{
    /// <summary>
    /// One processing step of a pipeline: image data in, PNG data out. CacheDescription is part of
    /// the cache key.
    /// </summary>
    public interface IProcessTask
    {
        string CacheDescription { get; }

        Task<PngDataStream> ProcessAsync(PngDataStream imageData, CancellationToken cancellationToken);
    }

    /// <summary>
    /// Decodes, runs one bitmap operation and encodes the result as PNG.
    /// </summary>
    public abstract class BitmapProcessTask : IProcessTask
    {
        /// <summary>
        /// Each task instance creates its own processor.
        /// </summary>
        private readonly IBitmapProcessor processor = new BitmapProcessor();

        public abstract string CacheDescription { get; }

        protected abstract Task<XBitmap> ProcessAsync(IBitmapProcessor processor, XBitmap bitmap);

        public async Task<PngDataStream> ProcessAsync(PngDataStream imageData, CancellationToken cancellationToken)
        {
            var output = await ProcessAsync(processor, await processor.LoadFromStreamAsync(imageData).ConfigureAwait(false)).ConfigureAwait(false);
            return output.Native.ToPngStream();
        }
    }

    public class ResizeTask : BitmapProcessTask
    {
        public ResizeTask(XResizeOptions resizeOptions)
        {
            ResizeOptions = resizeOptions;
        }

        public XResizeOptions ResizeOptions { get; }

        /// <summary>
        /// Two resize tasks with the same width, height and mode give the same text, so they share
        /// a key part.
        /// </summary>
        public override string CacheDescription => $"{ResizeOptions.Width}x{ResizeOptions.Height} {ResizeOptions.Mode}";

        protected override Task<XBitmap> ProcessAsync(IBitmapProcessor processor, XBitmap bitmap) => processor.ResizeAsync(bitmap, ResizeOptions);
    }

    public class FillBackgroundTask : BitmapProcessTask
    {
        public FillBackgroundTask(XColour colour)
        {
            Colour = colour;
        }

        public XColour Colour { get; }

        /// <summary>
        /// Two fills whose colours print the same text share a key part.
        /// </summary>
        public override string CacheDescription => Colour.ToString();

        protected override Task<XBitmap> ProcessAsync(IBitmapProcessor processor, XBitmap bitmap) => processor.FillBackgroundAsync(bitmap, Colour);
    }
}
