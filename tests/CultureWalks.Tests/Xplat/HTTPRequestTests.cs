/*
 * Runs HTTPRequest against a local loopback server, once with each of the two executors, so every
 * theory covers both transports. xUnit builds a new instance for each test, so each test gets its
 * own server: the constructor maps its two routes first, and Dispose shuts it down. The tests
 * cover JSON deserialisation, request bodies, how an unmapped path turns into an error, and
 * reading the charset from the Content-Type header.
 */
using System.IO;
using System.Text;
using System.Threading.Tasks;
using CultureWalks.Tests.Support;
using WelbeBex.Xplat;
using WelbeBex.Xplat.Droid;
using WelbeBex.Xplat.Generic;
using WelbeBex.Xplat.HTTP;
using Xunit;

namespace CultureWalks.Tests.Xplat
{
    public sealed class HTTPRequestTests : System.IDisposable
    {
        readonly LoopbackHttpServer server = new LoopbackHttpServer();

        public HTTPRequestTests()
        {
            // The route writes the request's User-Agent back into the JSON, so a test can check
            // which agent string the executor actually sent.
            server.Map("/walk", request => (200, Encoding.UTF8.GetBytes($"{{\"name\":\"Old Town\",\"agent\":\"{request.UserAgent}\"}}")));
            server.Map("/echo", request =>
            {
                // The route replies with 201 and joins the method, content type and body text with
                // spaces, so one string comparison checks all three.
                using var reader = new StreamReader(request.InputStream);
                return (201, Encoding.UTF8.GetBytes($"{request.HttpMethod} {request.ContentType} {reader.ReadToEnd()}"));
            });
        }

        public void Dispose() => server.Dispose();

        /// <summary>
        /// Any name other than "Hurl" gives the HttpClient executor, and each call builds a new
        /// executor.
        /// </summary>
        static IHTTPExecutor Executor(string name) => name == "Hurl" ? new HurlHTTPExecutor() : new HttpClientHTTPExecutor();

        [Theory]
        [InlineData("HttpClient")]
        [InlineData("Hurl")]
        public async Task GetDeserialisesTheJSONBody(string executor)
        {
            var result = await new HTTPRequest(HTTPMethod.GET, server.BaseUrl + "walk").WithExecutor(Executor(executor)).ExecuteAsync<JSONObject>();

            Assert.Null(result.Error);
            Assert.Equal(200, result.Response.StatusCode);
            Assert.Equal("Old Town", result.Body.GetString("name"));
            // A second executor of the same kind is built only to read its UserAgent, so the test
            // expects that value to be the same for every instance of the type.
            Assert.Equal(((IHTTPExecutor)Executor(executor)).UserAgent, result.Body.GetString("agent"));
        }

        [Theory]
        [InlineData("HttpClient")]
        [InlineData("Hurl")]
        public async Task PostSendsTheBody(string executor)
        {
            var result = await new HTTPRequest(HTTPMethod.POST, server.BaseUrl + "echo")
                .WithExecutor(Executor(executor))
                .WithBody(() => new HTTPRequest.Body(Encoding.UTF8.GetBytes("a=1"), "text/plain"))
                .ExecuteAsync<string>();

            Assert.Equal(201, result.Response.StatusCode);
            Assert.Equal("POST text/plain a=1", result.Body);
        }

        [Theory]
        [InlineData("HttpClient")]
        [InlineData("Hurl")]
        public async Task NotFoundGivesAnErrorWithTheStatus(string executor)
        {
            // Nothing is mapped at "missing", so the server answers 404; ExecuteRawAsync skips
            // deserialisation and returns the raw bytes.
            var result = await new HTTPRequest(HTTPMethod.GET, server.BaseUrl + "missing").WithExecutor(Executor(executor)).ExecuteRawAsync();

            Assert.Equal(404, result.Error.Code);
            Assert.Equal("404 Not Found", result.Error.Message);
            // An error response is expected to carry an empty body, not a null one.
            Assert.Empty(result.Body);
        }

        [Fact]
        public void ResponseCharsetComesFromTheContentType()
        {
            var headers = new HTTPHeaderCollection { ["Content-Type"] = "text/html; charset=ISO-8859-1" };

            // The charset is the parameter after the semicolon in Content-Type; with no
            // Content-Type header at all, Charset is null.
            Assert.Equal("ISO-8859-1", new HTTPResponse(200, headers, new byte[0]).Charset);
            Assert.Null(new HTTPResponse(200, new HTTPHeaderCollection(), new byte[0]).Charset);
        }
    }
}
