/*
 * Sends HTTP requests on Android through Java's HttpURLConnection and reports each outcome to a
 * callback. Execute builds and configures the connection on the caller's thread, then runs the
 * connect, the body upload, the response read and the cleanup on a thread pool task. That task
 * fills shared locals for status, headers, body and error before it calls resultHandler. The
 * returned Operation wraps the same connection, so Cancel can close it from another thread, and a
 * nested socket factory limits HTTPS sockets to SupportedHTTPSProtocols.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using Java.IO;
using Java.Net;
using Java.Security;
using WelbeBex.Xplat.HTTP;
using Javax.Net;
using Javax.Net.Ssl;
using Android.OS;

namespace WelbeBex.Xplat.Droid
{
    public class HurlHTTPExecutor : IHTTPExecutor
    {
        /// <summary>
        /// Defaults to TLS 1.0, 1.1 and 1.2; SSLv3 is enabled only if a caller assigns a list that
        /// contains it.
        /// </summary>
        HTTPSProtocol[] supportedHTTPSProtocols = new HTTPSProtocol[]
        {
            HTTPSProtocol.TLSv1_0,
            HTTPSProtocol.TLSv1_1,
            HTTPSProtocol.TLSv1_2
        };
        public HTTPSProtocol[] SupportedHTTPSProtocols
        {
            get
            {
                return supportedHTTPSProtocols;
            }
            set
            {
                // Null is rejected, but an empty array is accepted and reaches the socket factory
                // as is.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                supportedHTTPSProtocols = value;
            }
        }

        string IHTTPExecutor.UserAgent => @"Xamarin/Java.Net.HttpURLConnection";

        IHTTPOperation IHTTPExecutor.Execute(HTTPRequest request, Action<HTTPExecutorResult> resultHandler)
        {
            // Opens from the absolute URI string; OpenConnection does not contact the server until
            // Connect runs on the background task.
            var url = new URL(request.URL.AbsoluteUri);
            HttpURLConnection connection;
            if (request.Proxy != null)
            {
                var proxy = new Proxy(Proxy.Type.Http, new InetSocketAddress(request.Proxy.Host, request.Proxy.Port));
                connection = (HttpURLConnection)url.OpenConnection(proxy);
            }
            else
            {
                connection = (HttpURLConnection)url.OpenConnection();
            }
            if (connection is HttpsURLConnection httpsUrlConnection)
            {
                // Each HTTPS connection gets a fresh factory that keeps a reference to the current
                // array, so a later setter call does not affect connections already made.
                httpsUrlConnection.SSLSocketFactory = new TLSSocketFactory(SupportedHTTPSProtocols);
            }
            // Built before the try so that it is returned even when setup fails.
            var operation = new Operation(connection);

            // These locals are written by the background task and read when the result is built,
            // so any step that never ran leaves its initial value, for example status 0 and an
            // empty body when Connect throws.
            int statusCode = 0;
            HTTPHeaderCollection headers = new HTTPHeaderCollection();
            byte[] body = new byte[0];
            HTTPError error = null;
            HTTPRequest.Body requestBody = null;

            try
            {
                // connection settings
                connection.ReadTimeout = 30000;
                connection.ConnectTimeout = 30000;
                connection.DoInput = true;   // allow reads
                // Below SDK level 19 a PATCH is sent as POST with an X-HTTP-Method-Override
                // header, so SDK 18 with PATCH yields method POST. Every other case uses the enum
                // name, such as GET.
                if ((int)Build.VERSION.SdkInt < 19 && request.Method == HTTPMethod.PATCH)
                {
                    connection.RequestMethod = "POST";
                    connection.SetRequestProperty("X-HTTP-Method-Override", "PATCH");
                }
                else
                {
                    connection.RequestMethod = request.Method.ToString();
                }

                // request headers
                foreach (var header in request.Headers)
                {
                    connection.AddRequestProperty(header.Key, header.Value);
                }

                // write the request body
                if (request.BodySerializer != null)
                {
                    // The serializer runs once, here on the caller's thread, and its data is kept
                    // in requestBody for the upload after Connect.
                    requestBody = request.BodySerializer();
                    connection.DoOutput = true; // allow writes
                    // Fixed-length streaming sends a Content-Length of the body size instead of
                    // buffering the whole body first.
                    connection.SetFixedLengthStreamingMode(requestBody.Data.Length);
                    connection.AddRequestProperty("Content-Type", requestBody.ContentType);
                }

                // Execute returns before this task runs, so resultHandler is called on a thread
                // pool thread, after the finally block has closed the streams and disconnected.
                Task.Run(() =>
                {
                    Stream responseBodyStream = null;

                    try
                    {

                        // The output stream is flushed and closed so the request is complete
                        // before ResponseCode waits for the reply.
                        connection.Connect();
                        if (requestBody != null)
                        {
                            connection.OutputStream.Write(requestBody.Data, 0, requestBody.Data.Length);
                            connection.OutputStream.Flush();
                            connection.OutputStream.Close();
                        }

                        // status code
                        statusCode = (int)connection.ResponseCode;

                        // response headers
                        foreach (var header in connection.HeaderFields)
                        {
                            // HttpURLConnection lists the status line under a null key, which is
                            // skipped here.
                            if (header.Key != null)
                            {
                                // Several values for one name are joined, so the values a=1 and
                                // b=2 become "a=1, b=2".
                                headers[header.Key] = String.Join(", ", header.Value);
                            }
                        }

                        // response body (if any)
                        if (statusCode >= 200 && statusCode < 400)
                        {
                            // Status 200 to 399 reads InputStream; any other status, for example
                            // 404, reads ErrorStream, which is null when the server sent no body.
                            responseBodyStream = connection.InputStream;
                        }
                        else
                        {
                            responseBodyStream = connection.ErrorStream;
                        }
                        if (responseBodyStream != null)
                        {
                            using (var responseStream = responseBodyStream)
                            {
                                // Copies in 16384-byte chunks until Read returns 0, so an empty
                                // response leaves body as an empty array.
                                var buffer = new byte[16384];
                                using (var byteReadStream = new MemoryStream())
                                {
                                    int bytesRead;
                                    while ((bytesRead = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                                    {
                                        byteReadStream.Write(buffer, 0, bytesRead);
                                    }
                                    body = byteReadStream.ToArray();
                                }
                            }
                        }
                    }
                    catch (global::System.Exception e)
                    {
                        // An EOFException is only logged, so the result carries no error and keeps
                        // whatever status and headers were read before it.
                        if (e is EOFException)
                        {
                            Log.Warning("Couldn't parse 201 response body. Perhaps empty? " + (e.Message ?? e.ToString()));
                        }
                        else
                        {
                            error = new HTTPError(e.Message ?? "Unknown error", e.HResult);
                        }
                    }
                    finally
                    {
                        try
                        {
                            // Reading InputStream here can itself throw, for example after an
                            // error status, so each cleanup step has its own catch and one failing
                            // does not stop the other.
                            connection.InputStream.Close();
                            connection.InputStream.Dispose();
                        }
                        catch (global::System.Exception e)
                        {
                            Log.Warning(e.Message ?? e.ToString());
                        }
                        try
                        {
                            connection.Disconnect();
                        }
                        catch (global::System.Exception e)
                        {
                            Log.Warning(e.Message ?? e.ToString());
                        }
                    }
                    // Reached once per task, whether the request succeeded, failed or was
                    // cancelled.
                    resultHandler(new HTTPExecutorResult(statusCode, headers, body, error));
                });
            }
            catch (global::System.Exception e)
            {
                // Setup failures, such as an exception from the body serializer, are reported on
                // the caller's thread before Execute returns, and the disconnect then runs in the
                // background.
                error = new HTTPError(e.Message, e.HResult);
                resultHandler(new HTTPExecutorResult(statusCode, headers, body, error));
                Task.Run( () =>
                {
                    try
                    {
                        connection.Disconnect();
                    }
                    catch (global::System.Exception ex)
                    {
                        Log.Warning("Couldn't parse 201 response body. Perhaps empty? " + (ex.Message ?? ex.ToString()));
                    }
                });
            }
            return operation;
        }

        /// <summary>
        /// Cancel closes the input stream and disconnects on a background task, while IsCancelled
        /// turns true at once. The Execute task never reads this flag, so resultHandler still runs
        /// when that task ends.
        /// </summary>
        class Operation : IHTTPOperation
        {
            HttpURLConnection connection;
            bool cancelled = false;
            public Operation(HttpURLConnection connection)
            {
                this.connection = connection;
            }

            public void Cancel()
            {
                Task.Run(() =>
                {
                    try
                    {
                        connection.InputStream.Close();
                        connection.InputStream.Dispose();
                    }
                    catch (global::System.Exception e)
                    {
                        Log.Warning(e.Message ?? e.ToString());
                    }
                    try
                    {
                        connection.Disconnect();
                    }
                    catch (global::System.Exception e)
                    {
                        Log.Warning(e.Message ?? e.ToString());
                    }
                });
                cancelled = true;
            }

            public bool IsCancelled => cancelled;
        }

        /// <summary>
        /// Wraps the default TLS socket factory and applies the protocol list to every socket it
        /// creates; cipher suites pass through unchanged.
        /// </summary>
        class TLSSocketFactory : SSLSocketFactory
        {
            HTTPSProtocol[] supportedProtocols;
            SSLSocketFactory internalSSLSocketFactory;

            public TLSSocketFactory(HTTPSProtocol[] supportedProtocols)
            {
                var context = SSLContext.GetInstance("TLS");
                context.Init(null, null, null);
                internalSSLSocketFactory = context.SocketFactory;
                this.supportedProtocols = supportedProtocols;
            }

            /// <summary>
            /// Maps each enum value to its Java protocol name, so TLSv1_0 and TLSv1_2 give "TLSv1"
            /// and "TLSv1.2". Values outside the switch are dropped, and a socket that is not an
            /// SSLSocket is returned unchanged.
            /// </summary>
            Socket EnableTLSOnSocket(Socket socket)
            {
                if (socket != null && (socket is SSLSocket))
                {
                    var supportedProtocols = new List<string>(this.supportedProtocols.Length);
                    foreach (var protocol in this.supportedProtocols)
                    {
                        switch (protocol)
                        {
                            case HTTPSProtocol.SSLv3:
                                supportedProtocols.Add("SSLv3");
                                break;
                            case HTTPSProtocol.TLSv1_0:
                                supportedProtocols.Add("TLSv1");
                                break;
                            case HTTPSProtocol.TLSv1_1:
                                supportedProtocols.Add("TLSv1.1");
                                break;
                            case HTTPSProtocol.TLSv1_2:
                                supportedProtocols.Add("TLSv1.2");
                                break;
                        }
                    }
                    ((SSLSocket)socket).SetEnabledProtocols(supportedProtocols.ToArray());
                }
                return socket;
            }

            /// <summary>
            /// Every CreateSocket overload delegates to the wrapped factory and passes the result
            /// through EnableTLSOnSocket.
            /// </summary>
            public override Socket CreateSocket()
            {
                return EnableTLSOnSocket(internalSSLSocketFactory.CreateSocket());
            }

            public override Socket CreateSocket(Java.Net.InetAddress host, int port)
            {
                return EnableTLSOnSocket(internalSSLSocketFactory.CreateSocket(host, port));
            }

            public override Socket CreateSocket(string host, int port)
            {
                return EnableTLSOnSocket(internalSSLSocketFactory.CreateSocket(host, port));
            }

            public override Socket CreateSocket(Java.Net.InetAddress address, int port, Java.Net.InetAddress localAddress, int localPort)
            {
                return EnableTLSOnSocket(internalSSLSocketFactory.CreateSocket(address, port, localAddress, localPort));
            }

            public override Socket CreateSocket(string host, int port, Java.Net.InetAddress localHost, int localPort)
            {
                return EnableTLSOnSocket(internalSSLSocketFactory.CreateSocket(host, port, localHost, localPort));
            }

            public override Socket CreateSocket(Java.Net.Socket s, string host, int port, bool autoClose)
            {
                return EnableTLSOnSocket(internalSSLSocketFactory.CreateSocket(s, host, port, autoClose));
            }

            public override string[] GetDefaultCipherSuites()
            {
                return internalSSLSocketFactory.GetDefaultCipherSuites();
            }

            public override string[] GetSupportedCipherSuites()
            {
                return internalSSLSocketFactory.GetSupportedCipherSuites();
            }
        }
    }

}
