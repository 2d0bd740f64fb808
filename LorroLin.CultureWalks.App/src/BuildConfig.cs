/*
 * Compile-time constants for the app's name and organisation, the API base address, crash logging,
 * analytics and the map access token; because they are const, their values are baked into every
 * place that uses them at build time.
 */
namespace LorroLin.CultureWalks.App
{
    public static class BuildConfig
    {

        #region Platform

        private const bool Android = true;
        private const bool iOS = false;

        #endregion

        public const string OrganisationName = "Northgate Council";
        public const string AppName = "Culture Walks";

        public const string AppCenterAppId = "YOUR_APPCENTER_APP_ID";
        public const bool AppCenterCrashLoggingEnabled = true;

        public const string APIBaseUrl = "https://api.tourguide-platform.example";

        public const string MapboxToken = "YOUR_MAPBOX_ACCESS_TOKEN";

        public const bool FirebaseAnalyticsEnabled = true;
    }
}
