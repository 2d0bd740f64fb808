namespace WelbeBex.Xplat.HTTP
{
    using System;

	/// <summary>
	/// Defines an object that can perform an HTTP request.
	/// </summary>
	public interface IHTTPExecutor
	{
		/// <summary>
		/// The User-Agent header value to be sent with requests.
		/// </summary>
		string UserAgent { get; }

		/// <summary>
		/// Sends an HTTP request and performs a callback to the resultHandler when the request completes.
		/// </summary>
		/// <param name="request">The request to execute.</param>
		/// <param name="resultHandler">The result handler to execute when the request completed.</param>
		IHTTPOperation Execute(HTTPRequest request, Action<HTTPExecutorResult> resultHandler);
	}

	/// <summary>
	/// Returned by IHTTPExecutor.Execute so that the caller can cancel the request it started and
	/// then check whether it was cancelled.
	/// </summary>
	public interface IHTTPOperation
	{
		void Cancel();

		bool IsCancelled { get; }
	}
}
