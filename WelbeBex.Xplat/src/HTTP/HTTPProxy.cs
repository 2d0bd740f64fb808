/*
 * An IWebProxy that sends every request through the fixed Host and Port, with no credentials.
 */
using System;
using System.Net;

namespace WelbeBex.Xplat.HTTP
{
    public class HTTPProxy : IWebProxy
    {
        public String Host { get; set; }
        public Int32 Port { get; set; }

        public HTTPProxy(String host, Int32 port)
        {
            Host = host;
            Port = port;
        }

        Uri IWebProxy.GetProxy(Uri destination)
        {
            // Ignores destination; the proxy URI is rebuilt from Host and Port on each call.
            return new Uri("http://" + Host + ":" + Port);
        }

        Boolean IWebProxy.IsBypassed(Uri host)
        {
            return false;
        }

        ICredentials IWebProxy.Credentials { get => null; set { } }
    }
}
