// Stand-in for OkHttp (okhttp3) as its Xamarin binding shows it (Square.OkHttp3.*): requests,
// responses with bodies, and the interceptor chain that passes a request on.
using System;
using Android.Runtime;
using Java.Interop;

namespace Square.OkHttp3
{
    [JavaClass("okhttp3/Request")]
    public class Request : Java.Lang.Object
    {
        public Request(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }

    [JavaClass("okhttp3/ResponseBody")]
    public class ResponseBody : Java.Lang.Object
    {
        readonly byte[] bytes;

        public ResponseBody(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public long ContentLength() => bytes.Length;

        /// <summary>
        /// Gives the same array on every call here, while OkHttp's bytes() reads and closes the
        /// body, so a second call fails.
        /// </summary>
        public byte[] Bytes() => bytes;
    }

    [JavaClass("okhttp3/Response")]
    public class Response : Java.Lang.Object
    {
        public Response(Request request, int code, ResponseBody body)
        {
            Request = request;
            Code = code;
            Body = body;
        }

        public Request Request { get; }

        public int Code { get; }

        public ResponseBody Body { get; }
    }

    public interface IInterceptorChain : IJavaObject
    {
        Request Request();

        Response Proceed(Request request);
    }

    public interface IInterceptor : IJavaObject
    {
        Response Intercept(IInterceptorChain chain);
    }
}
