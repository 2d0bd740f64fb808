/*
 * Settings for an image loader; by default the disk cache folder is named "ImageLoader" and both
 * caches are on.
 */
using Microsoft.Extensions.Logging;

namespace WelbeBex.ImageLoader
{
    public class ImageLoaderOptions
    {
        /// <summary>
        /// Names the loader's disk cache folder.
        /// </summary>
        public string Identifier { get; set; } = "ImageLoader";

        public LogLevel LogLevel { get; set; } = LogLevel.Debug;

        public bool MemoryCacheEnabled { get; set; } = true;

        public bool DiskCacheEnabled { get; set; } = true;
    }
}
