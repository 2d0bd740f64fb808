// Stand-in for java.net's URL connections, handed on to HttpClient: the request is sent when
// the response is first asked for, with the headers set and the body written to OutputStream.
// TLS is HttpClient's own; the socket factory given to an HTTPS connection is kept, not used.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace Java.Net
{
    public class URL : Java.Lang.Object
    {
        readonly Uri uri;

        public URL(string spec)
        {
            uri = new Uri(spec);
        }

        public URLConnection OpenConnection() => OpenConnection(null);

        public URLConnection OpenConnection(Proxy proxy)
            => uri.Scheme == Uri.UriSchemeHttps ? new Javax.Net.Ssl.HttpsURLConnection(uri, proxy) : new HttpURLConnection(uri, proxy);

        public override string ToString() => uri.ToString();
    }

    public abstract class URLConnection : Java.Lang.Object
    {
    }

    public enum HttpStatus
    {
        Ok = 200,
    }

    public class HttpURLConnection : URLConnection
    {
        readonly Uri uri;
        readonly Proxy proxy;
        readonly List<KeyValuePair<string, string>> requestProperties = new List<KeyValuePair<string, string>>();
        MemoryStream outputStream;
        HttpResponseMessage response;
        byte[] responseBody;

        internal HttpURLConnection(Uri uri, Proxy proxy)
        {
            this.uri = uri;
            this.proxy = proxy;
        }

        public int ReadTimeout { get; set; }
        public int ConnectTimeout { get; set; }
        public bool DoInput { get; set; } = true;
        public bool DoOutput { get; set; }
        public string RequestMethod { get; set; } = "GET";

        public void SetRequestProperty(string key, string value)
        {
            requestProperties.RemoveAll(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase));
            AddRequestProperty(key, value);
        }

        public void AddRequestProperty(string key, string value) => requestProperties.Add(new KeyValuePair<string, string>(key, value));

        /// <summary>
        /// Ignored: the body is always buffered whole in OutputStream and sent when the response is
        /// first asked for, where Java streams a body of exactly that length.
        /// </summary>
        public void SetFixedLengthStreamingMode(int contentLength)
        {
        }

        /// <summary>
        /// Does nothing here; no connection opens until the response is first asked for, where Java
        /// connects at this call.
        /// </summary>
        public void Connect()
        {
        }

        public Stream OutputStream => outputStream ??= new MemoryStream();

        HttpResponseMessage Response
        {
            get
            {
                if (response == null)
                {
                    var handler = new HttpClientHandler();
                    if (proxy != null)
                    {
                        handler.Proxy = new System.Net.WebProxy(proxy.Address.HostName, proxy.Address.Port);
                    }
                    // Java applies the two timeouts separately, with 0 meaning no limit; here
                    // their sum in milliseconds bounds the whole request, so 10000 and 15000 give
                    // 25 seconds, and two zeros give 100000 ms.
                    using var client = new HttpClient(handler) { Timeout = TimeSpan.FromMilliseconds(ReadTimeout + ConnectTimeout > 0 ? ReadTimeout + ConnectTimeout : 100000) };
                    using var request = new HttpRequestMessage(new HttpMethod(RequestMethod), uri);
                    if (outputStream != null)
                    {
                        request.Content = new ByteArrayContent(outputStream.ToArray());
                    }
                    foreach (var property in requestProperties)
                    {
                        if (!request.Headers.TryAddWithoutValidation(property.Key, property.Value))
                        {
                            request.Content ??= new ByteArrayContent(Array.Empty<byte>());
                            request.Content.Headers.TryAddWithoutValidation(property.Key, property.Value);
                        }
                    }
                    try
                    {
                        response = client.Send(request);
                        responseBody = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    }
                    catch (HttpRequestException e)
                    {
                        throw new Java.IO.IOException(e.Message);
                    }
                }
                return response;
            }
        }

        public HttpStatus ResponseCode => (HttpStatus)(int)Response.StatusCode;

        public IDictionary<string, IList<string>> HeaderFields
            => Response.Headers.Concat(Response.Content.Headers)
                .ToDictionary(h => h.Key, h => (IList<string>)h.Value.ToList());

        /// <summary>
        /// As in Java, reading the body of an error response throws; it is in ErrorStream.
        /// </summary>
        public Stream InputStream
            => (int)ResponseCode < 400 ? new MemoryStream(responseBody) : throw new Java.IO.FileNotFoundException(uri.ToString());

        public Stream ErrorStream => response != null && (int)response.StatusCode >= 400 ? new MemoryStream(responseBody) : null;

        public void Disconnect()
        {
        }
    }

    public class Proxy : Java.Lang.Object
    {
        public enum Type
        {
            Direct,
            Http,
            Socks,
        }

        /// <summary>
        /// The proxy type is dropped, so a Socks proxy is used as an HTTP proxy at the same host
        /// and port, where Java would speak SOCKS to it.
        /// </summary>
        public Proxy(Type type, InetSocketAddress sa)
        {
            Address = sa;
        }

        internal InetSocketAddress Address { get; }
    }

    public class InetSocketAddress : Java.Lang.Object
    {
        public InetSocketAddress(string hostname, int port)
        {
            HostName = hostname;
            Port = port;
        }

        public string HostName { get; }
        public int Port { get; }
    }

    public class InetAddress : Java.Lang.Object
    {
    }

    public class Socket : Java.Lang.Object
    {
    }
}

