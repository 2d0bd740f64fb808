/*
 * Talks to the walks API by posting JSON-RPC 2.0 requests to the base URL through one HttpClient
 * that all instances share. CallAsync builds each request with a fresh id, logs both the request
 * and the reply at the configured level, and sends a client-type header. It fails on an HTTP error
 * status, throws on a JSON-RPC error object, and otherwise deserializes the result into the
 * requested type. The public data methods each name one remote method and its parameters. The URL
 * helpers build plain GET URLs under the same base without making any request.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using LorroLin.CultureWalks.API.Models;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using WelbeBex.JsonRpc;

namespace LorroLin.CultureWalks.API.Client
{
    /// <summary>
    /// Read once through IOptions when the client is constructed. Later changes to the options
    /// object still show, because the client keeps a reference to the same instance.
    /// </summary>
    public class APIClientOptions
    {
        public Uri BaseUrl { get; set; } = new Uri("http://localhost/");
        public ClientTypes ClientType { get; set; }

        /// <summary>
        /// The level requests and responses are logged at; None logs nothing.
        /// </summary>
        public LogLevel MessageLogLevel { get; set; } = LogLevel.None;
    }

    /// <summary>
    /// The culture walks API: data calls are JSON-RPC 2.0 requests posted to the base URL, and
    /// images, audio and share pages are plain URLs under it.
    /// </summary>
    public class APIClient
    {
        /// <summary>
        /// Static, so every client instance shares one connection pool.
        /// </summary>
        static readonly HttpClient httpClient = new HttpClient();
        /// <summary>
        /// Starts at 0, so the first request gets id 1. Interlocked gives concurrent calls distinct
        /// ids.
        /// </summary>
        int nextRequestId;

        public APIClient(IOptions<APIClientOptions> options, ILogger<APIClient> logger)
        {
            Options = options.Value;
            Log = logger;
        }

        APIClientOptions Options { get; }
        ILogger Log { get; }

        Uri Url(string relative) => new Uri(new Uri(Options.BaseUrl.AbsoluteUri.TrimEnd('/') + "/"), relative);

        async Task<T> CallAsync<T>(string method, JsonObject parameters, RequestContext? context)
        {
            var request = new JsonObject
            {
                ["jsonrpc"] = "2.0",
                ["method"] = method,
                ["params"] = parameters,
                ["id"] = Interlocked.Increment(ref nextRequestId),
            }.ToJsonString();
            Log.Log(Options.MessageLogLevel, "API request: {Request}", request);

            // Every call is posted to the base URL itself; the method name travels only in the
            // body.
            using var message = new HttpRequestMessage(HttpMethod.Post, Options.BaseUrl) { Content = new StringContent(request, Encoding.UTF8, "application/json") };
            // The header value is the enum member's name, such as Android.
            message.Headers.Add("X-Client-Type", Options.ClientType.ToString());
            // With no context, the request uses the default token and cannot be cancelled.
            using var response = await httpClient.SendAsync(message, context?.CancellationToken ?? default).ConfigureAwait(false);
            // The body is read before the status check, so error responses are logged too.
            var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            Log.Log(Options.MessageLogLevel, "API response {Status}: {Response}", (int)response.StatusCode, body);
            response.EnsureSuccessStatusCode();

            // JSON that parses to something other than an object, such as an array or null, is
            // rejected here. Text that is not valid JSON makes Parse throw.
            var reply = JsonNode.Parse(body) as JsonObject ?? throw new InvalidOperationException($"{method}: the API's reply is no JSON-RPC response.");
            // An error object wins even if a result is also present. Its message and code go into
            // the exception text.
            if (reply["error"] is JsonObject error)
                throw new InvalidOperationException($"{method}: {(string?)error["message"]} ({(int?)error["code"]})");
            // The default serializer options match property names case-sensitively, so the result
            // must use the models' names exactly as declared.
            return reply["result"].Deserialize<T>()!;
        }

        public Task<AppData> GetAppDataAsync(RequestContext? context = null)
            => CallAsync<AppData>("GetAppData", new JsonObject(), context);

        public Task<AppData> GetAppData2Async(bool addDebugData, RequestContext? context = null)
            => CallAsync<AppData>("GetAppData2", new JsonObject { ["addDebugData"] = addDebugData }, context);

        public Task<TourPointOfInterestDirections[]?> GetDirectionsForTourAsync(int tourId, bool useMetricUnits, RequestContext? context = null)
            => CallAsync<TourPointOfInterestDirections[]?>("GetDirectionsForTour", new JsonObject { ["tourId"] = tourId, ["useMetricUnits"] = useMetricUnits }, context);

        /// <summary>
        /// For example, tour 7 gives walks/7 under the base URL.
        /// </summary>
        public Uri GetTourShareUrl(int tourId) => Url($"walks/{tourId}");

        /// <summary>
        /// The filename is escaped so that spaces or slashes stay inside one path segment. A null
        /// filename gives audio/ with nothing after it.
        /// </summary>
        public Uri GetPointOfInterestAudioUrl(PointOfInterest pointOfInterest) => Url("audio/" + Uri.EscapeDataString(pointOfInterest.AudioFilename ?? ""));

        /// <summary>
        /// With no size in the options, the image as uploaded; with no image, one the API doesn't
        /// have (id 0).
        /// </summary>
        public Uri GetImageUrl(Image? image, ImageOptions options)
        {
            // For example, image 12 with width 300, height 0 and Crop gives
            // images/12?width=300&height=0&mode=Crop. If either dimension is positive, both are
            // sent; otherwise only the path is used.
            var path = $"images/{image?.Id ?? 0}";
            return options.Width > 0 || options.Height > 0
                ? Url($"{path}?width={options.Width}&height={options.Height}&mode={options.ResizeMode}")
                : Url(path);
        }
    }
}
