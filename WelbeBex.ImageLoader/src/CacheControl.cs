using System;
using System.Globalization;

namespace WelbeBex.ImageLoader
{
    /// <summary>
    /// When a cached image expires. It is serialised into cache file names as the expiry in Unix
    /// seconds, which holds no '-'. No expiry means the image stays valid.
    /// </summary>
    public class CacheControl
    {
        public DateTimeOffset? Expires { get; set; }

        public bool IsValid() => Expires == null || Expires > DateTimeOffset.Now;

        public string Serialise() => Expires?.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture) ?? "";

        public static CacheControl Deserialise(string serialised)
            => new CacheControl { Expires = DateTimeOffset.FromUnixTimeSeconds(long.Parse(serialised, CultureInfo.InvariantCulture)) };
    }

    public class MemoryCacheItem<T>
    {
        public MemoryCacheItem(T image, CacheControl cacheControl)
        {
            Image = image;
            CacheControl = cacheControl;
        }

        public T Image { get; }
        public CacheControl CacheControl { get; }
    }
}
