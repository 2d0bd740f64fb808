// Stand-in for the Java side of the Mapbox telemetry library
// (com.mapbox.android.telemetry): a telemetry client that keeps the events it is sent, a crash
// reporter that turns a throwable into a crash event, and network usage metrics counted by an
// OkHttp interceptor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Java.Interop;

namespace JavaLibraries.Telemetry
{
    [JavaClass("com/mapbox/android/telemetry/MapboxTelemetry")]
    public sealed class MapboxTelemetry : Java.Lang.Object
    {
        [JavaMethod("<init>.(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;)V")]
        public MapboxTelemetry(Android.Content.Context context, string accessToken, string userAgent)
        {
            UserAgent = userAgent;
        }

        public string UserAgent { get; }

        /// <summary>
        /// The events sent, each as its named attributes.
        /// </summary>
        public List<IDictionary<string, object>> Events { get; } = new List<IDictionary<string, object>>();

        /// <summary>
        /// Keeps the event in memory and always returns true, where the library's push queues the
        /// event to be sent to the Mapbox events service with the access token, which this
        /// constructor ignores.
        /// </summary>
        internal bool Push(IDictionary<string, object> telemetryEvent)
        {
            lock (Events)
                Events.Add(telemetryEvent);
            return true;
        }
    }

    [JavaClass("com/mapbox/android/telemetry/MapboxCrashReporter")]
    public sealed class MapboxCrashReporter : Java.Lang.Object
    {
        readonly MapboxTelemetry telemetry;
        readonly string sdkIdentifier;
        readonly string sdkVersion;
        readonly string[] allowedStacktracePrefixes;

        [JavaMethod("<init>.(Lcom/mapbox/android/telemetry/MapboxTelemetry;Ljava/lang/String;Ljava/lang/String;Ljava/util/Set;)V")]
        public MapboxCrashReporter(MapboxTelemetry telemetry, string mapboxPackage, string mapboxModuleVersion, IEnumerable allowedStacktracePrefixes)
        {
            this.telemetry = telemetry;
            sdkIdentifier = mapboxPackage;
            sdkVersion = mapboxModuleVersion;
            this.allowedStacktracePrefixes = allowedStacktracePrefixes?.Cast<string>().ToArray() ?? Array.Empty<string>();
        }

        [JavaMethod("reportError.(Ljava/lang/Throwable;)Z")]
        public bool ReportError(Exception throwable) => ReportError(throwable, null);

        /// <summary>
        /// Sends a crash event for the throwable, unless its stack trace has none of the allowed
        /// prefixes.
        /// </summary>
        [JavaMethod("reportError.(Ljava/lang/Throwable;Ljava/util/Map;)Z")]
        public bool ReportError(Exception throwable, IDictionary customData)
        {
            if (telemetry == null || throwable == null)
                return false;
            var stackTrace = throwable.ToString();
            if (allowedStacktracePrefixes.Length > 0 && !allowedStacktracePrefixes.Any(p => stackTrace.Contains(p)))
                return false;
            var crash = new Dictionary<string, object>
            {
                ["event"] = "mobile.crash",
                ["sdkIdentifier"] = sdkIdentifier,
                ["sdkVersion"] = sdkVersion,
                ["stackTrace"] = stackTrace,
            };
            foreach (DictionaryEntry entry in (IDictionary)customData ?? new Hashtable())
                crash[entry.Key.ToString()] = entry.Value;
            return telemetry.Push(crash);
        }
    }

    [JavaClass("com/mapbox/android/telemetry/metrics/network/NetworkUsageMetricsCollector")]
    public sealed class NetworkUsageMetricsCollector : Java.Lang.Object
    {
        [JavaMethod("<init>.(Landroid/content/Context;)V")]
        public NetworkUsageMetricsCollector(Android.Content.Context context)
        {
        }

        public long ReceivedBytes { get; private set; }

        public long SentBytes { get; private set; }

        internal void Add(long sent, long received)
        {
            SentBytes += sent;
            ReceivedBytes += received;
        }
    }

    /// <summary>
    /// Passes the request on and counts the bytes of the response body.
    /// </summary>
    [JavaClass("com/mapbox/android/telemetry/metrics/network/NetworkUsageInterceptor")]
    public sealed class NetworkUsageInterceptor : Java.Lang.Object, Square.OkHttp3.IInterceptor
    {
        readonly NetworkUsageMetricsCollector collector;

        [JavaMethod("<init>.(Lcom/mapbox/android/telemetry/metrics/network/NetworkUsageMetricsCollector;)V")]
        public NetworkUsageInterceptor(NetworkUsageMetricsCollector metricsCollector)
        {
            collector = metricsCollector;
        }

        [JavaMethod("intercept.(Lokhttp3/Interceptor$Chain;)Lokhttp3/Response;")]
        public Square.OkHttp3.Response Intercept(Square.OkHttp3.IInterceptorChain chain)
        {
            var response = chain.Proceed(chain.Request());
            collector?.Add(0, response.Body?.ContentLength() ?? 0);
            return response;
        }
    }
}
