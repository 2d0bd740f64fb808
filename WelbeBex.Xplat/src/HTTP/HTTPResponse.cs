namespace WelbeBex.Xplat.HTTP
{
    using System.Net;
    using System.Net.Http;
    using System.Text.RegularExpressions;

    /// <summary>
    /// The server's response: status, headers and the raw body.
    /// </summary>
    public class HTTPResponse
    {
        public HTTPResponse(int statusCode, HTTPHeaderCollection headers, byte[] body)
        {
            StatusCode = statusCode;
            Headers = headers;
            Body = body;
        }

        public int StatusCode { get; private set; }

        /// <summary>
        /// The standard reason phrase of the status code, e.g. "Not Found" for 404.
        /// </summary>
        public string StatusMessage => new HttpResponseMessage((HttpStatusCode)StatusCode).ReasonPhrase;

        public HTTPHeaderCollection Headers { get; private set; }

        public byte[] Body { get; private set; }

        /// <summary>
        /// The charset named by the Content-Type header, or null when it names none.
        /// </summary>
        public string Charset
        {
            get
            {
                var match = Regex.Match(Headers?["Content-Type"] ?? "", @"charset\s*=\s*""?([^"";\s]+)", RegexOptions.IgnoreCase);
                return match.Success ? match.Groups[1].Value : null;
            }
        }
    }
}
