/*
 * Wraps image loading, PNG and JPEG saving, resizing, background filling, gradient and bitmap
 * overlays, corner rounding and view snapshots behind static methods, mostly extension methods on
 * XBitmap, SKBitmap and Android View. Most methods build a BitmapProcessor, pass their arguments
 * through unchanged and return its result, so the image work itself happens in that class. The
 * async variants await the matching processor method. SKBitmap conversion runs a PNG encode and
 * decode through a memory stream. Snapshots read the view either on the calling thread or, for the
 * async variant, on the main looper via RunOnMainThreadAsync.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;
using Android.Graphics;
using Android.OS;
using Android.Views;

namespace WelbeBex.Graphics
{
    /// <summary>
    /// Each method creates a new BitmapProcessor, so calls share no state.
    /// </summary>
    public static class BitmapUtilities
    {
        /// <summary>
        /// Null target size and false orientation flag are passed through unchanged, so what they
        /// mean is decided by BitmapProcessor.LoadFromStream.
        /// </summary>
        public static XBitmap LoadBitmapFromStream(Stream stream, XSize? approximateTargetSize = null, bool adjustOrientation = false)
        {
            var bitmapProcessor = new BitmapProcessor();
            var xBitmap = bitmapProcessor.LoadFromStream(stream, approximateTargetSize, adjustOrientation);
            return xBitmap;
        }

        /// <summary>
        /// The async methods use ConfigureAwait(false), so callers that update UI afterwards must
        /// marshal back to the UI thread themselves.
        /// </summary>
        public static async Task<XBitmap> LoadBitmapFromStreamAsync(Stream stream, XSize? approximateTargetSize = null, bool adjustOrientation = false)
        {
            var bitmapProcessor = new BitmapProcessor();
            var xBitmap = await bitmapProcessor.LoadFromStreamAsync(stream, approximateTargetSize, adjustOrientation).ConfigureAwait(false);
            return xBitmap;
        }

        /// <summary>
        /// A null backgroundFillColour is forwarded as null; whether anything is filled is decided
        /// by the processor.
        /// </summary>
        public static void SaveAsPng(this XBitmap bitmap, Stream outputStream, XColour? backgroundFillColour = null)
        {
            var bitmapProcessor = new BitmapProcessor();
            bitmapProcessor.SaveAsPng(bitmap, outputStream, backgroundFillColour);
        }

        public static async Task SaveAsPngAsync(this XBitmap bitmap, Stream outputStream, XColour? backgroundFillColour = null)
        {
            var bitmapProcessor = new BitmapProcessor();
            await bitmapProcessor.SaveAsPngAsync(bitmap, outputStream, backgroundFillColour).ConfigureAwait(false);
        }

        /// <summary>
        /// Quality is not range-checked here; any int reaches the processor as given.
        /// </summary>
        public static void SaveAsJpeg(this XBitmap bitmap, int quality, Stream outputStream, XColour? backgroundFillColour = null)
        {
            var bitmapProcessor = new BitmapProcessor();
            bitmapProcessor.SaveAsJpeg(bitmap, quality, outputStream, backgroundFillColour);
        }

        public static async Task SaveAsJpegAsync(this XBitmap bitmap, int quality, Stream outputStream, XColour? backgroundFillColour = null)
        {
            var bitmapProcessor = new BitmapProcessor();
            await bitmapProcessor.SaveAsJpegAsync(bitmap, quality, outputStream, backgroundFillColour).ConfigureAwait(false);
        }

        // Creates a copy of the bitmap, in either a larger or smaller size.
        public static XBitmap Resize(this XBitmap bitmap, XResizeOptions resizeOptions)
        {
            var bitmapProcessor = new BitmapProcessor();
            var result = bitmapProcessor.Resize(bitmap, resizeOptions);
            return result;
        }

        public static async Task<XBitmap> ResizeAsync(this XBitmap bitmap, XResizeOptions resizeOptions)
        {
            var bitmapProcessor = new BitmapProcessor();
            var result = await bitmapProcessor.ResizeAsync(bitmap, resizeOptions).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Returns the processor's bitmap directly, with no extra step in between.
        /// </summary>
        public static XBitmap FillBackground(this XBitmap bitmap, XColour colour)
        {
            var bitmapProcessor = new BitmapProcessor();
            return bitmapProcessor.FillBackground(bitmap, colour);
        }

        public static async Task<XBitmap> FillBackgroundAsync(this XBitmap bitmap, XColour colour)
        {
            var bitmapProcessor = new BitmapProcessor();
            var result = await bitmapProcessor.FillBackgroundAsync(bitmap, colour).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Because stops is a params array, a caller passing no stops sends an empty array, not
        /// null, to the processor.
        /// </summary>
        public static XBitmap DrawLinearGradientOverlay(this XBitmap bitmap, XPoint from, XPoint to, params XGradientStop[] stops)
        {
            var bitmapProcessor = new BitmapProcessor();
            var result = bitmapProcessor.DrawLinearGradientOverlay(bitmap, from, to, stops);
            return result;
        }

        public static async Task<XBitmap> DrawLinearGradientOverlayAsync(this XBitmap bitmap, XPoint from, XPoint to, params XGradientStop[] stops)
        {
            var bitmapProcessor = new BitmapProcessor();
            var result = await bitmapProcessor.DrawLinearGradientOverlayAsync(bitmap, from, to, stops).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// The overlay bitmap and target rectangle are forwarded together; the placement and
        /// scaling into the rectangle come from the processor.
        /// </summary>
        public static XBitmap DrawBitmapOverlay(this XBitmap bitmap, XBitmap overlayBitmap, XRectangle rectangle)
        {
            var bitmapProcessor = new BitmapProcessor();
            var result = bitmapProcessor.DrawBitmapOverlay(bitmap, overlayBitmap, rectangle);
            return result;
        }

        public static async Task<XBitmap> DrawBitmapOverlayAsync(this XBitmap bitmap, XBitmap overlayBitmap, XRectangle rectangle)
        {
            var bitmapProcessor = new BitmapProcessor();
            var result = await bitmapProcessor.DrawBitmapOverlayAsync(bitmap, overlayBitmap, rectangle).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Radii follow clockwise order from top-left, and the processor receives them in that
        /// order.
        /// </summary>
        public static XBitmap RoundCorners(this XBitmap bitmap, int topLeftRadius, int topRightRadius, int bottomRightRadius, int bottomLeftRadius)
        {
            var bitmapProcessor = new BitmapProcessor();
            var result = bitmapProcessor.RoundCorners(bitmap, topLeftRadius, topRightRadius, bottomRightRadius, bottomLeftRadius);
            return result;
        }

        /// <summary>
        /// Passes the same radius to all four corners, in the order top-left, top-right,
        /// bottom-right, bottom-left.
        /// </summary>
        public static XBitmap RoundCorners(this XBitmap bitmap, int radius)
        {
            var bitmapProcessor = new BitmapProcessor();
            var result = bitmapProcessor.RoundCorners(bitmap, radius, radius, radius, radius);
            return result;
        }

        public static async Task<XBitmap> RoundCornersAsync(this XBitmap bitmap, int topLeftRadius, int topRightRadius, int bottomRightRadius, int bottomLeftRadius)
        {
            var bitmapProcessor = new BitmapProcessor();
            var result = await bitmapProcessor.RoundCornersAsync(bitmap, topLeftRadius, topRightRadius, bottomRightRadius, bottomLeftRadius).ConfigureAwait(false);
            return result;
        }

        public static async Task<XBitmap> RoundCornersAsync(this XBitmap bitmap, int radius)
        {
            var bitmapProcessor = new BitmapProcessor();
            // Unlike the synchronous single-radius overload, which expands the radius to four
            // arguments itself, this calls the processor's own single-radius async overload.
            var result = await bitmapProcessor.RoundCornersAsync(bitmap, radius).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Converts by encoding to PNG and decoding again. PNG is lossless, but the cost is a full
        /// encode, a full decode and the memory for the encoded bytes.
        /// </summary>
        public static XBitmap ToXBitmap(this SKBitmap skBitmap)
        {
            using (var memoryStream = new MemoryStream())
            {
                skBitmap
                    .Encode(SKEncodedImageFormat.Png, 100)
                    .SaveTo(memoryStream);
                // SaveTo leaves the stream at its end; without rewinding, the loader would see no
                // data.
                memoryStream.Position = 0;
                var bitmapProcessor = new BitmapProcessor();
                // No target size or orientation flag is given, so the loader gets its defaults,
                // null and false, for the re-decoded image.
                var xBitmap = bitmapProcessor.LoadFromStream(memoryStream);
                return xBitmap;
            }
        }

        /// <summary>
        /// The work runs on a thread pool thread, but here the await has no ConfigureAwait, so the
        /// code after it resumes on the caller's captured context.
        /// </summary>
        public static async Task<XBitmap> ToXBitmapAsync(this SKBitmap skBitmap)
        {
            // skBitmap is read on another thread, so it must not be disposed until this task
            // completes.
            var task = Task.Run(() =>
            {
                // The stream is created inside the delegate, so it belongs only to the pool thread
                // and is disposed there before the result returns.
                using (var memoryStream = new MemoryStream())
                {
                    skBitmap
                        .Encode(SKEncodedImageFormat.Png, 100)
                        .SaveTo(memoryStream);
                    // As in ToXBitmap, the stream must be rewound after SaveTo or the loader would
                    // start reading at the end.
                    memoryStream.Position = 0;
                    var bitmapProcessor = new BitmapProcessor();
                    var xBitmap = bitmapProcessor.LoadFromStream(memoryStream);
                    return xBitmap;
                }
            });

            var bitmap = await task;
            return bitmap;
        }

        public static XBitmap CreateSnapshot(this View view)
        {
            var bitmapProcessor = new BitmapProcessor();
            // The view is read on whichever thread calls this; CreateSnapshotAsync is the variant
            // that moves the read onto the main looper.
            var xBitmap = bitmapProcessor.CreateSnapshotFromView(view);
            return xBitmap;
        }

        /// <summary>
        /// The view is read on the UI thread, whichever thread the caller is on.
        /// </summary>
        public static async Task<XBitmap> CreateSnapshotAsync(this View view)
        {
            // When the caller is already on the main thread, the snapshot is taken right away and
            // the returned task is already completed.
            var task = RunOnMainThreadAsync(() =>
            {
                var bitmapProcessor = new BitmapProcessor();
                var xBitmap = bitmapProcessor.CreateSnapshotFromView(view);
                return xBitmap;
            });

            // ConfigureAwait(false) lets the rest of the method continue without returning to the
            // caller's context once the main-thread work is done.
            var bitmap = await task.ConfigureAwait(false);
            return bitmap;
        }

        /// <summary>
        /// Runs func on the main looper thread and exposes its result or exception as a task.
        /// </summary>
        private static Task<T> RunOnMainThreadAsync<T>(Func<T> func)
        {
            // Running inline when already on the main thread avoids queueing a message behind the
            // current one. A func exception here is thrown straight out of this method rather than
            // stored in a task; in CreateSnapshotAsync that still ends up as a faulted task,
            // because the call sits inside an async method.
            if (Looper.MyLooper() == Looper.MainLooper)
            {
                return Task.FromResult(func());
            }

            // The completion source uses default options, so continuations awaiting it may run
            // synchronously on the main thread when SetResult or SetException is called.
            var tcs = new TaskCompletionSource<T>();
            // Post queues the delegate behind any messages already pending on the main queue, so
            // the result arrives only after they are processed.
            new Handler(Looper.MainLooper).Post(() =>
            {
                try
                {
                    // SetResult is reached only if func returns normally. Otherwise the catch
                    // below records the failure instead.
                    tcs.SetResult(func());
                }
                catch (Exception ex)
                {
                    // Catching here moves the exception into the task, so it surfaces at the
                    // caller's await instead of escaping into the main looper's message loop.
                    tcs.SetException(ex);
                }
            });
            // The task stays incomplete until the main thread handles the posted message. If that
            // thread is blocked waiting on this task, it never completes.
            return tcs.Task;
        }
    }
}
