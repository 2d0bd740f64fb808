/*
 * Collects processing tasks and an optional cache control through chained calls, then ExecuteAsync
 * loads one image by trying the memory cache, then the disk cache, then the source. The cache key
 * is the MD5 hex of a string built from the source description and each task's description.
 * Concurrent loads with the same key are merged through the loader's RunningTasks map. Source
 * bytes pass through each task as PNG streams, each output becoming the next input, before being
 * turned into TImage and written to both caches. Disk cache files are named with the key, then a
 * hyphen and the serialised cache control; three private helpers read or write that layout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using WelbeBex.Graphics;

namespace WelbeBex.ImageLoader
{
    /// <summary>
    /// One instance describes one load; the builder methods mutate it and return the same object,
    /// so calls can be chained before ExecuteAsync.
    /// </summary>
    public class Pipeline<TImage> where TImage : class
    {
        private readonly ImageLoader<TImage> loader;
        private readonly IImageSource imageSource;
        /// <summary>
        /// Set at the start of each ExecuteAsync call and read by the local helpers and
        /// ResolveDiskCacheFileName, so calls on the same instance overwrite it. It holds 32
        /// lowercase hex characters.
        /// </summary>
        private string cacheKey;
        /// <summary>
        /// When non-null, this replaces the cache control supplied by the source or parsed from a
        /// disk cache file name.
        /// </summary>
        private CacheControl customCacheControl;

        /// <summary>
        /// Tasks run in insertion order, and the same order is used to build the cache key, so
        /// reordering tasks produces a different key and a separate cache entry.
        /// </summary>
        private readonly List<IProcessTask> processTasks = new List<IProcessTask>();

        internal Pipeline(ILogger logger, ImageLoader<TImage> loader, IImageSource imageSource)
        {
            Log = logger;
            this.loader = loader;
            this.imageSource = imageSource;
        }

        internal ILogger Log { get; }

        /// <summary>
        /// Routine progress messages all use the level configured in the loader options; warnings
        /// and errors call the logger directly.
        /// </summary>
        private void LogMessage(string message) => Log.Log(loader.Options.LogLevel, message);

        /// <summary>
        /// Instructs the loader to apply the specified processing task to the original source image.
        /// </summary>
        /// <param name="task">Process task</param>
        /// <returns>This pipeline instance</returns>
        public Pipeline<TImage> Process(IProcessTask task)
        {
            // Duplicate tasks are not filtered; adding the same task twice makes it run twice and
            // appear twice in the cache key.
            processTasks.Add(task);
            return this;
        }

        /// <summary>
        /// Sets a custom cache control to commit to the cache once the image is loaded and processed.
        /// </summary>
        /// <param name="cacheControl">Custom cache control</param>
        /// <returns>This pipeline instance</returns>
        public Pipeline<TImage> SetCacheControl(CacheControl cacheControl)
        {
            customCacheControl = cacheControl;
            return this;
        }

        /// <summary>
        /// Instructs the loader to process the original source image with the specified resize options.
        /// </summary>
        /// <param name="resizeOptions">Resize options</param>
        /// <returns>This pipeline instance</returns>
        public Pipeline<TImage> Resize(XResizeOptions resizeOptions)
        {
            processTasks.Add(new ResizeTask(resizeOptions));
            return this;
        }

        /// <summary>
        /// Instructs the loader to process the original source image by filling any transparent pixels with the specified
        /// colour.
        /// </summary>
        /// <returns>This pipeline instance</returns>
        public Pipeline<TImage> FillBackground(XColour colour)
        {
            processTasks.Add(new FillBackgroundTask(colour));
            return this;
        }

        /// <summary>
        /// Executes the dynamically constructed load request pipeline with the configured resizing, processing and
        /// caching options.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token for the load operation.</param>
        /// <returns>The result of loading, processing, and conversion to <see cref="TImage"/>.</returns>
        public async Task<LoadResult<TImage>> ExecuteAsync(CancellationToken cancellationToken = default)
        {
            // A fresh GUID scope groups every log line of this execution, so interleaved
            // concurrent loads can be told apart.
            using (Log.BeginScope(Guid.NewGuid().ToString()))
            {
                LogMessage($"Starting image load at {DateTimeOffset.Now}...");

                var stopwatch = new Stopwatch();
                stopwatch.Start();

                // For a source and one resize task the string reads like "Source = <source
                // description> ➔ ResizeTask = <task description>". Two pipelines whose
                // descriptions match share cache entries.
                var sb = new StringBuilder("Source = " + imageSource.CacheDescription);
                foreach (var task in processTasks)
                    sb.Append(" ➔ " + task.GetType().Name + " = " + task.CacheDescription);
                var stringRep = sb.ToString();

                LogMessage($"Cache key string = \"{stringRep}\"");

                using (var md5 = MD5.Create())
                {
                    // MD5 yields 16 bytes, each formatted as two hex digits, giving the
                    // 32-character key that AddToDiskCacheAsync later cuts back out of a file
                    // name.
                    cacheKey = string.Join("", md5.ComputeHash(Encoding.UTF8.GetBytes(stringRep)).Select(c => c.ToString("x2")));
                    string cacheFile = null;

                    LogMessage($"Cache key MD5 = {cacheKey}");

                    // If another load with the same key is in flight, this call waits for it
                    // instead of repeating the work.
                    if (loader.RunningTasks.TryGetValue(cacheKey, out var existingTask))
                    {
                        LogMessage("There's a task already running for this source. Awaiting that.");

                        await existingTask;

                        // Only the Cancelled flag is checked, so a result carrying an Error is
                        // returned to this caller as well. A cancelled result falls through and
                        // starts a new load.
                        if (existingTask.Status == TaskStatus.RanToCompletion && !existingTask.Result.Cancelled)
                            // Successfully completed.
                            return await existingTask;

                        LogMessage("Re-used task for this source was cancelled, so creating a new one.");
                    }

#pragma warning disable 4014
                    // The local function named Task is passed here, which is why the framework
                    // type is written with its full namespace.
                    var loadTask = System.Threading.Tasks.Task.Run(Task);
#pragma warning restore 4014

                    // If the load finished before TryAdd, its helper already tried to remove the
                    // key before it was added. Removing it again here stops a finished task from
                    // staying in the map. If TryAdd fails because another caller registered first,
                    // this call still awaits its own task.
                    if (loader.RunningTasks.TryAdd(cacheKey, loadTask) && loadTask.IsCompleted)
                        loader.RunningTasks.TryRemove(cacheKey, out var _);

                    return await loadTask;

                    // Result, Cancelled and Error each remove the key from RunningTasks before
                    // returning, so every finished load frees its slot for later requests.
                    LoadResult<TImage> Result(TImage image, LoadSource source)
                    {
                        loader.RunningTasks.TryRemove(cacheKey, out var _);
                        LogMessage($"Load successful. Elapsed: {stopwatch.ElapsedMilliseconds}ms");
                        return new LoadResult<TImage> { Image = image, Source = source };
                    }

                    LoadResult<TImage> Cancelled()
                    {
                        loader.RunningTasks.TryRemove(cacheKey, out var _);
                        LogMessage($"Load cancelled. Elapsed: {stopwatch.ElapsedMilliseconds}ms");
                        return new LoadResult<TImage> { Cancelled = true };
                    }

                    LoadResult<TImage> Error(Exception ex)
                    {
                        loader.RunningTasks.TryRemove(cacheKey, out var _);
                        Log.LogError(
                            ex,
                            $"Load failed: '{ex.Message}'. Elapsed: {stopwatch.ElapsedMilliseconds}ms");
                        return new LoadResult<TImage> { Error = ex };
                    }

                    // Runs on the thread pool. It returns as soon as any stage can produce an
                    // image, and catches most failures as Error or Cancelled results rather than
                    // throwing.
                    async Task<LoadResult<TImage>> Task()
                    {
                        if (loader.Options.MemoryCacheEnabled)
                        {
                            LogMessage("Checking memory cache...");
                            var item = loader.MemoryCache.Get(cacheKey);
                            if (item != null)
                            {
                                LogMessage("Found in the memory cache.");

                                // Only return cached item if still valid...
                                if (item.CacheControl.IsValid())
                                    return Result(item.Image, LoadSource.MemoryCache);

                                // An expired memory entry is dropped so the disk cache or the
                                // source supplies a fresh copy.
                                LogMessage("Memory-cached cache control indicates it's invalid. Purging it.");
                                loader.MemoryCache.Remove(cacheKey);
                            }
                            else
                                LogMessage("Not found in the memory cache.");
                        }

                        if (loader.Options.DiskCacheEnabled)
                        {
                            LogMessage("Checking disk cache...");
                            // The resolved name is kept even when no file exists yet, because
                            // AddToDiskCacheAsync takes its directory and key prefix from it. If
                            // the disk cache is disabled, cacheFile stays null.
                            cacheFile = ResolveDiskCacheFileName();

                            if (cacheFile != null && File.Exists(cacheFile))
                            {
                                using (var fileStream = File.OpenRead(cacheFile))
                                {
                                    // A zero-length file cannot hold an image, so it is deleted
                                    // and the load goes on to the source.
                                    if (fileStream.Length == 0)
                                    {
                                        Log.LogWarning($"Disk cache file exists but is empty. Purging it.");
                                        // Releases the open handle before deleting, so the open
                                        // file does not get in the way of File.Delete.
                                        fileStream.Dispose();
                                        File.Delete(cacheFile);
                                        if (cancellationToken.IsCancellationRequested)
                                            return Cancelled();
                                    }
                                    else
                                    {
                                        LogMessage($"Found in the disk cache at '{cacheFile}'.");

                                        try
                                        {
                                            // The expiry is encoded in the file name, so validity
                                            // is checked before the file is decoded.
                                            var fileCacheControl = ParseCacheControlFromFileName(cacheFile);

                                            if (fileCacheControl.IsValid())
                                            {
                                                var image =
                                                    await loader.CreateImageAsync(fileStream, cancellationToken);

                                                if (cancellationToken.IsCancellationRequested)
                                                    return Cancelled();

                                                // A custom cache control takes precedence over the
                                                // one stored in the file name when the image is
                                                // promoted to the memory cache.
                                                AddToMemoryCache(stopwatch, cacheKey, image, customCacheControl ?? fileCacheControl);
                                                return Result(image, LoadSource.DiskCache);
                                            }

                                            LogMessage(
                                                "Disk-cached file cache control indicates it's invalid. Purging it.");
                                            try
                                            {
                                                File.Delete(cacheFile);
                                            }
                                            catch (Exception ex)
                                            {
                                                Log.LogWarning(ex, "Failed to remove disk-cached file.");
                                            }

                                            // An invalid file leaves this block and continues to
                                            // the source load below.
                                            fileCacheControl = null;
                                        }
                                        catch (Exception ex)
                                        {
                                            Log.LogWarning(ex,
                                                "Disk cache file failed to load as an image. Purging it. Check exception for more information.");
                                            // Covers both a decode failure and a parse failure of
                                            // the file-name cache control. In either case the file
                                            // is purged so the next load does not hit it again.
                                            fileStream.Dispose();
                                            try
                                            {
                                                File.Delete(cacheFile);
                                            }
                                            catch (Exception deleteEx)
                                            {
                                                Log.LogWarning(deleteEx, "Failed to remove disk-cached file.");
                                            }

                                            if (cancellationToken.IsCancellationRequested)
                                                return Cancelled();
                                        }
                                    }
                                }
                            }

                            // Also logged after an empty, expired or unreadable file was purged,
                            // since all those paths continue to the source.
                            LogMessage("Not found in the disk cache.");
                        }

                        LogMessage("Loading image from source...");

                        PngDataStream inputStream = null;
                        CacheControl cacheControl = null;

                        try
                        {
                            var imageData = await imageSource.GetImageDataAsync(cancellationToken);

                            if (cancellationToken.IsCancellationRequested)
                                return Cancelled();

                            inputStream = imageData.ImageStream;

                            // An empty source stream is reported as an error, not as cancellation.
                            if (inputStream.Length == 0)
                                return Error(new InvalidDataException("Stream contained no data."));

                            // The custom cache control wins here as well, and it is what gets
                            // written to both caches.
                            cacheControl = customCacheControl ?? imageData.CacheControl;
                        }
                        catch (OperationCanceledException)
                        {
                            // inputStream is still null if the failure came before it was
                            // assigned, hence the null-conditional call.
                            inputStream?.Dispose();
                            return Cancelled();
                        }
                        catch (Exception ex)
                        {
                            inputStream?.Dispose();
                            return Error(ex);
                        }

                        LogMessage($"Loaded image from source. Elapsed: {stopwatch.ElapsedMilliseconds}ms");

                        foreach (var task in processTasks)
                        {
                            var taskName = task.GetType().Name;
                            PngDataStream outputStream = null;

                            try
                            {
                                LogMessage($"Processing via {taskName}...");

                                // The two built-in tasks are run by the loader's processor through
                                // a decode, transform and PNG re-encode. Any other task works on
                                // the stream itself and receives the cancellation token.
                                switch (task)
                                {
                                    case ResizeTask resizeTask:
                                        outputStream = await ProcessAsync(inputStream,
                                            async bitmap => await loader.Processor.ResizeAsync(bitmap,
                                                resizeTask.ResizeOptions));
                                        break;
                                    case FillBackgroundTask backgroundTask:
                                        outputStream = await ProcessAsync(inputStream,
                                            async bitmap => await loader.Processor.FillBackgroundAsync(bitmap,
                                                backgroundTask.Colour));
                                        break;
                                    default:
                                        outputStream = await task.ProcessAsync(inputStream, cancellationToken);
                                        break;
                                }

                                // Both streams are disposed before returning, because neither will
                                // be passed on.
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    inputStream.Dispose();
                                    outputStream.Dispose();
                                    return Cancelled();
                                }
                            }
                            catch (Exception ex)
                            {
                                return Error(ex);
                            }
                            finally
                            {
                                // A task may return its input stream unchanged. In that case it is
                                // kept as the next input. Otherwise the consumed input is released
                                // whether the task succeeded or threw.
                                if (outputStream != inputStream)
                                    inputStream.Dispose();
                            }

                            // Each task's output becomes the next task's input and is rewound so
                            // the next reader starts at the first byte.
                            inputStream = outputStream;
                            inputStream.Position = 0;
                            LogMessage($"Processed via {taskName}. Elapsed: {stopwatch.ElapsedMilliseconds}ms");
                        }

                        LogMessage($"Loaded and processed from source. Elapsed: {stopwatch.ElapsedMilliseconds}ms");

                        try
                        {
                            // The final stream is also kept open past this point, because the disk
                            // cache writes the same bytes after conversion.
                            var image = await loader.CreateImageAsync(inputStream, cancellationToken);

                            if (cancellationToken.IsCancellationRequested)
                                return Cancelled();

                            AddToMemoryCache(stopwatch, cacheKey, image, cacheControl);
                            // Memory is filled before disk, so a failure while writing the file is
                            // reported as an error even though the memory entry already exists.
                            await AddToDiskCacheAsync(stopwatch, cacheFile, inputStream, cacheControl, cancellationToken);

                            if (cancellationToken.IsCancellationRequested)
                                return Cancelled();

                            return Result(image, LoadSource.Origin);
                        }
                        catch (Exception ex)
                        {
                            return Error(ex);
                        }
                        finally
                        {
                            // The last stream in the chain is released on every exit from this
                            // stage.
                            inputStream.Dispose();
                        }
                    }

                    // Decodes the PNG stream into a bitmap, applies the transform, and re-encodes
                    // into a new in-memory PNG rewound to position 0. The cancellation token is
                    // not passed through this path.
                    async Task<PngDataStream> ProcessAsync(PngDataStream inputStream, Func<XBitmap, Task<XBitmap>> asyncTaskFunc)
                    {
                        var inputBitmap = await loader.Processor.LoadFromStreamAsync(inputStream);
                        var outputBitmap = await asyncTaskFunc(inputBitmap);
                        var outputStream = new MemoryStream();
                        await loader.Processor.SaveAsPngAsync(outputBitmap, outputStream);
                        outputStream.Position = 0;
                        return new PngDataStream(outputStream);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the cache directory if needed, keeps the newest file whose name starts with the
        /// key, and schedules deletion of the other matches. With no match it returns directory
        /// plus bare key, which has no cache-control suffix.
        /// </summary>
        private string ResolveDiskCacheFileName()
        {
            var cacheDir = new DirectoryInfo(loader.GetResolvedDiskCacheDirectory());
            cacheDir.Create();

            var matchingFiles = new List<FileInfo>();

            foreach (var file in cacheDir.EnumerateFiles())
            {
                if (file.Name.StartsWith(cacheKey))
                    matchingFiles.Add(file);
            }

            // Newest is chosen by creation time, so a freshly written entry shadows older ones
            // that share the key.
            var newestFile = matchingFiles.OrderByDescending(i => i.CreationTimeUtc).FirstOrDefault();

            // The rest need deleting...
            PurgeOldCachedFiles(matchingFiles.Skip(1));

            return newestFile?.FullName ?? Path.Combine(cacheDir.FullName, cacheKey);
        }

        private void PurgeOldCachedFiles(IEnumerable<FileInfo> files)
        {
            // Deletion runs in the background without being awaited; each failure is only logged
            // and does not affect the load.
            Task.Run(() =>
            {
                foreach (var file in files)
                {
                    try
                    {
                        File.Delete(file.FullName);
                    }
                    catch (Exception ex)
                    {
                        Log.LogWarning(ex, "Failed to delete old disk-cached file.");
                    }
                }
            });
        }

        /// <summary>
        /// Splits the file name on hyphens and deserialises the second segment. For example,
        /// "&lt;key&gt;-&lt;serialised&gt;" passes "&lt;serialised&gt;". Any hyphen inside the
        /// serialised text would cut it short at that point.
        /// </summary>
        private CacheControl ParseCacheControlFromFileName(string filename)
        {
            var parts = Path.GetFileName(filename).Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);

            // A bare key name, as returned when no file matched, has one part and falls to the
            // default below.
            if (parts.Length > 1)
                return CacheControl.Deserialise(parts[1]);

            // Default to 7 days if no cache-control passed... Don't just assume the file is still good. Who knows how
            //  old it is.
            return new CacheControl { Expires = DateTimeOffset.Now.AddDays(7) };
        }

        private void AddToMemoryCache(
            Stopwatch stopwatch,
            string cacheKey, TImage image, CacheControl cacheControl)
        {
            // Does nothing when the memory cache is disabled, so callers need not check the option
            // themselves.
            if (loader.Options.MemoryCacheEnabled)
            {
                loader.MemoryCache.Put(cacheKey, new MemoryCacheItem<TImage>(image, cacheControl));
                // The size comes from the loader's own measure of the image, not from the PNG
                // data.
                LogMessage("Added " + loader.GetByteSize(image) +
                           $" bytes to memory cache. Elapsed: {stopwatch.ElapsedMilliseconds}ms");
            }
        }

        private async Task AddToDiskCacheAsync(
            Stopwatch stopwatch,
            string cacheFile, PngDataStream data, CacheControl cacheControl, CancellationToken cancellationToken)
        {
            if (loader.Options.DiskCacheEnabled)
            {
                LogMessage("Adding to disk cache...");

                // Bytes go to a temporary file first and are then moved into place, so a
                // half-written file never appears under a cache name.
                string tempFile = Path.GetTempFileName();
                var size = 0;

                // The stream was read by image creation, so it is rewound before copying.
                data.Position = 0;
                using (var fileStream = File.OpenWrite(Path.Combine(tempFile)))
                {
                    await data.CopyToAsync(fileStream, 4096, cancellationToken);
                    // The length is cast to int, so the logged size only fits files below 2 GiB.
                    size = (int)fileStream.Length;
                }

                // The first 32 characters are the MD5 key. Any older suffix is dropped, and the
                // current cache control is appended after a hyphen, matching what
                // ParseCacheControlFromFileName expects.
                string filename = Path.Combine(
                    Path.GetDirectoryName(cacheFile),
                    Path.GetFileName(cacheFile).Substring(0, 32) + "-" + cacheControl.Serialise());

                // An existing file with the same full name is overwritten. A file with a different
                // suffix is left alone until a later ResolveDiskCacheFileName call purges it.
                File.Move(tempFile, filename, true);

                LogMessage("Added " + size + $" bytes to disk cache. Elapsed: {stopwatch.ElapsedMilliseconds}ms");

                // Rewinds the data again so the caller gets the stream back at its start.
                data.Position = 0;
            }
        }
    }
}
