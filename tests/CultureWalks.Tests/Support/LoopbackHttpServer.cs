/*
 * Serves HTTP on a loopback port. The constructor finds a free port, starts an HttpListener on
 * that prefix and runs an accept loop in the background. Each accepted request is handled on its
 * own task, which counts it by path, waits Delay, then answers from the route table or with an
 * empty 404. Routes, Delay and counts can change while requests are served. Dispose closes the
 * listener, which ends the accept loop.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace CultureWalks.Tests.Support
{
    /// <summary>
    /// An HTTP server on 127.0.0.1 and a free port, answering each path with what the test set,
    /// and counting the requests per path.
    /// </summary>
    sealed class LoopbackHttpServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Both dictionaries are keyed by the URL's AbsolutePath, so a query string shares its
        /// path's route and count.
        /// </summary>
        readonly ConcurrentDictionary<string, Func<HttpListenerRequest, (int status, byte[] body)>> routes = new();
        readonly ConcurrentDictionary<string, int> requestCounts = new();

        public LoopbackHttpServer()
        {
            BaseUrl = $"http://127.0.0.1:{FreePort()}/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            // The accept loop is not awaited. Any exception from it is only seen as the loop
            // stopping.
            _ = Task.Run(ServeAsync);
        }

        /// <summary>
        /// A port of 127.0.0.1 that nothing listens on now.
        /// </summary>
        internal static int FreePort()
        {
            // Port 0 lets the system choose any free port. Stopping the probe releases it so the
            // listener can bind to it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public string BaseUrl { get; }

        public TimeSpan Delay { get; set; }

        /// <summary>
        /// A later Map for the same path replaces the earlier handler.
        /// </summary>
        public void Map(string path, Func<HttpListenerRequest, (int status, byte[] body)> handler) => routes[path] = handler;

        public void Map(string path, byte[] body) => Map(path, _ => (200, body));

        public int RequestCount(string path) => requestCounts.TryGetValue(path, out var count) ? count : 0;

        async Task ServeAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Once Dispose closes the listener, this await throws, and the loop returns.
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(async () =>
                {
                    var path = context.Request.Url.AbsolutePath;
                    // The request is counted before the delay, so an in-flight request already
                    // shows in RequestCount.
                    requestCounts.AddOrUpdate(path, 1, (_, count) => count + 1);
                    // Delay is read when each request arrives, so changing it affects later
                    // requests only.
                    await Task.Delay(Delay);
                    var (status, body) = routes.TryGetValue(path, out var handler) ? handler(context.Request) : (404, Array.Empty<byte>());
                    context.Response.StatusCode = status;
                    await context.Response.OutputStream.WriteAsync(body);
                    // Close finishes the response and sends it to the client.
                    context.Response.Close();
                });
            }
        }

        public void Dispose() => listener.Close();
    }
}
