/*
 * Loads an image from a URL through the shared image loader pipeline, resizes it if asked, and
 * packs the outcome into an ImageLoadResult instead of throwing. It also purges the loader's
 * memory or disk cache on request.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using WelbeBex.ImageLoader;
using WelbeBex.Xplat.UI.Droid;

namespace WelbeBex.Xplat.UI {
	internal static class UrlImageLoader {
		public static async Task <ImageLoadResult> ImageFromURLAsync (Uri url, int width, int height, Image.ResizeMode resizeMode, ImageLoadOptions options)
		{
			options = options ?? new ImageLoadOptions();
			var source = new UriImageSource (url, options.RequestHeaders);
			var pipeline = Bootstrapper.ImageLoader.Load(source);
			// Resizing happens only when both sizes are positive; a zero or negative side loads
			// the image at its own size. A mode not listed below leaves Mode at its default.
			if (width > 0 && height > 0)
			{
				var resizeOptions = new WelbeBex.Graphics.XResizeOptions() { Width = width, Height = height };
				switch (resizeMode)
				{
				case Image.ResizeMode.FillExact:
					resizeOptions.Mode = Graphics.XResizeMode.Exact;
					break;
				case Image.ResizeMode.FillMaintainingAspect:
					resizeOptions.Mode = Graphics.XResizeMode.Fill;
					break;
				case Image.ResizeMode.FitMaintainingAspect:
					resizeOptions.Mode = Graphics.XResizeMode.Fit;
					break;
				case Image.ResizeMode.FitMaintainingAspectAndCrop:
					resizeOptions.Mode = Graphics.XResizeMode.FitInside;
					break;
				}
				pipeline.Resize(resizeOptions);
			}

			ImageLoadResult result = new ImageLoadResult (url);
			try {
				// When no token is given, default(CancellationToken) is used, and it never
				// cancels.
				var downloadResult = await pipeline.ExecuteAsync(options.CancellationToken ?? default(CancellationToken));

				if (downloadResult.Image != null) {
					result.Image = (Image)downloadResult.Image;

					// Maps where the loader found the image to the cache source it reports; for
					// example, a disk cache hit becomes LocalStorage.
					switch (downloadResult.Source) {
					case LoadSource.MemoryCache:
						result.CacheSource = ImageCacheSource.Memory;
						break;
					case LoadSource.DiskCache:
						result.CacheSource = ImageCacheSource.LocalStorage;
						break;
					case LoadSource.Origin:
						result.CacheSource = ImageCacheSource.Uncached;
						break;
					case LoadSource.Unknown:
						result.CacheSource = ImageCacheSource.None;
						break;
					}
				} else if (downloadResult.Error != null) {
					result.Error = downloadResult.Error;
				}
			} catch (Exception ex) {
				result.Error = ex;
			}

			return result;
		}

		public static void PurgeDownloadCacheSource (ImageCacheSource cacheSource)
		{
			if (cacheSource.HasFlag (ImageCacheSource.Memory)) {
				Bootstrapper.ImageLoader.PurgeMemoryCache();
				Log.Info (string.Format ("Purged download cache source: {0}.", ImageCacheSource.Memory), null);
			}

			if (cacheSource.HasFlag (ImageCacheSource.LocalStorage)) {
				// Run this in a separate thread because it's a synchronous file-IO operation.
				Task.Run (() => {
					Bootstrapper.ImageLoader.PurgeDiskCache();
					Log.Info (string.Format ("Purged download cache source: {0}.", ImageCacheSource.LocalStorage), null);
				});
			}
		}
	}
}
