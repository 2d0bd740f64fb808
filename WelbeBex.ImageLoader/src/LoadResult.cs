using System;

namespace WelbeBex.ImageLoader
{
    /// <summary>
    /// Unknown is the source of a load that gave no image.
    /// </summary>
    public enum LoadSource
    {
        Unknown,
        MemoryCache,
        DiskCache,
        Origin,
    }

    public class LoadResult<T>
    {
        public T Image { get; set; }
        public LoadSource Source { get; set; }
        public bool Cancelled { get; set; }
        public Exception Error { get; set; }
    }
}
