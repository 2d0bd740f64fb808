// Stand-in for WelbeBex.JsonRpc's RequestContext, which the generated API client takes with each
// call: what the caller gives the request (its cancellation).
using System.Threading;

namespace WelbeBex.JsonRpc
{
    public class RequestContext
    {
        public CancellationToken CancellationToken { get; set; }
    }
}
