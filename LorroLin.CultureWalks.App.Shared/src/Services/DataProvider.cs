/*
 * Loads and holds the app's shared data set, and builds image, audio, share and direction lookups
 * on top of it. App data is fetched from the API when missing or older than a day. If that fails,
 * it falls back to a JSON copy in the cache directory, or to a copy bundled with the app when no
 * cached copy exists. The helpers that read AppData assume GetAppDataAsync has already succeeded.
 * Directions are fetched per tour and kept in memory for the life of the instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using LorroLin.CultureWalks.API.Client;
using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App.Services;
using WelbeBex.JsonRpc;
using Microsoft.Extensions.Logging;

namespace LorroLin.CultureWalks.App.Services
{
    public class DataProvider
    {
        public DataProvider(
            ILogger<DataProvider> log,
            IEnvironment environment,
            APIClient apiClient)
        {
            Log = log;
            Environment = environment;
            APIClient = apiClient;
        }

        private ILogger Log { get; }
        private IEnvironment Environment { get; }
        private APIClient APIClient { get; }

        #region App data

        public AppData? AppData { get; private set; } = null;

        /// <summary>
        /// Allows one loader at a time, so concurrent callers wait and then reuse the data the
        /// first one fetched instead of each calling the API.
        /// </summary>
        private readonly SemaphoreSlim appDataLoadingSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Set only after a successful API load; MinValue forces the first call to load.
        /// </summary>
        private DateTimeOffset appDataLastFullRefresh = DateTimeOffset.MinValue;

        /// <summary>
        /// Writes the data as JSON to the given path so a later failed API load can read it back;
        /// any failure is logged as a warning and never reaches the caller.
        /// </summary>
        internal void StashAppData(AppData appData, string filePath)
        {
            try
            {
                Log.Info("Stashing app data for future offline fallback...");
                var json = JsonSerializer.Serialize(appData);
                File.WriteAllText(filePath, json);
                Log.Info("Stashed app data successfully.");
            }
            catch (Exception ex)
            {
                Log.Warning(
                    "Failed to stash app data for future offline fallback. This is not fatal, but should be looked into.",
                    ex);
            }
        }

        public async Task<AppData> GetAppDataAsync(CancellationToken cancellationToken = default)
        {
            await appDataLoadingSemaphore.WaitAsync();

            // Reloads when nothing is loaded or the last API success is over 24 hours old, e.g. a
            // refresh at 09:00 yesterday is stale at 10:00 today. A fallback load does not set the
            // timestamp, so the next call tries the API again.
            if (AppData == null || appDataLastFullRefresh < DateTimeOffset.Now.AddDays(-1))
            {
                var fallbackFile = Path.Combine(Environment.CacheDirectory.LocalPath, "AppData.json");

                try
                {
                    Log.Info("Loading app data from API...");

                    AppData apiAppData;
                    // Debug mode requests the alternate endpoint with debug data included.
                    if (Environment.Settings.DebugModeEnabled)
                    {
                        apiAppData = await APIClient
                            .GetAppData2Async(addDebugData: true, new RequestContext { CancellationToken = cancellationToken });
                    }
                    else
                    {
                        apiAppData = await APIClient
                            .GetAppDataAsync(new RequestContext { CancellationToken = cancellationToken });
                    }

                    // A cancellation that arrives after the response is discarded before it
                    // replaces the current data.
                    cancellationToken.ThrowIfCancellationRequested();

                    AppData = apiAppData;
                    appDataLastFullRefresh = DateTimeOffset.Now;

                    // Stashing runs on the thread pool without being awaited, so writing the disk
                    // copy does not delay the caller.
                    _ = Task.Run(() => StashAppData(apiAppData, fallbackFile));
                }
                catch (Exception apiLoadException)
                {
                    Log.Warning(
                        "App data API load failed. Attempting fallback to previously loaded version...",
                        apiLoadException);

                    // Without a disk copy, the bundled asset is first copied to the cache path, so
                    // the single read below serves both cases.
                    if (!File.Exists(fallbackFile))
                    {
                        try
                        {
                            Log.Warning(
                                "App data cached load failed. Attempting fallback to bundled version...",
                                apiLoadException);

                            await using var sourceFile = Environment.OpenBundledAsset(@"Assets/AppData.json");
                            await using var fallbackFileStream = File.OpenWrite(fallbackFile);
                            await sourceFile.CopyToAsync(fallbackFileStream);
                        }
                        catch (Exception sourceLoadException)
                        {
                            Log.Warning("App data bundled load failed. This is fatal.", sourceLoadException);
                            // The thrown exception carries the fallback path as its message and
                            // the original failure as its inner exception.
                            throw new AppException(fallbackFile, sourceLoadException);
                        }
                    }

                    try
                    {
                        Log.Info("Attempting to load app data from fallback version...");

                        var appData = JsonSerializer
                            .Deserialize<AppData?>(await File.ReadAllTextAsync(fallbackFile));

                        AppData = appData;

                        Log.Info("Loaded app data from fallback version.");
                    }
                    catch (Exception fallbackException)
                    {
                        Log.Error("App data fallback version failed to load.", fallbackException);
                        throw new AppException(fallbackFile, fallbackException);
                    }
                }
                finally
                {
                    // Released in finally on the load path and in the else branch otherwise, so
                    // each wait is matched by exactly one release even when an exception is
                    // thrown.
                    appDataLoadingSemaphore.Release();
                }
            }
            else
            {
                appDataLoadingSemaphore.Release();
            }

            return AppData!;
        }

        /// <summary>
        /// Requires loaded data; First throws InvalidOperationException when no tour type has the
        /// id.
        /// </summary>
        public TourType GetTourType(int tourTypeId) => AppData!.TourTypes.First(i => i.Id == tourTypeId);

        #endregion

        #region Helpers

        public string GetTourImageUrl(Tour tour, ImageOptions options)
        {
            var image = AppData!.Images.FirstOrDefault(i => i.Id == tour.ImageId);
            return GetImageUrl(image, options);
        }

        public string GetTourShareUrl(Tour tour) => APIClient.GetTourShareUrl(tour.Id).AbsoluteUri;

        public string GetPointOfInterestImageUrl(PointOfInterest pointOfInterest, int imageIndex,
            ImageOptions options)
        {
            // ElementAtOrDefault yields 0 for an index past the end of ImageIds, and that 0 is
            // then compared against image ids like any other id.
            var image = AppData!.Images.FirstOrDefault(i => i.Id == pointOfInterest.ImageIds.ElementAtOrDefault(imageIndex));
            return GetImageUrl(image, options);
        }

        /// <summary>
        /// Returns -1 when the current point is the array's last element by reference; otherwise it
        /// locates the current point by id and measures to the one after it.
        /// </summary>
        public double GetDistanceToNextPointOfInterest(PointOfInterest[] tourPointsOfInterest, PointOfInterest currentPointOfInterest)
        {
            if (currentPointOfInterest == tourPointsOfInterest.Last())
                return -1;

            var currentIndex = Array.FindIndex(tourPointsOfInterest, i => i.Id == currentPointOfInterest.Id);
            var nextPointOfInterest = tourPointsOfInterest[currentIndex + 1];
            return new GeoCoordinate(currentPointOfInterest.Latitude, currentPointOfInterest.Longitude).DistanceTo(
                new GeoCoordinate(nextPointOfInterest.Latitude, nextPointOfInterest.Longitude));
        }

        public Uri GetPointOfInterestAudioUrl(PointOfInterest pointOfInterest)
            => APIClient.GetPointOfInterestAudioUrl(pointOfInterest);

        /// <summary>
        /// Keyed by tour id; entries are never removed.
        /// </summary>
        private readonly Dictionary<int, TourPointOfInterestDirections[]> directionsCache =
            new Dictionary<int, TourPointOfInterestDirections[]>();

        public async Task<TourPointOfInterestDirections[]> LoadTourDirectionsAsync(int tourId)
        {
            if (directionsCache.TryGetValue(tourId, out var directions))
                return directions;

            // A null response is stored as an empty array, so this instance does not request that
            // tour again.
            directions =
                await APIClient.GetDirectionsForTourAsync(tourId, Environment.UsesMetricUnits, null) ??
                Array.Empty<TourPointOfInterestDirections>();

            directionsCache[tourId] = directions;

            return directions;
        }

        /// <summary>
        /// Reads only the cache and never calls the API, returning an empty array for tours not yet
        /// loaded.
        /// </summary>
        public TourPointOfInterestDirections[] GetCachedTourDirectionsAsync(int tourId)
        {
            directionsCache.TryGetValue(tourId, out var directions);
            return directions ?? Array.Empty<TourPointOfInterestDirections>();
        }

        public string GetImageUrl(Image image, ImageOptions options)
            => APIClient.GetImageUrl(image, options).AbsoluteUri;

        #endregion
    }
}
