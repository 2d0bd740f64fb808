using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using WelbeBex.Graphics;

namespace WelbeBex.Xplat.UI.Droid
{
	/// <summary>
	/// Image's Android back end. An image's scale is its bitmap's density over 160 dpi, so a
	/// bitmap at 480 dpi is shown at a third of its pixel size. Bundled images are assets named
	/// name.png, or name@2x.png and name@3x.png for denser screens, and are kept in
	/// ImageMemoryCache.DefaultCache once loaded.
	/// </summary>
	class NativeImageProvider : INativeImageProvider
	{
		const float BaseDensity = 160;

		static readonly BitmapProcessor processor = new BitmapProcessor ();

		public IEnumerable<string> GetBundledFiles (string bundleBasePath) => Application.Context.Assets.List (bundleBasePath);

		public Bitmap ImageFromBundle (string bundlePath, float scale)
		{
			var cached = ImageMemoryCache.DefaultCache.Get (bundlePath);
			if (cached != null)
				return cached;

			var directory = System.IO.Path.GetDirectoryName (bundlePath) ?? "";
			var name = System.IO.Path.GetFileName (bundlePath);
			// Each candidate file with the scale it was drawn for: the screen's own scale first,
			// then the largest.
			var candidates = GetBundledFiles (directory)
				.Select (file => (file, scale: BundledScale (file, name)))
				.Where (c => c.scale > 0)
				.OrderByDescending (c => c.scale == Math.Round (scale))
				.ThenByDescending (c => c.scale)
				.ToList ();
			if (candidates.Count == 0)
				return null;

			using var stream = Application.Context.Assets.Open (System.IO.Path.Combine (directory, candidates[0].file));
			var bitmap = ImageFromStream (stream, candidates[0].scale);
			ImageMemoryCache.DefaultCache.Put (bundlePath, bitmap);
			return bitmap;
		}

		/// <summary>
		/// 2 for "name@2x.png", 1 for "name.png", 0 for another image's file.
		/// </summary>
		static float BundledScale (string file, string name)
		{
			var stem = System.IO.Path.GetFileNameWithoutExtension (file);
			if (stem == name)
				return 1;
			return stem.StartsWith (name + "@") && stem.EndsWith ("x") && float.TryParse (stem.Substring (name.Length + 1, stem.Length - name.Length - 2), out var scale) ? scale : 0;
		}

		static Bitmap ImageFromStream (Stream stream, float scale)
		{
			var bitmap = BitmapFactory.DecodeStream (stream) ?? throw new InvalidDataException ("The data holds no image that can be decoded.");
			bitmap.Density = (int)Math.Round (BaseDensity * scale);
			return bitmap;
		}

		public Bitmap ImageFromData (byte[] data, float scale) => ImageFromStream (new MemoryStream (data), scale);

		public Bitmap ImageFromFile (FileInfo file, float scale)
		{
			using var stream = file.OpenRead ();
			return ImageFromStream (stream, scale);
		}

		public Task<ImageLoadResult> ImageFromURLAsync (Uri url, ImageLoadOptions options = null)
			=> UrlImageLoader.ImageFromURLAsync (url, 0, 0, Image.ResizeMode.FillExact, options);

		public Bitmap ImageFromColour (Colour colour, int width, int height, float scale)
		{
			var bitmap = Bitmap.CreateBitmap (width, height, Bitmap.Config.Argb8888);
			using (var canvas = new Canvas (bitmap))
				canvas.DrawRect (0, 0, width, height, new Paint { Color = colour });
			bitmap.Density = (int)Math.Round (BaseDensity * scale);
			return bitmap;
		}

		public float GetScale (Bitmap image) => image.Density / BaseDensity;

		public float GetScaledWidth (Bitmap image) => image.Width / GetScale (image);

		public float GetScaledHeight (Bitmap image) => image.Height / GetScale (image);

		public int GetPixelWidth (Bitmap image) => image.Width;

		public int GetPixelHeight (Bitmap image) => image.Height;

		/// <summary>
		/// Every pixel takes the tint's colour, keeping its own transparency.
		/// </summary>
		public Bitmap TintImage (Bitmap image, Colour tintColour)
		{
			var tinted = image.Copy (Bitmap.Config.Argb8888, true);
			using (var canvas = new Canvas (tinted)) {
				var paint = new Paint { Color = tintColour };
				paint.SetXfermode (new PorterDuffXfermode (PorterDuff.Mode.SrcIn));
				canvas.DrawRect (0, 0, tinted.Width, tinted.Height, paint);
			}
			return tinted;
		}

		/// <summary>
		/// FillExact stretches to the size; FillMaintainingAspect covers it and crops what spills
		/// over; FitMaintainingAspect fits inside it at the image's own proportions;
		/// FitMaintainingAspectAndCrop fits inside it on a canvas of the full size, in fillColour.
		/// The gravities place the image where it doesn't take the whole size.
		/// </summary>
		public Bitmap ResizeImage (Bitmap image, int width, int height, Image.ResizeMode mode, HorizontalGravity horizontalGravity, VerticalGravity verticalGravity, Colour fillColour)
		{
			var ratioX = (float)width / image.Width;
			var ratioY = (float)height / image.Height;
			var scale = mode == Image.ResizeMode.FillMaintainingAspect ? Math.Max (ratioX, ratioY) : Math.Min (ratioX, ratioY);
			var drawWidth = mode == Image.ResizeMode.FillExact ? width : (int)Math.Round (image.Width * scale);
			var drawHeight = mode == Image.ResizeMode.FillExact ? height : (int)Math.Round (image.Height * scale);
			var (outWidth, outHeight) = mode == Image.ResizeMode.FitMaintainingAspect ? (drawWidth, drawHeight) : (width, height);

			int Offset (int space, int size, int gravity) => gravity == 0 ? 0 : gravity == 1 ? (space - size) / 2 : space - size;
			var left = Offset (outWidth, drawWidth, (int)horizontalGravity);
			var top = Offset (outHeight, drawHeight, (int)verticalGravity);

			var result = Bitmap.CreateBitmap (outWidth, outHeight, Bitmap.Config.Argb8888);
			using (var canvas = new Canvas (result)) {
				if (mode == Image.ResizeMode.FitMaintainingAspectAndCrop)
					canvas.DrawRect (0, 0, outWidth, outHeight, new Paint { Color = fillColour });
				canvas.DrawBitmap (image, null, new Rect (left, top, left + drawWidth, top + drawHeight), new Paint { FilterBitmap = true });
			}
			result.Density = image.Density;
			return result;
		}

		public Bitmap ImageWithScale (Bitmap image, float scale)
		{
			var copy = image.Copy (Bitmap.Config.Argb8888, false);
			copy.Density = (int)Math.Round (BaseDensity * scale);
			return copy;
		}

		public Bitmap ImageWithScreenScale (Bitmap image) => ImageWithScale (image, Application.Context.Resources.DisplayMetrics.Density);

		public void EncodeAsPNG (Bitmap image, Stream stream) => processor.SaveAsPng (image, stream);

		public void EncodeAsJPEG (Bitmap image, Stream stream, int quality, Colour fillColour) => processor.SaveAsJpeg (image, quality, stream, fillColour);

		public void DisposeImage (Bitmap image) => image.Dispose ();

		public void PurgeBundleCache () => ImageMemoryCache.DefaultCache.EvictAll ();

		public void PurgeDownloadCacheSource (ImageCacheSource cacheSource) => UrlImageLoader.PurgeDownloadCacheSource (cacheSource);
	}
}
