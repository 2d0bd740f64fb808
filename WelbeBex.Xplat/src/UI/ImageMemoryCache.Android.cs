/*
 * Least-recently-used image cache with a budget counted in bytes.
 */
namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// LRU-cache for images.
	/// </summary>
	public sealed class ImageMemoryCache : LRUCache<string, Image>
	{
		/// <summary>
		/// The shared default budget is 8 MiB.
		/// </summary>
		static readonly ImageMemoryCache defaultCache = new ImageMemoryCache (1024 * 1024 * 8);

		public static ImageMemoryCache DefaultCache {
			get {
				return defaultCache;
			}
		}

		public ImageMemoryCache (int maxSizeBytes) : base(maxSizeBytes)
		{
		}

		protected override int SizeOf (string key, Image value)
		{
			// Counts 4 bytes per pixel, so a 100×100 image costs 40,000 bytes.
			return value.Width * value.Height * 4;
		}
	}
}
