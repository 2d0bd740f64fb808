using System;

namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// How an image view loads a URL: the placeholder shown meanwhile, which load sources fade
	/// the image in and for how long, and what to call when the load ends.
	/// </summary>
	public class ImageViewLoadOptions : ImageLoadOptions
	{
		public Image PlaceholderImage { get; set; }

		public ImageCacheSource AnimateTransitionFromCacheSource { get; set; } = ImageCacheSource.Uncached;

		public TimeSpan TransitionDuration { get; set; } = TimeSpan.FromMilliseconds (300);

		public Action<ImageLoadResult> CompletionHandler { get; set; }
	}

	public class ImageLoadResult
	{
		public ImageLoadResult (Uri url)
		{
			Url = url;
		}

		public ImageLoadResult (Uri url, Image image, ImageCacheSource cacheSource, Exception error) : this (url)
		{
			Image = image;
			CacheSource = cacheSource;
			Error = error;
		}

		public Uri Url { get; }

		public Image Image { get; set; }

		public ImageCacheSource CacheSource { get; set; }

		public Exception Error { get; set; }
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs (string text)
		{
			Text = text;
		}

		public string Text { get; }
	}

	public class ToggleSwitchValueChangedEventArgs : EventArgs
	{
		public ToggleSwitchValueChangedEventArgs (bool on, bool isFromUserInteraction)
		{
			On = on;
			IsFromUserInteraction = isFromUserInteraction;
		}

		public bool On { get; }

		public bool IsFromUserInteraction { get; }
	}

	public class SliderValueChangedEventArgs : EventArgs
	{
		public SliderValueChangedEventArgs (float value, bool isFromUserInteraction)
		{
			Value = value;
			IsFromUserInteraction = isFromUserInteraction;
		}

		public float Value { get; }

		public bool IsFromUserInteraction { get; }
	}
}
