/*
 * Runs the app's DataProvider with a real API client against a local API server, which each test
 * instance starts on a free loopback port, with a fresh temporary folder as the cache. Tests stop
 * the server partway to push the provider onto its fallbacks. The first fallback is the
 * AppData.json stashed in the cache folder, then bundled app data handed to TestEnvironment. When
 * neither exists, an AppException is thrown. Cache writes are polled for with SpinWait, because
 * the tests allow them to land after GetAppDataAsync returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CultureWalks.ApiServer;
using LorroLin.CultureWalks.API.Client;
using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App;
using LorroLin.CultureWalks.App.Services;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using Xunit;

namespace CultureWalks.Tests.Data
{
    /// <summary>
    /// The app's data provider with a real API client against the API stand-in.
    /// </summary>
    public sealed class DataProviderTests : IDisposable
    {
        /// <summary>
        /// Each instance gets its own folder, named with a GUID so that runs never share cache
        /// files. Dispose deletes the folder recursively.
        /// </summary>
        readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "culturewalks-data-" + Guid.NewGuid().ToString("N"))).FullName;
        /// <summary>
        /// A free port per instance lets each test start its own server without clashing with
        /// another.
        /// </summary>
        readonly int port = Support.LoopbackHttpServer.FreePort();
        ApiServer.ApiServer server;

        public DataProviderTests()
        {
            server = new ApiServer.ApiServer(port, ApiServer.ApiServer.DefaultDataFolder).Start();
        }

        public void Dispose()
        {
            // The null check covers tests that have already stopped the server through StopServer.
            server?.Dispose();
            Directory.Delete(folder, true);
        }

        void StopServer()
        {
            server.Dispose();
            // Nulling the field keeps Dispose from disposing the server a second time.
            server = null;
        }

        (DataProvider provider, TestEnvironment environment, APIClient client) NewProvider(string bundledAppData = null)
        {
            // Each call builds a fresh environment, client and provider over the same folder. A
            // later provider therefore sees only what an earlier one wrote to disk, not its
            // in-memory state.
            var environment = new TestEnvironment(folder, bundledAppData);
            var client = new APIClient(Options.Create(new APIClientOptions { BaseUrl = new Uri($"http://127.0.0.1:{port}/"), ClientType = ClientTypes.mobile }), NullLogger<APIClient>.Instance);
            return (new DataProvider(NullLogger<DataProvider>.Instance, environment, client), environment, client);
        }

        string CacheFile => Path.Combine(folder, "AppData.json");

        [Fact]
        public async Task AppDataComesFromTheApiAndIsStashed()
        {
            var (provider, _, _) = NewProvider();

            var appData = await provider.GetAppDataAsync();

            Assert.Equal(3, appData.Tours.Length);
            Assert.Equal("History", provider.GetTourType(1).ShortName);
            // The cache file may be written after the call returns, so the test polls for up to
            // 5000 ms until the file exists and is non-empty.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(CacheFile) && new FileInfo(CacheFile).Length > 0, 5000));
        }

        [Fact]
        public async Task WithTheApiDownTheCachedDataIsUsed()
        {
            await NewProvider().provider.GetAppDataAsync();
            Assert.True(SpinWait.SpinUntil(() => File.Exists(CacheFile) && new FileInfo(CacheFile).Length > 0, 5000));
            // With the server gone, the next provider can only get the data from the cache file
            // written above.
            StopServer();

            var appData = await NewProvider().provider.GetAppDataAsync();

            Assert.Equal("Harbour Stories", appData.Tours[0].Name);
        }

        [Fact]
        public async Task WithNoCacheTheBundledDataIsCopiedAndUsed()
        {
            StopServer();
            // The bundled copy is the server's own data with one tour renamed, so its use can be
            // told apart from an API response.
            var bundled = File.ReadAllText(Path.Combine(ApiServer.ApiServer.DefaultDataFolder, "appdata.json")).Replace("Harbour Stories", "Bundled Harbour");

            var appData = await NewProvider(bundled).provider.GetAppDataAsync();

            Assert.Equal("Bundled Harbour", appData.Tours[0].Name);
            // The bundled data must also be written into the cache file.
            Assert.Contains("Bundled Harbour", File.ReadAllText(CacheFile));
        }

        [Fact]
        public async Task WithNothingToLoadAnAppExceptionIsThrown()
        {
            StopServer();

            await Assert.ThrowsAsync<AppException>(() => NewProvider().provider.GetAppDataAsync());
        }

        [Fact]
        public async Task DebugModeAsksForTheDebugData()
        {
            var (provider, environment, _) = NewProvider();
            // Settings is the concrete TestSettings, so the flag can be set after the provider is
            // built; the assertion expects the next request to honour it.
            environment.Settings.DebugModeEnabled = true;

            var appData = await provider.GetAppDataAsync();

            Assert.Contains(appData.Tours, t => t.Name == "Debug Walk");
        }

        [Fact]
        public async Task DistanceToTheNextStopIsInMetresAndNoneAfterTheLast()
        {
            var (provider, _, _) = NewProvider();
            var appData = await provider.GetAppDataAsync();
            var stops = appData.Tours[0].PointsOfInterest.Select(s => appData.PointsOfInterest.Single(p => p.Id == s.PointOfInterestId)).ToArray();

            // The range 370 to 390 allows for rounding in the distance between the first two stops
            // of the first tour. The last stop has no next stop and gives -1.
            Assert.InRange(provider.GetDistanceToNextPointOfInterest(stops, stops[0]), 370, 390);
            Assert.Equal(-1, provider.GetDistanceToNextPointOfInterest(stops, stops[^1]));
        }

        [Fact]
        public async Task ImageShareAndAudioUrlsAreServed()
        {
            var (provider, _, _) = NewProvider();
            var appData = await provider.GetAppDataAsync();
            using var http = new System.Net.Http.HttpClient();

            // The image options go into the URL, and the crop must produce exactly 60 by 40
            // pixels.
            var imageUrl = provider.GetPointOfInterestImageUrl(appData.PointsOfInterest[0], 1, new ImageOptions { Width = 60, Height = 40, ResizeMode = ImageResizeMode.Crop });
            var image = SkiaSharp.SKBitmap.Decode(await http.GetByteArrayAsync(imageUrl));
            var share = await http.GetStringAsync(provider.GetTourShareUrl(appData.Tours[1]));
            var audio = await http.GetByteArrayAsync(provider.GetPointOfInterestAudioUrl(appData.PointsOfInterest[0]));

            Assert.Equal((60, 40), (image.Width, image.Height));
            Assert.Contains("Laneway Art", share);
            // The audio is checked only by its first four bytes, the RIFF header that WAV data
            // starts with.
            Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(audio, 0, 4));
            // A null image still yields a URL, one that ends in /images/0.
            Assert.EndsWith("/images/0", provider.GetImageUrl(null, new ImageOptions()));
        }

        [Fact]
        public async Task DirectionsAreLoadedOncePerWalkAndReadFromTheCache()
        {
            var (provider, environment, _) = NewProvider();
            // Before any load, the cached directions for walk 11 are empty rather than null.
            Assert.Empty(provider.GetCachedTourDirectionsAsync(11));

            var directions = await provider.LoadTourDirectionsAsync(11);
            StopServer();
            // The second load runs with the server stopped. It can succeed only from the
            // provider's in-memory cache, and must return the very same list.
            var again = await provider.LoadTourDirectionsAsync(11);

            Assert.Equal(new[] { 102, 104 }, directions.Select(d => d.DestinationPointOfInterestId));
            Assert.Equal("Head south along the quay for 200 m", directions[0].Instructions[0]);
            Assert.Same(directions, again);
            Assert.Same(directions, provider.GetCachedTourDirectionsAsync(11));
            // Walk 12 was never loaded, so with the server down its load must fail.
            await Assert.ThrowsAnyAsync<Exception>(() => provider.LoadTourDirectionsAsync(12));
        }
    }
}
