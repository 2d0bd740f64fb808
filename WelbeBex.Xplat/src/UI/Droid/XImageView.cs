/*
 * Android image view implementing IImageView: it maps the cross-platform scale modes onto Android
 * scale types and can load an image from a URL. SetImageFromURL starts an asynchronous load
 * through the image loader. The load passes on the caller's placeholder, request headers and
 * per-cache-source fade settings, then tells any completion handler where the image came from.
 * Each load stores a new cancellation source in a field, and CancelCurrentImageLoad cancels that
 * source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using WelbeBex.ImageLoader;

namespace WelbeBex.Xplat.UI.Droid
{
	public class XImageView : ImageView, IImageView
	{
		private CancellationTokenSource loadFromURLCancellationTokenSource;
		public XImageView(Context context) : base(context)
		{
			ScaleMode = ImageScaleMode.ExactFit;
		}

		public Image Image {
			get {
				var drawable = Drawable;
				if (drawable is BitmapDrawable bitmapDrawable)
					return bitmapDrawable.Bitmap;
				else if (drawable is TransitionDrawable transitionDrawable)
				{
					// Layers are scanned from the last one down, so the topmost bitmap layer is
					// returned. With no bitmap layer, or any other drawable type, the getter
					// returns null.
					for (var n = transitionDrawable.NumberOfLayers-1; n >= 0; n--)
					{
						var layerDrawable = transitionDrawable.GetDrawable(n);
						if (layerDrawable is BitmapDrawable layerBitmapDrawable)
							return layerBitmapDrawable.Bitmap;
					}
				}

				return null;
			}
			set => SetImageBitmap(value);
		}

		public ImageScaleMode ScaleMode {
			get {
				var scaleType = GetScaleType();
				if (scaleType == ScaleType.CenterCrop)
					return ImageScaleMode.AspectFill;
				else if (scaleType == ScaleType.CenterInside)
					return ImageScaleMode.AspectFit;
				else if (scaleType == ScaleType.FitXy)
					return ImageScaleMode.ExactFit;
				else
					return ImageScaleMode.None;
			}
			set {
				switch (value)
				{
					case ImageScaleMode.AspectFill:
						SetScaleType(ScaleType.CenterCrop);
						break;
					case ImageScaleMode.AspectFit:
						SetScaleType(ScaleType.CenterInside);
						break;
					case ImageScaleMode.ExactFit:
						SetScaleType(ScaleType.FitXy);
						break;
					case ImageScaleMode.None:
					default:
						SetScaleType(ScaleType.Center);
						break;
				}
			}
		}

		public void SetImageFromURL(Uri url, ImageViewLoadOptions options)
		{
			// The returned task is not awaited, so this call returns before the load finishes.
			SetImageFromURLAsync(url, options);
		}
		private async Task SetImageFromURLAsync(Uri url, ImageViewLoadOptions options)
		{
			if(url == null)
				throw new ArgumentNullException(nameof(url));

			// Resolve Options
			if (options == null)
				options = new ImageViewLoadOptions();

			var imageSource = new UriImageSource(url, options.RequestHeaders);
			// Each call replaces the field, so CancelCurrentImageLoad reaches only the newest
			// load; the same token is also copied onto options.
			loadFromURLCancellationTokenSource = new CancellationTokenSource();
			options.CancellationToken = loadFromURLCancellationTokenSource.Token;

			var imageLoadResult = await ImageViewExtensions.LoadIntoAsync(
				Bootstrapper.ImageLoader,
				this,
				imageSource,
				config => {
					options.PreRequestAction?.Invoke(config);

					config.PlaceholderImage = (Bitmap)options.PlaceholderImage;
					// Each cache-source flag turns on the fade for loads from that source.
					// Example: with only Uncached set, origin loads fade over TransitionDuration,
					// while disk and memory hits get a zero duration.
					config.OriginLoadAnimationDuration = options.AnimateTransitionFromCacheSource.HasFlag(ImageCacheSource.Uncached) ? options.TransitionDuration : TimeSpan.Zero;
					config.DiskCacheLoadAnimationDuration = options.AnimateTransitionFromCacheSource.HasFlag(ImageCacheSource.LocalStorage) ? options.TransitionDuration : TimeSpan.Zero;
					config.MemoryCacheLoadAnimationDuration = options.AnimateTransitionFromCacheSource.HasFlag(ImageCacheSource.Memory) ? options.TransitionDuration : TimeSpan.Zero;
				},
				loadFromURLCancellationTokenSource.Token);

			if (options.CompletionHandler != null)
			{
				var result = ImageCacheSource.None;
				// Any load source not listed leaves the result as None.
				switch (imageLoadResult.Source)
				{
					case LoadSource.MemoryCache:
						result = ImageCacheSource.Memory;
						break;
					case LoadSource.DiskCache:
						result = ImageCacheSource.LocalStorage;
						break;
					case LoadSource.Origin:
						result = ImageCacheSource.Uncached;
						break;
				}

				Image origin = imageLoadResult.Image;
				options.CompletionHandler(new ImageLoadResult(url, origin, result, imageLoadResult.Error));
			}
		}

		public void CancelCurrentImageLoad()
		{
			loadFromURLCancellationTokenSource?.Cancel();
		}

		public bool IsHidden {
			get => Visibility != ViewStates.Visible;
			set {
				Visibility = value ? ViewStates.Gone : ViewStates.Visible;
			}
		}
		public float WidthFloat => Width;
		public float HeightFloat => Height;
		public Colour BackgroundColour {
			get => Background as ColorDrawable ?? Colour.Transparent;
			set => Background = value;
		}

		public virtual void ConfigureDefaults()
		{

		}
		int IView.Width => Width;
		int IView.Height => Height;

	}
}
