/*
 * Application configuration: identity, service endpoints and tokens, analytics and crash-logging
 * switches, and flags the app can change at runtime, such as debug mode.
 */
using System;

namespace LorroLin.CultureWalks.App.Services
{
    public interface ISettings
    {
        string AppName { get; }

        Guid InstallationId { get; }

        string AppCenterAppId { get; }

        bool AppCenterCrashLoggingEnabled { get; }

        bool IsFirstLaunch { get; set; }

        Uri APIBaseUrl { get; }

        string MapboxToken { get; }

        bool MapboxMetricsEnabled { get; set; }

        bool FirebaseAnalyticsEnabled { get; }

        bool DebugModeEnabled { get; set; }
    }
}
