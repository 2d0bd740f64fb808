/*
 * Holds process-wide services that are configured once through Init and read through static
 * properties guarded by one lock. Every guarded getter throws until Init has run. A
 * Configuration's defaults are copied from the current static fields, so one built before Init
 * starts with a null logger sink, a generic host info, null app info and settings store, and empty
 * base paths. An app info or settings store left null is created lazily on first read, with the
 * implementation chosen from HostInfo.OperatingSystem. Init also builds the shared image loader
 * with the resolved logger.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using WelbeBex.Xplat;
using WelbeBex.Xplat.Droid;
using WelbeBex.Xplat.Generic;
using WelbeBex.Xplat.iOS;
using WelbeBex.Xplat.macOS;

namespace WelbeBex.Xplat
{
    public static class Bootstrapper
    {
        /// <summary>
        /// Property initializers read the static fields when the object is constructed, so AppInfo
        /// and SettingsStore start as null, and the getters then create them lazily.
        /// </summary>
        public class Configuration
        {
            public ILogger Logger { get; set; } = Bootstrapper.logger;
            public IHostInfo HostInfo { get; set; } = Bootstrapper.hostInfo;
            public IAppInfo AppInfo { get; set; } = Bootstrapper.appInfo;
            public ISettingsStore SettingsStore { get; set; } = Bootstrapper.settingsStore;
            public string BundledImagesBasePath { get; set; } = Bootstrapper.bundledImagesBasePath;
            public string BundledFontsBasePath { get; set; } = Bootstrapper.bundledFontsBasePath;
        }

        /// <summary>
        /// One lock covers Init and every guarded getter, so a reader never sees a half-applied
        /// configuration.
        /// </summary>
        private static readonly object locker = new object();

        private static bool inited;
        private static ILogger logger = NullLogger.Instance;
        private static IHostInfo hostInfo = new GenericHostInfo();
        private static IAppInfo? appInfo = null;
        private static ISettingsStore? settingsStore = null;
        private static WelbeBex.ImageLoader.ImageLoader? imageLoader = null;
        private static string bundledImagesBasePath = "";
        private static string bundledFontsBasePath = "";

        public static void Init(Configuration configuration)
        {
            lock (locker)
            {
                // The check and the flag are set under the lock, so concurrent or repeated calls
                // let exactly one Init through; the rest throw.
                if (inited) throw new System.InvalidOperationException($"{nameof(Bootstrapper)}.{nameof(Init)}() can only be called once.");
                inited = true;
                // Only the logger gets a fallback; the other values are stored as given.
                logger = configuration.Logger ?? NullLogger.Instance;
                hostInfo = configuration.HostInfo;
                appInfo = configuration.AppInfo;
                settingsStore = configuration.SettingsStore;
                // Built after the logger is resolved, so the image loader logs to the same sink as
                // the rest.
                imageLoader = new WelbeBex.ImageLoader.ImageLoader(logger, new WelbeBex.ImageLoader.ImageLoaderOptions()
                {
                    Identifier = "XplatImageLoader"
                });
                bundledImagesBasePath = configuration.BundledImagesBasePath;
                bundledFontsBasePath = configuration.BundledFontsBasePath;
            }
        }

        public static ILogger Logger
        {
            get
            {
                lock (locker)
                {
                    CheckNotInited();
                    return logger;
                }
            }
        }

        public static IHostInfo HostInfo
        {
            get
            {
                lock (locker)
                {
                    CheckNotInited();
                    return hostInfo;
                }
            }
        }

        public static IAppInfo AppInfo
        {
            get
            {
                lock (locker)
                {
                    CheckNotInited();

                    if (appInfo == null)
                    {
                        // Reading HostInfo re-enters the lock already held here; C# locks are
                        // reentrant on the same thread, so this does not deadlock.
                        switch (HostInfo.OperatingSystem)
                        {
                            case HostOS.Android:
                                appInfo = new AndroidAppInfo();
                                break;
                            case HostOS.iOS:
                                appInfo = new iOSAppInfo();
                                break;
                            case HostOS.macOS:
                                appInfo = new macOSAppInfo();
                                break;
                            // Windows has no case here, so it falls through to the generic app
                            // info.
                            default:
                                appInfo = new GenericAppInfo();
                                break;
                        }
                    }

                    return appInfo;
                }
            }
        }

        public static ISettingsStore SettingsStore
        {
            get
            {
                lock (locker)
                {
                    CheckNotInited();

                    if (settingsStore == null)
                    {
                        switch (HostInfo.OperatingSystem)
                        {
                            case HostOS.Android:
                                settingsStore = new AndroidSettingsStore();
                                break;
                            case HostOS.iOS:
                            // iOS and macOS share one store; any unlisted OS, Linux for example,
                            // falls to the XML store.
                            case HostOS.macOS:
                                settingsStore = new WelbeBex.Xplat.Darwin.DarwinSettingsStore();
                                break;
                            case HostOS.Windows:
                                settingsStore = new WelbeBex.Xplat.Windows.WindowsSettingsStore();
                                break;
                            default:
                                settingsStore = new XMLSettingsStore();
                                break;
                        }
                    }

                    return settingsStore;
                }
            }
        }

        internal static WelbeBex.ImageLoader.ImageLoader ImageLoader
        {
            get
            {
                lock (locker)
                {
                    CheckNotInited();
                    // Init always assigns the loader, so once the check passes it is non-null.
                    return imageLoader!;
                }
            }
        }

        /// <summary>
        /// These two skip the lock and the init check; before Init they return empty strings.
        /// </summary>
        public static string BundledImagesBasePath => bundledImagesBasePath;

        public static string BundledFontsBasePath => bundledFontsBasePath;
        
        /// <summary>
        /// Throws when Init has not run; each guarded getter calls this first, inside the lock.
        /// </summary>
        private static void CheckNotInited()
        {
            if (!inited) throw new System.InvalidOperationException($"{nameof(Bootstrapper)}.{nameof(Init)}() must be called before accessing any properties.");
        }
    }
}
