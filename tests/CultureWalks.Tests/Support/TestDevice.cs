using System;
using System.IO;
using System.Runtime.CompilerServices;
using WelbeBex.Xplat;
using WelbeBex.Xplat.Droid;

namespace CultureWalks.Tests.Support
{
    static class TestDevice
    {
        /// <summary>
        /// Each test run gets a fresh device data folder, so no files are left from earlier runs,
        /// and the Xplat library is initialised as the app does it at start-up.
        /// </summary>
        [ModuleInitializer]
        internal static void Start()
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA", Path.Combine(Path.GetTempPath(), "culturewalks-tests", Guid.NewGuid().ToString("N")));
            Bootstrapper.Init(new Bootstrapper.Configuration
            {
                HostInfo = new AndroidHostInfo(),
                BundledImagesBasePath = "Images",
                BundledFontsBasePath = "Fonts",
            });
        }
    }
}
