using Android.Graphics;
using Android.Graphics.Drawables;
using WelbeBex.Graphics;
using WelbeBex.Xplat.UI.Droid;

namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// A bitmap and the scale it is shown at: an image of 300 pixels at scale 3 is 100 points
	/// wide. On Android the scale travels in the bitmap's density (160 dpi is scale 1).
	/// </summary>
	public class Image
	{
		static readonly INativeImageProvider provider = new NativeImageProvider ();

		public enum ResizeMode
		{
			FillExact,
			FillMaintainingAspect,
			FitMaintainingAspect,
			FitMaintainingAspectAndCrop,
		}

		internal Image (Bitmap native)
		{
			Native = native;
		}

		internal Bitmap Native { get; }

		/// <summary>
		/// The bundled image "name", picked from Bootstrapper.BundledImagesBasePath as
		/// name@3x.png, name@2x.png or name.png by the screen's density; null when there is none.
		/// </summary>
		public static Image FromBundle (string name)
		{
			var bitmap = provider.ImageFromBundle (System.IO.Path.Combine (Bootstrapper.BundledImagesBasePath, name), Bootstrapper.HostInfo.ScreenDensity);
			return bitmap == null ? null : new Image (bitmap);
		}

		public static void PurgeBundleCache () => provider.PurgeBundleCache ();

		public int Width => (int)System.Math.Round (provider.GetScaledWidth (Native));

		public int Height => (int)System.Math.Round (provider.GetScaledHeight (Native));

		public int PixelWidth => provider.GetPixelWidth (Native);

		public int PixelHeight => provider.GetPixelHeight (Native);

		public float Scale => provider.GetScale (Native);

		public Image AtScale (float scale) => new Image (provider.ImageWithScale (Native, scale));

		public Image TintedImage (Colour tintColour) => new Image (provider.TintImage (Native, tintColour));

		public static implicit operator Image (Bitmap bitmap) => bitmap == null ? null : new Image (bitmap);

		public static implicit operator Bitmap (Image image) => image?.Native;

		public static implicit operator Drawable (Image image) => image == null ? null : new BitmapDrawable (image.Native);

		public static implicit operator BitmapDrawable (Image image) => image == null ? null : new BitmapDrawable (image.Native);

		public static implicit operator Image (XBitmap bitmap) => bitmap?.Native;

		public static implicit operator XBitmap (Image image) => image == null ? null : new XBitmap (image.Native);
	}
}
