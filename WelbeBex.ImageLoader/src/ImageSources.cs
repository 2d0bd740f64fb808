/*
 * Image sources give the loader raw image data together with how long it may be cached, and a
 * CacheDescription that forms part of the cache key. UriImageSource fetches its data with a GET
 * request through one HttpClient shared by all instances, adding the caller's headers to the
 * request. The response body is read into memory, and the expiry comes from the response headers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace WelbeBex.ImageLoader
{
    public interface IImageSource
    {
        /// <summary>
        /// Part of the cache key: sources with the same description share cached images.
        /// </summary>
        string CacheDescription { get; }

        Task<ImageDataResult> GetImageDataAsync(CancellationToken cancellationToken);
    }

    public class ImageDataResult
    {
        public ImageDataResult(PngDataStream imageStream, CacheControl cacheControl)
        {
            ImageStream = imageStream;
            CacheControl = cacheControl;
        }

        public PngDataStream ImageStream { get; }
        public CacheControl CacheControl { get; }
    }

    /// <summary>
    /// An image fetched over HTTP with the given request headers. The response's Cache-Control
    /// max-age or Expires header says how long it may be cached; without either, 7 days.
    /// </summary>
    public class UriImageSource : IImageSource
    {
        /// <summary>
        /// One client for every source, so connections are reused instead of opened for each image.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();

        public UriImageSource(Uri uri, IDictionary<string, string> headers)
        {
            Uri = uri;
            // A null dictionary becomes an empty one, so CacheDescription and the request loop
            // need no null checks.
            Headers = headers ?? new Dictionary<string, string>();
        }

        public UriImageSource(string url, Dictionary<string, string> headers) : this(new Uri(url), headers)
        {
        }

        public Uri Uri { get; }

        public IDictionary<string, string> Headers { get; }

        /// <summary>
        /// Headers are sorted by key, so the same headers given in any order produce the same key,
        /// for example the uri followed by " Accept: image/png".
        /// </summary>
        public string CacheDescription => Uri + string.Concat(Headers.OrderBy(h => h.Key).Select(h => $" {h.Key}: {h.Value}"));

        public async Task<ImageDataResult> GetImageDataAsync(CancellationToken cancellationToken)
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, Uri);
            // TryAddWithoutValidation returns false rather than throwing when a header cannot be
            // added to the request headers, so such a header is silently left out.
            foreach (var header in Headers)
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);

            using var response = await httpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
            // An error status throws an HttpRequestException, so no image is built from an error
            // body.
            response.EnsureSuccessStatusCode();

            // The whole body is buffered in memory, so the stream is independent of the response
            // that is disposed when the method returns.
            var data = new MemoryStream(await response.Content.ReadAsByteArrayAsync(cancellationToken).ConfigureAwait(false));
            // max-age takes priority over Expires: max-age=3600 expires an hour from now whatever
            // Expires says.
            var expires = response.Headers.CacheControl?.MaxAge is TimeSpan maxAge
                ? DateTimeOffset.Now + maxAge
                : response.Content.Headers.Expires ?? DateTimeOffset.Now.AddDays(7);
            // The buffered data and its computed expiry are handed back together in one result.
            return new ImageDataResult(new PngDataStream(data), new CacheControl { Expires = expires });
        }
    }
}
