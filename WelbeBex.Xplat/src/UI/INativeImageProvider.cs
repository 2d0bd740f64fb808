/*
 * Internal contract for Android Bitmap work. It creates images from bundle paths, raw bytes,
 * files, URLs or a solid colour, reads their pixel sizes, scaled sizes and scale, and tints,
 * resizes and rescales them. It also encodes images as PNG or JPEG into a stream, disposes them,
 * and purges the bundle cache or a download cache source. Only the URL load is asynchronous,
 * returning a Task of ImageLoadResult with options that may be left null.
 */
namespace WelbeBex.Xplat.UI
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using Android.Graphics;
    using System.Threading.Tasks;
    using WelbeBex.Xplat.HTTP;

    internal interface INativeImageProvider
    {
        #region Instance members

        IEnumerable<string> GetBundledFiles(string bundleBasePath);

        Bitmap ImageFromBundle(string bundlePath, float scale);

        Bitmap ImageFromData(byte[] data, float scale);

        Bitmap ImageFromFile(FileInfo file, float scale);

        Task<ImageLoadResult> ImageFromURLAsync(Uri url, ImageLoadOptions options = null);

        Bitmap ImageFromColour(Colour colour, int width, int height, float scale);

        float GetScaledWidth(Bitmap image);

        float GetScaledHeight(Bitmap image);

        int GetPixelWidth(Bitmap image);

        int GetPixelHeight(Bitmap image);

        float GetScale(Bitmap image);

        Bitmap TintImage(Bitmap image, Colour tintColour);

        Bitmap ResizeImage(Bitmap image, int width, int height, Image.ResizeMode mode, HorizontalGravity horizontalGravity, VerticalGravity verticalGravity, Colour fillColour);

        Bitmap ImageWithScale(Bitmap image, float scale);

        Bitmap ImageWithScreenScale(Bitmap image);

        void EncodeAsPNG(Bitmap image, Stream stream);

        void EncodeAsJPEG(Bitmap image, Stream stream, int quality, Colour fillColour);

        void DisposeImage(Bitmap image);

        void PurgeBundleCache();

        void PurgeDownloadCacheSource(ImageCacheSource cacheSource);

        #endregion
    }
}
