using System;
using System.IO;
using System.Runtime.CompilerServices;
using CultureWalks.AndroidHost;

namespace CultureWalks.Tests.Support
{
    static class TestDevice
    {
        /// <summary>
        /// Each test run gets a fresh device data folder, so no files are left from earlier runs,
        /// and the app is started as the host starts it, on the API stand-in's data; that also
        /// initialises the Xplat library as the app does at start-up.
        /// </summary>
        [ModuleInitializer]
        internal static void Start()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA", Path.Combine(Path.GetTempPath(), "culturewalks-tests", Guid.NewGuid().ToString("N")));
            Host.StartApiServer();
            Host.Launch(typeof(LorroLin.CultureWalks.App.ApplicationActivity).Assembly);
        }
    }
}
