/*
 * Runs the image loader against a local HTTP server and checks four things: which source each
 * result came from (origin, memory cache or disk cache), how process steps change both the pixels
 * and the cache key, expiry, and how failures, shared requests and cancellation behave. It also
 * checks loading into an ImageView. Each test instance gets its own server with /photo.png mapped
 * to a 40x20 PNG, red on the left and blue on the right. Each instance also gets a unique loader
 * identifier, and loaders that share an identifier share a disk cache. The server's per-path
 * request count is how each test proves whether the network was used.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using CultureWalks.Tests.Graphics;
using CultureWalks.Tests.Support;
using Microsoft.Extensions.Logging.Abstractions;
using WelbeBex.Graphics;
using WelbeBex.ImageLoader;
using Xunit;
using Loader = WelbeBex.ImageLoader.ImageLoader;

namespace CultureWalks.Tests.ImageLoader
{
    public sealed class ImageLoaderTests : IDisposable
    {
        readonly LoopbackHttpServer server = new LoopbackHttpServer();
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens. This keeps the disk cache of one
        /// test instance apart from every other.
        /// </summary>
        readonly string identifier = "ImageLoaderTests" + Guid.NewGuid().ToString("N");

        public ImageLoaderTests()
        {
            server.Map("/photo.png", Png(TestBitmaps.RedBlue(40, 20)));
        }

        static byte[] Png(Bitmap bitmap)
        {
            using var stream = new MemoryStream();
            bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
            return stream.ToArray();
        }

        /// <summary>
        /// Turning the memory cache off lets a new loader show whether a result came from the disk
        /// cache shared through the identifier.
        /// </summary>
        Loader NewLoader(bool memoryCache = true) => new Loader(NullLogger.Instance, new ImageLoaderOptions { Identifier = identifier, MemoryCacheEnabled = memoryCache });

        /// <summary>
        /// BaseUrl already ends with a slash, so the path's leading slash is trimmed to avoid "//".
        /// </summary>
        string Url(string path) => server.BaseUrl + path.TrimStart('/');

        public void Dispose()
        {
            server.Dispose();
            // A new loader with the same identifier reaches the same disk cache, so this removes
            // whatever the test stored.
            NewLoader().PurgeDiskCache();
        }

        [Fact]
        public async Task LoadsFromTheOriginThenFromTheCaches()
        {
            var loader = NewLoader();

            var first = await loader.Load(Url("/photo.png")).ExecuteAsync();
            var second = await loader.Load(Url("/photo.png")).ExecuteAsync();
            // The first two loads share one loader and its memory cache. The third loader has no
            // memory cache, so it can only be served from disk.
            var fromDisk = await NewLoader(memoryCache: false).Load(Url("/photo.png")).ExecuteAsync();

            Assert.Equal(LoadSource.Origin, first.Source);
            Assert.Equal((40, 20), (first.Image.Width, first.Image.Height));
            // x 5 falls in the red left half (columns 0 to 19). x 35 further down falls in the
            // blue right half.
            Assert.Equal(TestBitmaps.Red, first.Image.GetPixel(5, 10));
            Assert.Equal(LoadSource.MemoryCache, second.Source);
            // A memory-cache hit hands back the same bitmap object, not a copy decoded again.
            Assert.Same(first.Image, second.Image);
            Assert.Equal(LoadSource.DiskCache, fromDisk.Source);
            Assert.Equal(TestBitmaps.Blue, fromDisk.Image.GetPixel(35, 10));
            // The memory hit and the disk hit both avoided the network, so only the first load
            // reached the server.
            Assert.Equal(1, server.RequestCount("/photo.png"));
        }

        [Fact]
        public async Task ProcessStepsChangeThePixelsAndTheCacheKey()
        {
            var loader = NewLoader();
            // Colour 0 makes Solid skip the fill, so the PNG is 20x20 of fully transparent pixels.
            server.Map("/hole.png", Png(TestBitmaps.Solid(20, 20, 0)));

            // Exact mode forces 10x10 even though the source is 40x20.
            var resized = await loader.Load(Url("/photo.png")).Resize(new XResizeOptions { Width = 10, Height = 10, Mode = XResizeMode.Exact }).ExecuteAsync();
            var filled = await loader.Load(Url("/hole.png")).FillBackground(XColour.FromArgb(TestBitmaps.Blue)).ExecuteAsync();
            var plain = await loader.Load(Url("/photo.png")).ExecuteAsync();

            Assert.Equal((10, 10), (resized.Image.Width, resized.Image.Height));
            // The blue background shows through where the image was transparent.
            Assert.Equal(TestBitmaps.Blue, filled.Image.GetPixel(10, 10));
            // The plain load misses the cache because the resized result was stored under a
            // different key. That makes two origin requests for /photo.png.
            Assert.Equal(LoadSource.Origin, plain.Source);
            Assert.Equal((40, 20), (plain.Image.Width, plain.Image.Height));
            Assert.Equal(2, server.RequestCount("/photo.png"));
        }

        [Fact]
        public async Task AnExpiredImageIsLoadedAgain()
        {
            // Expires is already one minute in the past when the entry is stored.
            var expired = new CacheControl { Expires = DateTimeOffset.Now.AddMinutes(-1) };
            await NewLoader().Load(Url("/photo.png")).SetCacheControl(expired).ExecuteAsync();

            // The new loader has an empty memory cache, and the disk entry it finds has expired,
            // so it goes back to the origin.
            var again = await NewLoader().Load(Url("/photo.png")).ExecuteAsync();

            Assert.Equal(LoadSource.Origin, again.Source);
            Assert.Equal(2, server.RequestCount("/photo.png"));
        }

        [Fact]
        public async Task FailuresComeBackAsErrors()
        {
            // Three bytes are served with status 200 but cannot be decoded as an image.
            server.Map("/broken.png", new byte[] { 1, 2, 3 });

            // /missing.png has no route, so the server answers 404. Both failures come back on the
            // result with a null Image instead of throwing.
            var missing = await NewLoader().Load(Url("/missing.png")).ExecuteAsync();
            var broken = await NewLoader().Load(Url("/broken.png")).ExecuteAsync();

            Assert.Null(missing.Image);
            Assert.NotNull(missing.Error);
            Assert.Null(broken.Image);
            Assert.NotNull(broken.Error);
        }

        [Fact]
        public async Task ConcurrentLoadsOfOneKeyShareOneRequest()
        {
            // The 300 ms delay keeps the first request in flight when the second load starts 50 ms
            // later, so the second can join it.
            server.Delay = TimeSpan.FromMilliseconds(300);
            var loader = NewLoader();

            var first = loader.Load(Url("/photo.png")).ExecuteAsync();
            await Task.Delay(50);
            var second = loader.Load(Url("/photo.png")).ExecuteAsync();
            var results = await Task.WhenAll(first, second);

            Assert.All(results, r => Assert.NotNull(r.Image));
            Assert.Equal(1, server.RequestCount("/photo.png"));

            // A shared load that its first caller cancels is started again for the second one.
            using var cancel = new CancellationTokenSource(100);
            // The query gives a different cache key from the earlier loads. The token cancels at
            // 100 ms, while the server is still holding the request.
            var dropped = loader.Load(Url("/photo.png?late")).ExecuteAsync(cancel.Token);
            await Task.Delay(50);
            var kept = await loader.Load(Url("/photo.png?late")).ExecuteAsync();

            // The cancelled caller sees Cancelled instead of an error.
            Assert.True((await dropped).Cancelled);
            Assert.NotNull(kept.Image);
        }

        [Fact]
        public async Task LoadIntoAViewWaitsForItsSizeAndShowsThePlaceholderFirst()
        {
            // The view is wrapped around a null base context. Its size stays 0x0 until Layout is
            // called.
            var view = new ImageView(new Android.Content.ContextWrapper(null));
            var placeholder = TestBitmaps.Solid(4, 4, TestBitmaps.White);
            var requestedSize = (0, 0);

            // The callback is only called once the view has a size, and returns the source to load
            // at that size.
            var load = NewLoader().LoadIntoAsync(view, (width, height) =>
            {
                requestedSize = (width, height);
                return new UriImageSource(Url("/photo.png"), null);
            }, configuration => configuration.PlaceholderImage = placeholder);
            // No layout has happened yet, so the load is still waiting for the view's size.
            Assert.False(load.IsCompleted);
            view.Layout(0, 0, 30, 15);
            // The placeholder is set on the view before the image is awaited.
            Assert.Same(placeholder, ((BitmapDrawable)view.Drawable).Bitmap);
            var result = await load;

            // The size callback received the 30x15 that Layout gave the view.
            Assert.Equal((30, 15), requestedSize);
            Assert.Equal(LoadSource.Origin, result.Source);
            Assert.Same(result.Image, ((BitmapDrawable)view.Drawable).Bitmap);
        }
    }
}
