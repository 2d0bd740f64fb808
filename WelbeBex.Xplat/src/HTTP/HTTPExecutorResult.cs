/*
 * Holds the outcome of one HTTP exchange: status code, headers, body and an optional error.
 * Setters are private, so each value is fixed once constructed.
 */
namespace WelbeBex.Xplat.HTTP
{
    using System;

    public class HTTPExecutorResult
    {
        public int StatusCode { get; private set; }
        public HTTPHeaderCollection Headers { get; private set; }
        public byte[] Body { get; private set; }
        public HTTPError Error { get; private set; }

        public HTTPExecutorResult(int statusCode, HTTPHeaderCollection headers, byte[] body, HTTPError error)
        {
            // Headers and body must be non-null, so a response with no body needs an empty array;
            // error may be null.
            if (headers == null) throw new ArgumentNullException("headers");
            if (body == null) throw new ArgumentNullException("body");

            this.StatusCode = statusCode;
            this.Headers = headers;
            this.Body = body;
            this.Error = error;
        }
    }
}
