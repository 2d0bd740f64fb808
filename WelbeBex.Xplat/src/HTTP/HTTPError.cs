/*
 * Exception that carries an integer Code with its message; the defaults give "Unknown error" and
 * -1.
 */
namespace WelbeBex.Xplat.HTTP
{
    using System;

    public class HTTPError : Exception
    {
        public const string DefaultMessage = "Unknown error";

        public int Code { get; private set; }

        public HTTPError(string message = DefaultMessage, int code = -1) : base(message)
        {
            Code = code;
        }
    }
}
