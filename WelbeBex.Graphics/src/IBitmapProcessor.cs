/*
 * Declares the bitmap operations offered over XBitmap: loading from and saving to streams, reading
 * size and pixels, resizing, compositing overlays, rounding corners and snapshotting an Android
 * View. Most operations return an XBitmap, so one result can feed the next call.
 */
using System.IO;
using Android.Graphics;
using Android.Views;
using WelbeBex.Graphics.Internal;

namespace WelbeBex.Graphics
{
    public interface IBitmapProcessor
    {
        /// <summary>
        /// Both optional arguments default to off, so a plain call gives no target size and no
        /// orientation adjustment.
        /// </summary>
        XBitmap LoadFromStream (Stream stream, XSize? approximateTargetSize = null, bool adjustOrientation = false);

        void SaveAsPng (XBitmap bitmap, Stream outputStream, XColour? backgroundFillColour = null);

        void SaveAsJpeg (XBitmap bitmap, int quality, Stream outputStream, XColour? backgroundFillColour = null);

        // Info

        XSize GetPixelSize (XBitmap bitmap);

        // Pixels

        int[] GetPixelsUnPreMultipliedArgb (XBitmap bitmap);

        // Sizing

        XBitmap ResizeForPalette (XBitmap bitmap, int width, int height);

        XBitmap Resize (XBitmap bitmap, XResizeOptions resizeOptions);

        // Composition

        XBitmap FillBackground (XBitmap bitmap, XColour colour);

        /// <summary>
        /// The params array lets callers list gradient stops inline after the from and to points.
        /// </summary>
        XBitmap DrawLinearGradientOverlay (XBitmap bitmap, XPoint from, XPoint to, params XGradientStop[] stops);

        XBitmap DrawBitmapOverlay (XBitmap bitmap, XBitmap overlayBitmap, XRectangle rectangle);

        // Effects

        XBitmap RoundCorners (XBitmap bitmap, int topLeftRadius, int topRightRadius, int bottomRightRadius, int bottomLeftRadius);

        // Snapshot

        XBitmap CreateSnapshotFromView (View view);
    }
}
