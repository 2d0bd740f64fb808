/*
 * Builds the app's dependency-injection host as soon as Android constructs the application object,
 * registering shared singletons and Android implementations, then initialises the Xplat
 * bootstrapper from that host. The launcher activity registers itself on the application, starts
 * crash reporting and Mapbox, installs a root FrameLayout with a launch controller, records
 * deep-link analytics, and re-raises its lifecycle callbacks as events. Content controllers are
 * swapped through SetContentController, which re-attaches the application's MapView beneath them
 * when it has no parent. Back presses unwind presented and navigation controllers before falling
 * back to default handling, and window insets are stored on the environment in density-independent
 * units.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
using LorroLin.CultureWalks.API.Client;
using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App.Controllers;
using LorroLin.CultureWalks.App.Models;
using LorroLin.CultureWalks.App.Services;
using LorroLin.CultureWalks.App.Views;
using Com.Mapbox.Mapboxsdk;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using WelbeBex.ImageLoader;
using WelbeBex.Logging.Logcat;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat;
using Application = Android.App.Application;
using IEnvironment = LorroLin.CultureWalks.App.Services.IEnvironment;

namespace LorroLin.CultureWalks.App;

[Application(Icon = "@mipmap/ic_launcher", RoundIcon = "@mipmap/ic_launcher_round", LargeHeap = true, NetworkSecurityConfig = "@xml/network_security_config")]
[MetaData("google_analytics_automatic_screen_reporting_enabled", Value = "false")]
class Application : Android.App.Application
{
    /// <summary>
    /// Sets the static Instance before building the host, so Services is available to the activity
    /// and everything else before OnCreate runs.
    /// </summary>
    public Application(IntPtr handle, JniHandleOwnership ownerShip) : base(handle, ownerShip)
    {
        Instance = this;

        BuildHost();
    }

    public override void OnCreate()
    {
        base.OnCreate();

        // Remove crash files created during a system crash 
        // https://github.com/mapbox/mapbox-telemetry-android/issues/255
        try
        {
            // Deletes only entries whose path ends in ".crash" inside the telemetry folder; any
            // exception is swallowed so this cleanup cannot stop startup.
            if (FilesDir is {} && FilesDir.Exists())
            {
                var file = new Java.IO.File(FilesDir, "com.mapbox.android.telemetry");
                if (file.Exists())
                {
                    foreach (var crash in file.ListFiles())
                    {
                        if (crash.AbsolutePath.EndsWith(".crash"))
                        {
                            crash.Delete();
                        }
                    }
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Assigned by ApplicationActivity.OnCreate; PresentMainAppUI dereferences it, so calling that
    /// before the activity exists throws.
    /// </summary>
    public ApplicationActivity Activity { get; set; } = default!;

    IHost Host { get; set; } = default!;
    public static Application Instance { get; private set; } = default!;
    /// <summary>
    /// Usable only after BuildHost has run in the constructor.
    /// </summary>
    public IServiceProvider Services => Host.Services;

    /// <summary>
    /// Null until InitialiseMapViewAsync runs; SetContentController checks for null before
    /// re-attaching it.
    /// </summary>
    public MapView MapView { get; private set; } = null!;
    void BuildHost()
    {
        var builder = new HostBuilder();
        builder.UseContentRoot(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
        builder.ConfigureServices(services =>
        {
            // ClearProviders runs here first; the Logcat provider is added later in the same
            // callback by ConfigurePlatformServices, so that order keeps Logcat registered.
            services.AddLogging(logging =>
            {
                logging.ClearProviders();
                logging.SetMinimumLevel(LogLevel.Trace);
            });

            // Registers the already-constructed instance so other services can depend on
            // Application.
            services.AddSingleton<Application>(this);

            services.AddSingleton<ISettings, Settings>();
            services.AddSingleton<IPreferences, Preferences>();
            services.AddSingleton<ITheme, AppTheme>();
            services.AddSingleton<IAnalyticsService, FirebaseAnalyticsService>();

            services.AddSingleton<ImageLoader>();
            services.Configure<ImageLoaderOptions>(options => 
            {
                options.LogLevel = LogLevel.Trace;
                options.MemoryCacheEnabled = false;
            });
            
            // Three IXIconSource registrations follow; resolving IEnumerable<IXIconSource> yields
            // them in this order, while resolving a single IXIconSource yields the last one
            // registered.
            services.AddSingleton<WelbeBex.Graphics.Icons.XIconService>();
            services.AddSingleton<WelbeBex.Graphics.Icons.IXIconSource, LorroLin.CultureWalks.App.Icons.CultureWalksIcons>();
            services.AddSingleton<WelbeBex.Graphics.Icons.IXIconSource, WelbeBex.Graphics.Icons.FontAwesome.FontAwesomeProRegular>();
            services.AddSingleton<WelbeBex.Graphics.Icons.IXIconSource, WelbeBex.Graphics.Icons.FontAwesome.FontAwesomeProSolid>();

            services.AddSingleton<IImageService, ImageService>();
            
            services.AddSingleton<APIClient>();
            // The options depend on ISettings, so the base URL is read from settings when the
            // options are first resolved, not at registration.
            services.AddOptions<APIClientOptions>().Configure<ISettings>((options, settings) => 
            {
                options.BaseUrl = settings.APIBaseUrl;
                options.ClientType = ClientTypes.mobile;
                options.MessageLogLevel = LogLevel.None;
            });

            services.AddSingleton<DataProvider>();
            ConfigurePlatformServices(services);
        });
        Host = builder.Build();

        // Must run after Build, since it resolves IHostInfo and IAppInfo, which come from
        // ConfigurePlatformServices.
        Bootstrapper.Init(new Bootstrapper.Configuration()
        {
            Logger = Services.GetRequiredService<ILoggerFactory>().CreateLogger("Xplat"),
            HostInfo = Services.GetRequiredService<IHostInfo>(),
            AppInfo = Services.GetRequiredService<IAppInfo>(),
            BundledImagesBasePath = "Images",
            BundledFontsBasePath = "Fonts"
        });
    }

    void ConfigurePlatformServices(IServiceCollection services)
    {
        services.AddLogging(logging =>
        {            
            logging.AddLogcat(config =>
            {
                // Strips the app namespace from logger category names so Logcat tags stay short.
                config.RemoveTagPrefixes = new string[] { "LorroLin.CultureWalks.App." };
            });
        });

        services.AddSingleton<IEnvironment, AndroidEnvironment>();
        services.AddSingleton<IAppInfo, WelbeBex.Xplat.Droid.AndroidAppInfo>();
        services.AddSingleton<IHostInfo, WelbeBex.Xplat.Droid.AndroidHostInfo>();
        services.AddSingleton<WelbeBex.Graphics.IBitmapProcessor, WelbeBex.Graphics.BitmapProcessor>();
        services.AddSingleton<IAudioPlayer, AndroidAudioPlayer>();
        services.AddSingleton<ITextToSpeechService, AndroidTextToSpeechService>();
        services.AddSingleton<IShareService, AndroidShareService>();
    }

    public void AddMapViewToWindow(MapView mapView)
    {
    }
    
    public void PresentMainAppUI()
    {
        // The root NavigationController starts with HomeController, which is the shape
        // OnBackPressed matches for its custom handling.
        Activity.SetContentController(new NavigationController(new HomeController(), false));
    }

    /// <summary>
    /// The property is assigned before awaiting initialisation, so a SetContentController call made
    /// in the meantime can already attach the map view.
    /// </summary>
    public async Task InitialiseMapViewAsync()
    {
        var theme = Services.GetRequiredService<ITheme>();
        MapView = new MapView(theme.MapboxStyleUri);
        AddMapViewToWindow(MapView);
        await MapView.InitialiseAsync();
    }
}

/// <summary>
/// The listed configuration changes are delivered to the running activity instead of recreating it,
/// and orientation is fixed to portrait.
/// </summary>
[Activity(MainLauncher = true, Label = "Culture Walks", Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.UiMode | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.SmallestScreenSize)] 
public class ApplicationActivity : WelbeBex.Xplat.UI.Droid.XAppCompatActivity, View.IOnApplyWindowInsetsListener
{
    /// <summary>
    /// Each lifecycle event is raised after the base callback returns, so subscribers observe the
    /// activity already in the new state.
    /// </summary>
    public event EventHandler<InstanceStateEventArgs>? Create;
    public event EventHandler? Start;
    public event EventHandler? Resume;
    public event EventHandler? Pause;
    public event EventHandler? Stop;
    public event EventHandler<InstanceStateEventArgs>? SaveInstanceState;
    public event EventHandler? LowMemory;
    public event EventHandler? Destroy;
    public event EventHandler<RequestPermissionsResultEventArgs>? RequestPermissionsResult;
    
    public class InstanceStateEventArgs : EventArgs
    {
        public InstanceStateEventArgs(Bundle instanceState)
        {
            InstanceState = instanceState;
        }

        public Bundle InstanceState { get; }
    }

    public class RequestPermissionsResultEventArgs : EventArgs
    {
        public RequestPermissionsResultEventArgs(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            RequestCode = requestCode;
            Permissions = permissions;
            GrantResults = grantResults;
        }

        public int RequestCode { get; }
        public string[] Permissions { get; }
        [GeneratedEnum]
        public global::Android.Content.PM.Permission[] GrantResults { get; }
        /// <summary>
        /// A subscriber sets this to true to stop the activity passing the result on to the base
        /// implementation.
        /// </summary>
        public bool Handled { get; set; }
    }

    [Inject]
    ILogger Log { get; set; } = default!;
    [Inject]
    IEnvironment Environment { get; set; } = default!;
    [Inject]
    IImageService Images { get; set; } = default!;
    [Inject]
    IAnalyticsService Analytics { get; set; } = default!;

    public FrameLayout RootView { get; private set; } = default!;

    protected override void OnCreate(Bundle? savedInstanceState)
    {
        // Injects the [Inject] properties before base.OnCreate, so Environment, Log, Images and
        // Analytics are usable for the rest of this method.
        ExtensionsAndUtilities.BindDependencies(this);
        base.OnCreate(savedInstanceState);
        LorroLin.CultureWalks.App.Application.Instance.Activity = this;

        if (Environment.Settings.AppCenterCrashLoggingEnabled)
        {
            AppCenter.Start(Environment.Settings.AppCenterAppId, typeof(Crashes));
        }

        Xamarin.Essentials.Platform.Init(this, savedInstanceState);

        // Metrics are switched off before Mapbox is initialised with the token.
        Environment.Settings.MapboxMetricsEnabled = false;
        Mapbox.GetInstance(this, Environment.Settings.MapboxToken);

        // Drawing edge to edge means the app receives insets through this listener and must apply
        // the safe area itself.
        Window!.DecorView.SetOnApplyWindowInsetsListener(this);
        WindowCompat.SetDecorFitsSystemWindows(Window, false);

        RootView = new FrameLayout(this);
        SetContentView(RootView);

        // LaunchController is shown first; PresentMainAppUI later replaces it with the home
        // navigation stack.
        SetContentController(new LaunchController());

        var uri = Intent?.Data;
        try
        {
            if (uri is {})
            {                
                var parameters = new Dictionary<string, string>();
                // Copies only deep-link tags that have a non-blank query value; a listed tag
                // present but empty is left out.
                foreach (var tag in Analytics.DeepLinkTags)
                {
                    var value = uri.GetQueryParameter(tag);
                    if (!string.IsNullOrWhiteSpace(value))
                        parameters.Add(tag, value);
                }

                // Indexer assignment sets these two keys even if a tag of the same name was
                // already added.
                parameters["screenname"] = "Walks";
                parameters["screenclass"] = nameof(HomeMapController);

                Analytics.TrackEvents(new AnalyticsEvent(AnalyticsEventType.DeepLink, parameters));            
            }
        }
        catch(Exception ex)
        {
            Log.Error($"Failed to track analytics for deep link, URL: {uri}", ex);
        }

        // On a fresh launch savedInstanceState is null, so subscribers can receive null
        // InstanceState.
        Create?.Invoke(this, new InstanceStateEventArgs(savedInstanceState!));
    }

    /// <summary>
    /// Captures the old controller's view before the base call replaces ContentController, removes
    /// it from its parent afterwards, and re-adds the map view at index 0 only when it is detached,
    /// keeping it beneath the controller views.
    /// </summary>
    internal void SetContentController(WelbeBex.Xplat.UI.Droid.XViewController controller)
    {
        // keep the old controller view for removal
        var oldController = ContentController?.View;

        // set new controller
        base.SetContentController(controller, RootView!);
        
        (oldController?.Parent as ViewGroup)?.RemoveView(oldController);

        // ensure map view is still in the root
        var mapView = ((LorroLin.CultureWalks.App.Application)Application).MapView;
        if (mapView is not null && mapView.Parent is null)
        {
            RootView!.AddView(mapView, 0, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        Start?.Invoke(this, EventArgs.Empty);
    }

    protected override void OnResume()
    {
        base.OnResume();
        Resume?.Invoke(this, EventArgs.Empty);
    }

    protected override void OnPause()
    {
        base.OnPause();
        Pause?.Invoke(this, EventArgs.Empty);
    }

    protected override void OnStop()
    {
        base.OnStop();
        Stop?.Invoke(this, EventArgs.Empty);
    }

    protected override void OnSaveInstanceState(Bundle outState)
    {
        base.OnSaveInstanceState(outState);
        SaveInstanceState?.Invoke(this, new InstanceStateEventArgs(outState));
    }

    public override void OnLowMemory()
    {
        // Frees cached images before the base handler and subscribers react to low memory.
        Images.PurgeMemoryCache();

        base.OnLowMemory();
        LowMemory?.Invoke(this, EventArgs.Empty);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Destroy?.Invoke(this, EventArgs.Empty);
    }

    public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
    {
        // Every subscriber runs; only the final Handled value decides whether the base
        // implementation is skipped.
        if (RequestPermissionsResult is not null)
        {
            var args = new RequestPermissionsResultEventArgs(requestCode, permissions, grantResults);
            RequestPermissionsResult(this, args);
            if (args.Handled)
                return;
        }

        base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
    }

    [Obsolete]
    public override void OnBackPressed()
    {
        // Custom handling applies only when the root is a NavigationController whose first
        // controller is HomeController; any other root gets default back behaviour.
        if (ContentController is NavigationController { Controllers: [HomeController, ..]} nav)
        {
            // don't dismiss a controller if an alert is showing
            if (Alert.HasOpenAlert)
                return;

            // Starts from a controller presented over the root, else over the top of the
            // navigation stack, then walks to the deepest presented controller.
            var controller = (ContentController as WelbeBex.Xplat.UI.Droid.XViewController)!.PresentedController ?? nav.TopController.PresentedController;
            while (controller?.PresentedController is not null)
            {
                controller = controller.PresentedController;
            }

            if (controller is not null)
            {
                // if the presented controller is a nav, pop to the root controller if it's deeper
                if (controller is WelbeBex.Xplat.UI.INavigationController presentedNav && presentedNav.Controllers.Length > 1)
                {
                    presentedNav.PopController(true);
                }
                else
                {
                    controller.DismissController(true);
                }
                return;
            }
            else
            {
                // root controller is a nav and is deeper than root view
                if (nav.Controllers.Length > 1)
                {
                    nav.PopController(true);
                    return;
                }
            }
        }    
        
        base.OnBackPressed();
    }

    WindowInsets View.IOnApplyWindowInsetsListener.OnApplyWindowInsets(View v, WindowInsets insets)
    {
        // The cast relies on IEnvironment being registered as AndroidEnvironment in
        // ConfigurePlatformServices.
        var environment = (AndroidEnvironment)Environment;
        // Pixel insets are divided by screen density; for example a stable top inset of 72 pixels
        // at density 3 becomes 24.
        environment.WindowSafeAreaInsets = new()
        {
            Left = insets.StableInsetLeft  / Environment.ScreenDensity,
            Top = insets.StableInsetTop / Environment.ScreenDensity,
            Right = insets.StableInsetRight / Environment.ScreenDensity,
            Bottom = insets.StableInsetBottom / Environment.ScreenDensity
        };
        // The insets are returned unchanged, so child views still receive them.
        return insets;
    }
}
