// Stand-in for the Mapbox SDK's map (MapView, MapboxMap, Style, UiSettings, Projection): a
// renderer is not rebuilt. The map keeps its camera, style, sources, layers and images, calls
// its callbacks on the main looper, and finds the features under a point from the sources'
// GeoJSON by the camera in Web Mercator (north up, 512 dp tiles). It draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.Mapbox.Mapboxsdk.Camera;
using Com.Mapbox.Mapboxsdk.Geometry;
using Com.Mapbox.Mapboxsdk.Location;
using Com.Mapbox.Mapboxsdk.Style.Layers;
using Com.Mapbox.Mapboxsdk.Style.Sources;
using MapboxExpression = Com.Mapbox.Mapboxsdk.Style.Expressions.Expression;

namespace Com.Mapbox.Mapboxsdk
{
    public sealed class Mapbox : Java.Lang.Object
    {
        Mapbox(string accessToken)
        {
            AccessToken = accessToken;
        }

        public string AccessToken { get; }

        /// <summary>
        /// A new object is made on every call, where the SDK's getInstance keeps a single instance
        /// for the process.
        /// </summary>
        public static Mapbox GetInstance(Context context, string accessToken) => new Mapbox(accessToken);
    }
}

namespace Com.Mapbox.Mapboxsdk.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(MapboxMap mapboxMap);
    }

    public class MapView : FrameLayout
    {
        readonly MapboxMap map;
        float downX, downY;

        public MapView(Context context) : base(context)
        {
            map = new MapboxMap(this);
            AddView(new global::Android.Opengl.GLSurfaceView(context), new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            AddView(new Widgets.CompassView(context) { Visibility = ViewStates.Invisible });
        }

        public void GetMapAsync(IOnMapReadyCallback callback) => new Handler(Looper.MainLooper).Post(() => callback.OnMapReady(map));

        /// <summary>
        /// These lifecycle calls do nothing here, where the SDK's MapView needs them passed on from
        /// the activity to start, pause and free its renderer.
        /// </summary>
        public void OnCreate(Bundle savedInstanceState)
        {
        }

        public void OnStart()
        {
        }

        public void OnResume()
        {
        }

        public void OnPause()
        {
        }

        public void OnStop()
        {
        }

        public void OnSaveInstanceState(Bundle outState)
        {
        }

        public void OnLowMemory()
        {
        }

        public void OnDestroy()
        {
        }

        /// <summary>
        /// A down and an up close together are a click on the map.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            // Only a tap is handled here: a press and release less than 8 dp apart on each axis is
            // a click, and drags, pinches and rotations move nothing, unlike the SDK's gestures.
            if (e.Action == MotionEventActions.Down)
            {
                (downX, downY) = (e.GetX(), e.GetY());
            }
            else if (e.Action == MotionEventActions.Up && Math.Abs(e.GetX() - downX) < 8 * Density && Math.Abs(e.GetY() - downY) < 8 * Density)
            {
                map.Click(map.Projection.FromScreenLocation(new PointF(e.GetX(), e.GetY())));
            }

            return true;
        }

        internal float Density => Context.Resources.DisplayMetrics.Density;
    }

    public sealed class MapboxMap : Java.Lang.Object
    {
        readonly MapView view;
        readonly List<IOnMapClickListener> clickListeners = new List<IOnMapClickListener>();
        CameraPosition cameraPosition = new CameraPosition.Builder().Target(new LatLng(0, 0)).Zoom(0).Padding(new double[4]).Build();

        internal MapboxMap(MapView view)
        {
            this.view = view;
            Projection = new Projection(this);
            LocationComponent = new LocationComponent(this);
        }

        public interface IOnMapClickListener
        {
            bool OnMapClick(LatLng point);
        }

        public event EventHandler CameraMove;

        public UiSettings UiSettings { get; } = new UiSettings();
        public Projection Projection { get; }
        public LocationComponent LocationComponent { get; }
        public Style Style { get; private set; }

        internal MapView View => view;

        public CameraPosition CameraPosition
        {
            get => cameraPosition;
            set
            {
                cameraPosition = new CameraPosition.Builder(value).Padding(value.Padding ?? cameraPosition.Padding).Build();
                // The map hears of the move when it next renders, as on a device.
                new Handler(Looper.MainLooper).Post(() => CameraMove?.Invoke(this, EventArgs.Empty));
            }
        }

        public void MoveCamera(ICameraUpdate update) => CameraPosition = update.GetCameraPosition(this);

        /// <summary>
        /// The camera jumps at once here, where the SDK moves it over a duration and gets there
        /// later.
        /// </summary>
        public void AnimateCamera(ICameraUpdate update) => MoveCamera(update);

        public void AnimateCamera(ICameraUpdate update, int durationMs) => MoveCamera(update);

        /// <summary>
        /// Loads the style document on the next turn of the main looper, then calls back.
        /// </summary>
        public void SetStyle(string uri, Style.IOnStyleLoaded callback) => new Handler(Looper.MainLooper).Post(() =>
        {
            Style = new Style(uri);
            callback?.OnStyleLoaded(Style);
        });

        public void AddOnMapClickListener(IOnMapClickListener listener) => clickListeners.Add(listener);

        internal void Click(LatLng point)
        {
            foreach (var listener in clickListeners.ToArray())
            {
                if (listener.OnMapClick(point)) break;
            }
        }

        /// <summary>
        /// The camera that shows all of the bounds inside the view less the padding (pixels).
        /// </summary>
        public CameraPosition CameraForBounds(LatLngBounds bounds, double[] padding)
        {
            var (west, north) = Projection.Mercator(new LatLng(bounds.LatNorth, bounds.LonWest));
            var (east, south) = Projection.Mercator(new LatLng(bounds.LatSouth, bounds.LonEast));
            var tile = 512 * view.Density;
            var width = Math.Max(1, view.Width - padding[0] - padding[2]);
            var height = Math.Max(1, view.Height - padding[1] - padding[3]);
            var scale = Math.Min(width / Math.Max(east - west, 1e-9), height / Math.Max(south - north, 1e-9)) / tile;
            var zoom = Math.Clamp(Math.Log2(scale), 0, 22);
            return new CameraPosition.Builder(cameraPosition).Target(bounds.Center).Zoom(zoom).Build();
        }

        /// <summary>
        /// The features of the shown symbol, line and circle layers under the point, topmost first.
        /// </summary>
        public IList<Com.Mapbox.Geojson.Feature> QueryRenderedFeatures(PointF coordinates, params string[] layerIds)
        {
            var found = new List<Com.Mapbox.Geojson.Feature>();
            if (Style == null) return found;
            var touch = 12 * view.Density;
            // Only layers whose source is a GeoJsonSource are searched, and a feature counts as
            // hit when a vertex, or for a line a segment, lies within 12 dp of the point, where
            // the SDK tests what it drew, such as icon and text boxes, line widths and circle
            // radii.
            foreach (var layer in Style.Layers.Reverse())
            {
                if (layer.Type is not ("symbol" or "line" or "circle") || layer.Visibility.Value?.ToString() == "none") continue;
                if (layerIds.Length > 0 && !layerIds.Contains(layer.Id)) continue;
                if (Style.GetSource(layer.SourceId) is not GeoJsonSource { Json: { } json }) continue;
                var offset = layer.Type == "symbol" ? Translation(layer.GetProperty("icon-translate")) : new PointF(0, 0);
                foreach (var feature in Features(JsonNode.Parse(json)))
                {
                    if (layer.FilterExpression?.Evaluate(feature["properties"] as JsonObject) is JsonValue v && v.TryGetValue<bool>(out var shown) && !shown) continue;
                    var points = Coordinates(feature["geometry"]).Select(c => Projection.ToScreenLocation(c)).Select(p => new PointF(p.X + offset.X, p.Y + offset.Y)).ToList();
                    var hit = points.Any(p => Distance(coordinates, p, p) <= touch)
                        || (layer.Type == "line" && points.Zip(points.Skip(1)).Any(s => Distance(coordinates, s.First, s.Second) <= touch));
                    if (hit) found.Add(Com.Mapbox.Geojson.Feature.FromJson(feature.ToJsonString()));
                }
            }

            return found;
        }

        PointF Translation(PropertyValue property)
        {
            var values = (property?.Value as MapboxExpression)?.LiteralValue as object[];
            return values is { Length: 2 } ? new PointF(((Java.Lang.Number)values[0]).FloatValue() * view.Density, ((Java.Lang.Number)values[1]).FloatValue() * view.Density) : new PointF(0, 0);
        }

        static IEnumerable<JsonObject> Features(JsonNode node) => (string)node["type"] switch
        {
            "FeatureCollection" => node["features"].AsArray().OfType<JsonObject>(),
            "Feature" => new[] { node.AsObject() },
            _ => new[] { new JsonObject { ["type"] = "Feature", ["geometry"] = node.DeepClone() } },
        };

        static IEnumerable<LatLng> Coordinates(JsonNode node)
        {
            if (node?["coordinates"] is not JsonNode coordinates) yield break;
            var stack = new Stack<JsonNode>(new[] { coordinates });
            while (stack.Count > 0)
            {
                var array = stack.Pop().AsArray();
                if (array.Count >= 2 && array[0] is JsonValue)
                {
                    yield return new LatLng((double)array[1], (double)array[0]);
                }
                else
                {
                    foreach (var item in array.Reverse()) stack.Push(item);
                }
            }
        }

        static double Distance(PointF p, PointF a, PointF b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            var t = dx == 0 && dy == 0 ? 0 : Math.Clamp(((p.X - a.X) * dx + (p.Y - a.Y) * dy) / (dx * dx + dy * dy), 0, 1);
            return Math.Sqrt(Math.Pow(p.X - (a.X + t * dx), 2) + Math.Pow(p.Y - (a.Y + t * dy), 2));
        }
    }

    /// <summary>
    /// Screen pixels from and to coordinates, by the camera's target, zoom and padding.
    /// </summary>
    public sealed class Projection : Java.Lang.Object
    {
        readonly MapboxMap map;

        internal Projection(MapboxMap map)
        {
            this.map = map;
        }

        /// <summary>
        /// The Web Mercator position in a world of size one.
        /// </summary>
        internal static (double X, double Y) Mercator(LatLng latLng)
        {
            var sin = Math.Sin(Math.Clamp(latLng.Latitude, -85.0511, 85.0511) * Math.PI / 180);
            return ((latLng.Longitude + 180) / 360, 0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI));
        }

        (double X, double Y, double Scale) Centre()
        {
            var camera = map.CameraPosition;
            var padding = camera.Padding ?? new double[4];
            var x = (map.View.Width + padding[0] - padding[2]) / 2;
            var y = (map.View.Height + padding[1] - padding[3]) / 2;
            return (x, y, 512 * map.View.Density * Math.Pow(2, camera.Zoom));
        }

        public PointF ToScreenLocation(LatLng location)
        {
            var (cx, cy, scale) = Centre();
            var target = Mercator(map.CameraPosition.Target);
            var point = Mercator(location);
            return new PointF((float)(cx + (point.X - target.X) * scale), (float)(cy + (point.Y - target.Y) * scale));
        }

        public LatLng FromScreenLocation(PointF point)
        {
            var (cx, cy, scale) = Centre();
            var target = Mercator(map.CameraPosition.Target);
            var x = target.X + (point.X - cx) / scale;
            var y = target.Y + (point.Y - cy) / scale;
            var latitude = Math.Atan(Math.Sinh(Math.PI * (1 - 2 * y))) * 180 / Math.PI;
            return new LatLng(latitude, x * 360 - 180);
        }
    }

    public sealed class UiSettings : Java.Lang.Object
    {
        public bool AttributionEnabled { get; set; } = true;
        public int LogoGravity { get; set; }
        public int CompassGravity { get; set; }
        public int[] LogoMargins { get; private set; } = new int[4];
        public int[] CompassMargins { get; private set; } = new int[4];

        public void SetLogoMargins(int left, int top, int right, int bottom) => LogoMargins = new[] { left, top, right, bottom };

        public void SetCompassMargins(int left, int top, int right, int bottom) => CompassMargins = new[] { left, top, right, bottom };
    }

    /// <summary>
    /// A loaded style: its layers (the base map's from the style document first), sources and
    /// images.
    /// </summary>
    public sealed class Style : Java.Lang.Object
    {
        readonly List<Layer> layers = new List<Layer>();
        readonly Dictionary<string, Source> sources = new Dictionary<string, Source>();
        readonly Dictionary<string, Bitmap> images = new Dictionary<string, Bitmap>();

        public interface IOnStyleLoaded
        {
            void OnStyleLoaded(Style style);
        }

        /// <summary>
        /// Every style URI resolves to the small style document shipped with this stand-in.
        /// </summary>
        internal Style(string uri)
        {
            Uri = uri;
            using var stream = typeof(Style).Assembly.GetManifestResourceStream("Mapbox.style.json");
            foreach (var layer in JsonNode.Parse(stream)["layers"].AsArray())
            {
                var (id, source) = ((string)layer["id"], (string)layer["source"]);
                layers.Add((string)layer["type"] switch
                {
                    "line" => new LineLayer(id, source),
                    "symbol" => new SymbolLayer(id, source),
                    var type => new BaseLayer(type, id, source),
                });
            }
        }

        sealed class BaseLayer : Layer
        {
            public BaseLayer(string type, string id, string sourceId) : base(type, id, sourceId)
            {
            }
        }

        public string Uri { get; }

        public IList<Layer> Layers => layers.ToList();

        public Layer GetLayer(string id) => layers.FirstOrDefault(l => l.Id == id);

        public Source GetSource(string id) => id != null && sources.TryGetValue(id, out var source) ? source : null;

        public Bitmap GetImage(string id) => images.TryGetValue(id, out var image) ? image : null;

        public void AddImage(string name, Bitmap image) => images[name] = image;

        public void AddSource(Source source)
        {
            // A duplicate id throws InvalidOperationException here, where the SDK throws
            // CannotAddSourceException.
            if (!sources.TryAdd(source.Id, source)) throw new InvalidOperationException($"Source {source.Id} already exists");
        }

        public void AddLayer(Layer layer) => AddLayerAt(layer, layers.Count);

        public void AddLayerAt(Layer layer, int index)
        {
            // A duplicate id throws InvalidOperationException here, where the SDK throws
            // CannotAddLayerException.
            if (GetLayer(layer.Id) != null) throw new InvalidOperationException($"Layer {layer.Id} already exists");
            layers.Insert(Math.Clamp(index, 0, layers.Count), layer);
        }

        public void AddLayerAbove(Layer layer, string above) => AddLayerAt(layer, layers.FindIndex(l => l.Id == above) is var i && i < 0 ? layers.Count : i + 1);
    }
}

namespace Com.Mapbox.Mapboxsdk.Maps.Widgets
{
    public class CompassView : ImageView
    {
        public CompassView(Context context) : base(context)
        {
        }
    }
}