namespace Javax.Net
{
    public abstract class SocketFactory : Java.Lang.Object
    {
        public abstract Java.Net.Socket CreateSocket(string host, int port);
        public abstract Java.Net.Socket CreateSocket(Java.Net.InetAddress host, int port);
        public abstract Java.Net.Socket CreateSocket(string host, int port, Java.Net.InetAddress localHost, int localPort);
        public abstract Java.Net.Socket CreateSocket(Java.Net.InetAddress address, int port, Java.Net.InetAddress localAddress, int localPort);

        public virtual Java.Net.Socket CreateSocket() => new Java.Net.Socket();
    }
}

namespace Javax.Net.Ssl
{
    public class HttpsURLConnection : Java.Net.HttpURLConnection
    {
        internal HttpsURLConnection(Uri uri, Java.Net.Proxy proxy) : base(uri, proxy)
        {
        }

        public SSLSocketFactory SSLSocketFactory { get; set; }
    }

    public abstract class SSLSocketFactory : SocketFactory
    {
        public abstract Java.Net.Socket CreateSocket(Java.Net.Socket s, string host, int port, bool autoClose);
        public abstract string[] GetDefaultCipherSuites();
        public abstract string[] GetSupportedCipherSuites();
    }

    public abstract class SSLSocket : Java.Net.Socket
    {
        public abstract void SetEnabledProtocols(string[] protocols);
    }

    /// <summary>
    /// TLS is done by HttpClient, so the context's socket factory makes plain sockets.
    /// </summary>
    public class SSLContext : Java.Lang.Object
    {
        public static SSLContext GetInstance(string protocol) => new SSLContext();

        /// <summary>
        /// Key managers, trust managers and random source are all ignored, where Java's init uses
        /// them, so certificate checks stay HttpClient's default.
        /// </summary>
        public void Init(object keyManagers, object trustManagers, object secureRandom)
        {
        }

        public SSLSocketFactory SocketFactory { get; } = new PlainSocketFactory();

        sealed class PlainSocketFactory : SSLSocketFactory
        {
            public override Java.Net.Socket CreateSocket(string host, int port) => new Java.Net.Socket();
            public override Java.Net.Socket CreateSocket(Java.Net.InetAddress host, int port) => new Java.Net.Socket();
            public override Java.Net.Socket CreateSocket(string host, int port, Java.Net.InetAddress localHost, int localPort) => new Java.Net.Socket();
            public override Java.Net.Socket CreateSocket(Java.Net.InetAddress address, int port, Java.Net.InetAddress localAddress, int localPort) => new Java.Net.Socket();
            public override Java.Net.Socket CreateSocket(Java.Net.Socket s, string host, int port, bool autoClose) => s;
            public override string[] GetDefaultCipherSuites() => Array.Empty<string>();
            public override string[] GetSupportedCipherSuites() => Array.Empty<string>();
        }
    }
}
