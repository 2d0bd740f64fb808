// Stand-in for Microsoft AppCenter (a crash-reporting service, not rebuilt): Start records the
// app secret and the services it was asked to start, and sends nothing.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        static readonly List<Type> started = new List<Type>();

        public static IReadOnlyList<Type> StartedServices => started;

        public static string AppSecret { get; private set; }

        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            started.AddRange(services);
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
    }
}
