/*
 * Provides fixed app configuration and a few persisted flags. The installation id, first-launch
 * and debug flags are stored through IPreferences. Mapbox telemetry state is read and written
 * directly in Android shared preferences. The API base address can be replaced through an
 * environment variable.
 */
namespace LorroLin.CultureWalks.App.Services;

using Android.App;
using Android.Content;
using System;

public class Settings : ISettings
{
    public Settings(IPreferences preferences)
    {
        Preferences = preferences;
    }

    private IPreferences Preferences { get; }

    public string AppName => "Culture Walks";

    public string AppCenterAppId => "YOUR_APPCENTER_APP_ID";

    public bool AppCenterCrashLoggingEnabled => true;

    public Guid InstallationId
    {
        get
        {
            // The id is generated on the first read and saved, so later reads return the same
            // Guid.
            var key = "InstallationID";
            var value = Preferences.GetString(key, default(string));
            if (value == null)
            {
                value = Guid.NewGuid().ToString();
                Preferences.SetString(key, value);
            }
            return Guid.Parse(value);
        }
    }

    public bool IsFirstLaunch
    {
        // Reads true until something sets the flag.
        get => Preferences.GetBool(nameof(IsFirstLaunch), true);
        set => Preferences.SetBool(nameof(IsFirstLaunch), value);
    }

    /// <summary>
    /// CULTUREWALKS_API_BASE_URL in the environment points the app at another server.
    /// </summary>
    public Uri APIBaseUrl => new Uri(System.Environment.GetEnvironmentVariable("CULTUREWALKS_API_BASE_URL") ?? "https://api.service.example");

    public string MapboxToken =>
        "YOUR_MAPBOX_ACCESS_TOKEN";

    /// <summary>
    /// Lives in its own Android shared-preferences file rather than going through IPreferences; a
    /// missing value counts as disabled, and Apply saves without waiting for the write.
    /// </summary>
    public bool MapboxMetricsEnabled
    {
        get
        {
            var prefs = Application.Context.GetSharedPreferences("MapboxSharedPreferences", FileCreationMode.Private);
            var value = prefs.GetString("mapboxTelemetryState", "DISABLED");
            return value == "ENABLED";
        }
        set
        {
            var prefs = Application.Context.GetSharedPreferences("MapboxSharedPreferences", FileCreationMode.Private);
            prefs.Edit().PutString("mapboxTelemetryState", value ? "ENABLED" : "DISABLED").Apply();
        }
    }

    /// <summary>
    /// Fixed at true, so the analytics service's enabled checks always pass.
    /// </summary>
    public bool FirebaseAnalyticsEnabled => true;

    public bool DebugModeEnabled
    {
        get => Preferences.GetBool(nameof(DebugModeEnabled), false);
        set => Preferences.SetBool(nameof(DebugModeEnabled), value);
    }
}
