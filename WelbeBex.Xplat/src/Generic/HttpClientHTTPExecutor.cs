/*
 * Runs HTTP requests through System.Net.Http.HttpClient and reports the status, headers, body and
 * any error through a callback. Execute builds a fresh client per request, adjusts its handler
 * reached by reflection, sends the request under the returned operation's cancellation token, and
 * then calls resultHandler. The static constructor finds the handler's type name once for
 * UserAgent.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using WelbeBex.Xplat.HTTP;

namespace WelbeBex.Xplat.Generic
{

	/// <summary>
	/// An implementation of HTTPExecutor that uses the .NET System.Net.HttpClient class.
	/// </summary>
	public class HttpClientHTTPExecutor: IHTTPExecutor
	{

		static string messageHandlerName = "unknown message handler";

		/// <summary>
		/// A throwaway client is made only to read its handler's type name; if reflection finds no
		/// handler, the default name stays.
		/// </summary>
		static HttpClientHTTPExecutor()
		{
			using (var client = new HttpClient()) {
				var handler = GetHandler(client);
				if (handler != null)
					messageHandlerName = handler.GetType().Name;
			}
		}
	
		/// <summary>
		/// The operation is its own CancellationTokenSource, so cancelling it cancels the token
		/// passed to SendAsync.
		/// </summary>
		class Operation: CancellationTokenSource, IHTTPOperation
		{
			public bool IsCancelled => IsCancellationRequested;

			void IHTTPOperation.Cancel()
			{
				Cancel();
			}
		}
	
		static HttpMessageHandler GetHandler (HttpClient client)
		{
			// HttpClient doesn't expose its handler, so it is read via reflection.
			var hf = typeof (HttpMessageInvoker).GetField ("handler", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			// If the first field name is absent, a second one is tried; if both are absent the
			// result is null.
			if (hf == null) {
				hf = typeof (HttpMessageInvoker).GetField ("_handler", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			}
			if (hf != null)
				return hf.GetValue (client) as HttpMessageHandler;
			else
				return null;
		}
	
		string IHTTPExecutor.UserAgent => ".NET/System.Net.HttpClient." + messageHandlerName;

		IHTTPOperation IHTTPExecutor.Execute(HTTPRequest request, Action<HTTPExecutorResult> resultHandler)
		{
			var op = new Operation();

			// The work runs as a started but unawaited task, so Execute returns the operation
			// before the request finishes.
			new Task(async () => {

				//A new HttpClient object is being instantiated here,
				//because its handler is configured per request.
				using (var client = new HttpClient())
				{
					var handler = GetHandler (client);
				
					if (handler != null) {
						var xHandler = handler as HttpClientHandler;
						if (xHandler != null)
							xHandler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
						if (request.Proxy != null && xHandler != null) {
							xHandler.UseProxy = true;
							xHandler.Proxy = new WebProxy (request.Proxy.Host, request.Proxy.Port);
						}
					}

					// An unmatched method leaves rqmethod null, and HttpRequestMessage then throws
					// inside the try, so it is reported as an error.
					HttpMethod rqmethod = null;
					switch (request.Method) {
					case HTTPMethod.GET: rqmethod = HttpMethod.Get; break;
					case HTTPMethod.POST: rqmethod = HttpMethod.Post; break;
					case HTTPMethod.PUT: rqmethod = HttpMethod.Put; break;
					case HTTPMethod.DELETE: rqmethod = HttpMethod.Delete; break;
					case HTTPMethod.PATCH: rqmethod = new HttpMethod ("PATCH"); break;
					}

					var statusCode = 0;
					var headers = new HTTPHeaderCollection();
					var body = new byte[0];
					HTTPError error = null;
					try
					{
						var rq = new HttpRequestMessage(rqmethod, request.URL.AbsoluteUri);

						foreach (var kvp in request.Headers)
							rq.Headers.Add (kvp.Key, kvp.Value);

						if (request.BodySerializer != null)
						{
							var requestBody = request.BodySerializer();
							// An exception from the serializer or the header add is caught below
							// and reported through resultHandler.
							rq.Content = new ByteArrayContent(requestBody.Data);
							rq.Content.Headers.Add("Content-Type", requestBody.ContentType);
						}

						var response = await client.SendAsync(rq, op.Token);
						statusCode = (int)response.StatusCode;

						// If the body can't be read, the failure is only logged; body stays an
						// empty array and no error is set.
						try {
							body = await response.Content.ReadAsByteArrayAsync ();
						} catch (Exception ex) {
							Log.Warning ("Couldn't parse response body. Perhaps empty? " + (ex.Message ?? ex.ToString ()));
						}

						foreach (var kvp in response.Headers)
							headers [kvp.Key] = string.Join (",", kvp.Value);

						// Content headers are written after response headers, so a shared key
						// keeps the content header's value.
						if (response.Content != null)
							foreach (var kvp in response.Content.Headers)
								headers [kvp.Key] = string.Join (",", kvp.Value);

					}
					catch (Exception e)
					{
						// When no response arrived, statusCode is still 0, so the exception's
						// HResult becomes the error code.
						error = new HTTPError(e.Message, statusCode != 0 ? statusCode : e.HResult);
					}

					resultHandler.Invoke(new HTTPExecutorResult (statusCode, headers, body, error));
				}


			}).Start();

			return op;
		}
	}
}
