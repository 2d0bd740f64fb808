/*
 * Describes the Android device and its screen for shared code. It reads each value on every access
 * from Build constants, the secure settings provider and the application context's display
 * metrics, and caches nothing.
 */
using System;
using System.Globalization;
using Android;
using Android.OS;
using Android.Provider;
using Java.Util;

namespace WelbeBex.Xplat.Droid
{
    public class AndroidHostInfo : IHostInfo
    {
        public HostOS OperatingSystem
        {
            get
            {
                return HostOS.Android;
            }
        }

        public string OperatingSystemVersion => Build.VERSION.Release;

        /// <summary>
        /// Builds "Manufacturer Model (Brand)". For example, manufacturer "acme", model "ACME X1"
        /// and brand "zeta" give "Acme X1 (Zeta)": the model's leading manufacturer name is dropped
        /// without regard to case, and the brand is added only when it differs from the
        /// manufacturer.
        /// </summary>
        public string DeviceDescription
        {
            get
            {
                // A fixed en-US culture without user overrides makes the title casing the same
                // whatever the device's language.
                var textInfo = new CultureInfo("en-US", false).TextInfo;

                // A null manufacturer becomes empty. StartsWith("") is then true, so Remove(0, 0)
                // leaves only a trim of the model.
                var manufacturer = Build.Manufacturer != null ? textInfo.ToTitleCase(Build.Manufacturer) : "";
                var model = Build.Model;
                if (model.StartsWith(manufacturer, StringComparison.OrdinalIgnoreCase))
                {
                    model = model.Remove(0, manufacturer.Length).Trim();
                }
                var alternateBrand = Build.Brand != null && !Build.Brand.Equals(Build.Manufacturer, StringComparison.OrdinalIgnoreCase) ? " (" + textInfo.ToTitleCase(Build.Brand) + ")" : "";

                return manufacturer + " " + model + alternateBrand;
            }
        }

        /// <summary>
        /// Returns the platform's per-device ANDROID_ID secure setting as text.
        /// </summary>
        public string DeviceIdentifier => Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Settings.Secure.AndroidId);

        public float ScreenDensity => Android.App.Application.Context.Resources.DisplayMetrics.Density;

        /// <summary>
        /// Converts pixels to density-independent points, so 1080 pixels at density 2.625 give
        /// about 411.4 points.
        /// </summary>
        public float ScreenWidthPoints => Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels / ScreenDensity;

        public float ScreenHeightPoints => Android.App.Application.Context.Resources.DisplayMetrics.HeightPixels / ScreenDensity;

        public int ScreenWidthPixels => Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels;

        public int ScreenHeightPixels => Android.App.Application.Context.Resources.DisplayMetrics.HeightPixels;
    }
}
