/*
 * Adds task-returning versions of IBitmapProcessor methods and a few shorthand overloads. Each
 * async method runs the synchronous call inside Task.Run, so decoding, drawing and compressing
 * happen on a thread-pool thread. ConfigureAwait(false) means the rest of each method does not
 * resume on the caller's context. Exceptions thrown by the processor come back through the awaited
 * task.
 */
using System.IO;
using System.Threading.Tasks;

namespace WelbeBex.Graphics {
    public static class IBitmapProcessorExtensions {
        public static async Task<XBitmap> LoadFromStreamAsync(this IBitmapProcessor processor, Stream stream, XSize? approximateTargetSize = null, bool adjustOrientation = false) {
            // The stream is read on the pool thread, so the caller must not use it until the task
            // completes.
            var bitmap = await Task.Run(() => processor.LoadFromStream(stream, approximateTargetSize, adjustOrientation)).ConfigureAwait(false);
            return bitmap;
        }

        public static async Task SaveAsPngAsync(this IBitmapProcessor processor, XBitmap bitmap, Stream outputStream, XColour? backgroundFillColour = null) {
            // The output stream is written and flushed on the pool thread.
            await Task.Run(() => processor.SaveAsPng(bitmap, outputStream, backgroundFillColour)).ConfigureAwait(false);
        }

        public static async Task SaveAsJpegAsync(this IBitmapProcessor processor, XBitmap bitmap, int quality, Stream outputStream, XColour? backgroundFillColour = null) {
            await Task.Run(() => processor.SaveAsJpeg(bitmap, quality, outputStream, backgroundFillColour)).ConfigureAwait(false);
        }

        public static async Task<XBitmap> ResizeAsync(this IBitmapProcessor processor, XBitmap bitmap, XResizeOptions resizeOptions) {
            var outBitmap = await Task.Run(() => processor.Resize(bitmap, resizeOptions)).ConfigureAwait(false);
            return outBitmap;
        }

        public static async Task<XBitmap> FillBackgroundAsync(this IBitmapProcessor processor, XBitmap bitmap, XColour colour) {
            var outBitmap = await Task.Run(() => processor.FillBackground(bitmap, colour)).ConfigureAwait(false);
            return outBitmap;
        }

        public static async Task<XBitmap> DrawLinearGradientOverlayAsync(this IBitmapProcessor processor, XBitmap bitmap, XPoint from, XPoint to, params XGradientStop[] stops) {
            var outBitmap = await Task.Run(() => processor.DrawLinearGradientOverlay(bitmap, from, to, stops)).ConfigureAwait(false);
            return outBitmap;
        }

        public static async Task<XBitmap> DrawBitmapOverlayAsync(this IBitmapProcessor processor, XBitmap bitmap, XBitmap overlayBitmap, XRectangle rectangle) {
            var outBitmap = await Task.Run(() => processor.DrawBitmapOverlay(bitmap, overlayBitmap, rectangle)).ConfigureAwait(false);
            return outBitmap;
        }

        /// <summary>
        /// Uses a rectangle the size of the base bitmap, so the overlay is stretched to cover it
        /// entirely.
        /// </summary>
        public static XBitmap DrawBitmapOverlay(this IBitmapProcessor processor, XBitmap bitmap, XBitmap overlayBitmap) => processor.DrawBitmapOverlay(bitmap, overlayBitmap, new XRectangle(0, 0, bitmap.Width, bitmap.Height));

        public static async Task<XBitmap> DrawBitmapOverlayAsync(this IBitmapProcessor processor, XBitmap bitmap, XBitmap overlayBitmap) {
            // Calls the synchronous full-size overload above, so both paths produce the same
            // rectangle.
            var outBitmap = await Task.Run(() => DrawBitmapOverlay(processor, bitmap, overlayBitmap)).ConfigureAwait(false);
            return outBitmap;
        }

        /// <summary>
        /// Applies one radius to all four corners.
        /// </summary>
        public static XBitmap RoundCorners(this IBitmapProcessor processor, XBitmap bitmap, int radius) => processor.RoundCorners(bitmap, radius, radius, radius, radius);

        public static async Task<XBitmap> RoundCornersAsync(this IBitmapProcessor processor, XBitmap bitmap, int radius) {
            var outBitmap = await Task.Run(() => processor.RoundCorners(bitmap, radius, radius, radius, radius)).ConfigureAwait(false);
            return outBitmap;
        }

        public static async Task<XBitmap> RoundCornersAsync(this IBitmapProcessor processor, XBitmap bitmap, int topLeftRadius, int topRightRadius, int bottomRightRadius, int bottomLeftRadius) {
            var outBitmap = await Task.Run(() => processor.RoundCorners(bitmap, topLeftRadius, topRightRadius, bottomRightRadius, bottomLeftRadius)).ConfigureAwait(false);
            return outBitmap;
        }
    }
}
