namespace WelbeBex.Xplat.HTTP
{
	/// <summary>
	/// The result of a request.
	/// </summary>
	/// <typeparam name="T">The type of the response body.</typeparam>
	public class HTTPResult<T>
	{
		/// <summary>
		/// The request that was executed.
		/// </summary>
		/// <value>The request.</value>
		public HTTPRequest Request { get; private set; }

		/// <summary>
		/// The server's response.
		/// </summary>
		/// <value>The response.</value>
		public HTTPResponse Response { get; private set; }

		/// <summary>
		/// The response body, deserialized as requested.
		/// </summary>
		/// <value>The body.</value>
		public T Body { get; private set; }

		/// <summary>
		/// An error object describing issues that occurred while executing the request or parsing its response. If no error occurred, this will be null.
		/// </summary>
		/// <value>The error.</value>
		public HTTPError Error { get; private set; }

		/// <summary>
		/// Only the request is required; response, body and error may each be null.
		/// </summary>
		internal HTTPResult(HTTPRequest request, HTTPResponse response, T body, HTTPError error)
		{
			if (request == null)
				throw new System.ArgumentNullException(nameof(request));

			Request = request;
			// The HTTPResponse is kept for status and headers even when Error is set.
			Response = response;
			Body = body;
			Error = error;
		}
	}
}
