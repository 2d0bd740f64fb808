/*
 * Holds the state that every Pipeline from this loader shares: options, logger, bitmap processor,
 * memory cache, the table of loads in progress and the disk cache folder. Each Load call returns a
 * new Pipeline bound to this loader, so separate pipelines for the same key can find one another's
 * work in progress and cached results. Subclasses supply the disk cache root, the decoding of a
 * stream into an image and the size of an image in bytes. The purge methods empty the memory cache
 * and delete the disk cache files.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using WelbeBex.Graphics;

namespace WelbeBex.ImageLoader
{
    /// <summary>
    /// Loads images through a Pipeline per source, sharing one load per cache key while it runs,
    /// with a memory cache and a disk cache in its own folder under DiskCacheRootDirectory.
    /// </summary>
    public abstract class ImageLoader<TImage> where TImage : class
    {
        protected ImageLoader(ILogger logger, ImageLoaderOptions options, IBitmapProcessor processor)
        {
            Log = logger;
            Options = options;
            Processor = processor;
            MemoryCache = new MemoryCache<TImage>();
        }

        protected ILogger Log { get; }

        public ImageLoaderOptions Options { get; }

        public IBitmapProcessor Processor { get; }

        /// <summary>
        /// Keyed by cache key, holding the task for a load in progress; a concurrent dictionary
        /// because loads can start on several threads at once.
        /// </summary>
        internal ConcurrentDictionary<string, Task<LoadResult<TImage>>> RunningTasks { get; } = new ConcurrentDictionary<string, Task<LoadResult<TImage>>>();

        internal MemoryCache<TImage> MemoryCache { get; }

        protected abstract string DiskCacheRootDirectory { get; }

        public abstract Task<TImage> CreateImageAsync(Stream stream, CancellationToken cancellationToken);

        public abstract int GetByteSize(TImage image);

        /// <summary>
        /// CreateDirectory also returns a folder that already exists, so this is safe to call on
        /// every use; it resolves to the root joined with Options.Identifier.
        /// </summary>
        public string GetResolvedDiskCacheDirectory()
            => Directory.CreateDirectory(Path.Combine(DiskCacheRootDirectory, Options.Identifier)).FullName;

        public Pipeline<TImage> Load(IImageSource imageSource) => new Pipeline<TImage>(Log, this, imageSource);

        /// <summary>
        /// Uses no extra headers; the Uri constructor throws on a malformed url.
        /// </summary>
        public Pipeline<TImage> Load(string url) => Load(new UriImageSource(url, null));

        public void PurgeMemoryCache() => MemoryCache.Clear();

        public void PurgeDiskCache()
        {
            // Only the files directly in the folder are deleted; subfolders are left in place.
            foreach (var file in new DirectoryInfo(GetResolvedDiskCacheDirectory()).EnumerateFiles())
            {
                file.Delete();
            }
        }
    }
}
