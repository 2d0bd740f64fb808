// Stand-in for the culture walks API server, which can't be had here. It listens on 127.0.0.1
// and answers what the app's API client asks for from a data folder: JSON-RPC calls for the app
// data (with the debug walks added on request) and a walk's directions (in metres or feet),
// images resized to the size and mode asked for, audio files, walk share pages and the info page.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SkiaSharp;

namespace CultureWalks.ApiServer
{
    public sealed class ApiServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string dataFolder;

        public ApiServer(int port, string dataFolder)
        {
            this.dataFolder = dataFolder;
            BaseUrl = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(BaseUrl);
        }

        public string BaseUrl { get; }

        public static string DefaultDataFolder => Path.Combine(AppContext.BaseDirectory, "api-data");

        public ApiServer Start()
        {
            listener.Start();
            _ = Task.Run(ServeAsync);
            return this;
        }

        public void Dispose() => listener.Close();

        async Task ServeAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var path = context.Request.Url.AbsolutePath.Trim('/');
                var (status, contentType, body) = context.Request.HttpMethod == "POST" ? Rpc(context.Request) : Get(path, context.Request);
                response.StatusCode = status;
                response.ContentType = contentType;
                response.OutputStream.Write(body);
            }
            catch (Exception e)
            {
                response.StatusCode = 500;
                response.OutputStream.Write(Encoding.UTF8.GetBytes(e.Message));
            }
            response.Close();
        }

        static (int, string, byte[]) Text(int status, string contentType, string text) => (status, contentType + "; charset=utf-8", Encoding.UTF8.GetBytes(text));

        static readonly (int, string, byte[]) NotFound = Text(404, "text/plain", "Not found");

        (int, string, byte[]) Get(string path, HttpListenerRequest request)
        {
            var parts = path.Split('/');
            switch (parts[0])
            {
                case "app-info.html":
                    return Text(200, "text/html", File.ReadAllText(Path.Combine(dataFolder, "app-info.html")));
                case "images" when parts.Length == 2 && int.TryParse(parts[1], out var imageId):
                    return Image(imageId, request);
                case "audio" when parts.Length == 2:
                    var audio = Path.Combine(dataFolder, "audio", Path.GetFileName(Uri.UnescapeDataString(parts[1])));
                    return File.Exists(audio) ? (200, "audio/wav", File.ReadAllBytes(audio)) : NotFound;
                case "walks" when parts.Length == 2 && int.TryParse(parts[1], out var tourId):
                    var tour = AppData(true)["Tours"].AsArray().FirstOrDefault(t => (int)t["Id"] == tourId);
                    return tour == null ? NotFound : Text(200, "text/html",
                        $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode((string)tour["Name"])}</title></head>" +
                        $"<body><h1>{WebUtility.HtmlEncode((string)tour["Name"])}</h1><p>{WebUtility.HtmlEncode((string)tour["Tagline"])}</p></body></html>");
                default:
                    return NotFound;
            }
        }

        /// <summary>
        /// The image, or with a width and height, resized to them: Crop covers the size and cuts
        /// off what spills over evenly; Fit fits inside it.
        /// </summary>
        (int, string, byte[]) Image(int id, HttpListenerRequest request)
        {
            var file = Path.Combine(dataFolder, "images", $"{id}.png");
            if (!File.Exists(file))
                return NotFound;
            int.TryParse(request.QueryString["width"], out var width);
            int.TryParse(request.QueryString["height"], out var height);
            if (width <= 0 && height <= 0)
                return (200, "image/png", File.ReadAllBytes(file));

            using var source = SKBitmap.Decode(file);
            width = width > 0 ? width : source.Width * height / source.Height;
            height = height > 0 ? height : source.Height * width / source.Width;
            var ratioX = (float)width / source.Width;
            var ratioY = (float)height / source.Height;
            var crop = !string.Equals(request.QueryString["mode"], "Fit", StringComparison.OrdinalIgnoreCase);
            var scale = crop ? Math.Max(ratioX, ratioY) : Math.Min(ratioX, ratioY);
            var (outWidth, outHeight) = crop ? (width, height) : ((int)Math.Round(source.Width * scale), (int)Math.Round(source.Height * scale));
            using var resized = new SKBitmap(outWidth, outHeight);
            using (var canvas = new SKCanvas(resized))
            {
                var drawWidth = source.Width * scale;
                var drawHeight = source.Height * scale;
                var left = (outWidth - drawWidth) / 2;
                var top = (outHeight - drawHeight) / 2;
                using var image = SKImage.FromBitmap(source);
                canvas.DrawImage(image, new SKRect(left, top, left + drawWidth, top + drawHeight), new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.None));
            }
            using var data = resized.Encode(SKEncodedImageFormat.Png, 100);
            return (200, "image/png", data.ToArray());
        }

        JsonObject AppData(bool addDebugData)
        {
            var appData = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "appdata.json")));
            if (addDebugData)
            {
                var debug = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "debug-appdata.json")));
                foreach (var member in debug.ToList())
                    foreach (var item in member.Value.AsArray().ToList())
                        appData[member.Key].AsArray().Add(item.DeepClone());
            }
            return appData;
        }

        /// <summary>
        /// Distances in the instructions are written "{metres}" and given in the units asked for.
        /// </summary>
        JsonNode Directions(int tourId, bool useMetricUnits)
        {
            var all = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "directions.json")));
            var directions = all[tourId.ToString(CultureInfo.InvariantCulture)]?.DeepClone();
            foreach (var leg in directions?.AsArray() ?? new JsonArray())
            {
                var instructions = leg["Instructions"].AsArray();
                for (var i = 0; i < instructions.Count; i++)
                {
                    instructions[i] = Regex.Replace((string)instructions[i], @"\{(\d+)\}", m =>
                    {
                        var metres = int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
                        return useMetricUnits ? $"{metres} m" : $"{Math.Round(metres * 3.28084)} ft";
                    });
                }
            }
            return directions;
        }

        (int, string, byte[]) Rpc(HttpListenerRequest request)
        {
            using var reader = new StreamReader(request.InputStream);
            var call = JsonNode.Parse(reader.ReadToEnd()) as JsonObject;
            var parameters = call?["params"] as JsonObject ?? new JsonObject();
            var reply = new JsonObject { ["jsonrpc"] = "2.0", ["id"] = call?["id"]?.DeepClone() };
            switch ((string)call?["method"])
            {
                case "GetAppData":
                    reply["result"] = AppData(false);
                    break;
                case "GetAppData2":
                    reply["result"] = AppData((bool?)parameters["addDebugData"] ?? false);
                    break;
                case "GetDirectionsForTour":
                    reply["result"] = Directions((int)parameters["tourId"], (bool?)parameters["useMetricUnits"] ?? true);
                    break;
                default:
                    reply["error"] = new JsonObject { ["code"] = -32601, ["message"] = $"Method not found: {(string)call?["method"]}" };
                    break;
            }
            return Text(200, "application/json", reply.ToJsonString());
        }
    }

    public static class Program
    {
        /// <summary>
        /// Serves until stopped. The port comes from --port, else CULTUREWALKS_API_PORT, else
        /// 5080; the data folder from --data, else the one shipped beside the program.
        /// </summary>
        public static void Main(string[] args)
        {
            string Option(string name) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault();
            var port = int.Parse(Option("--port") ?? Environment.GetEnvironmentVariable("CULTUREWALKS_API_PORT") ?? "5080", CultureInfo.InvariantCulture);
            using var server = new ApiServer(port, Option("--data") ?? ApiServer.DefaultDataFolder).Start();
            Console.WriteLine($"Culture walks API stand-in listening on {server.BaseUrl}");
            new System.Threading.ManualResetEventSlim().Wait();
        }
    }
}
