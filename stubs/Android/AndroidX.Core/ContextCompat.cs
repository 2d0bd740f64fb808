// Stand-in for androidx.core.content.ContextCompat: library drawables are blank 24dp
// placeholders; permissions are as the device has them.
namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Android.Graphics.Drawables.Drawable GetDrawable(Android.Content.Context context, int id)
        {
            if (!Android.Content.Res.Resources.LibraryDrawables.ContainsValue(id))
                throw new Android.Content.Res.Resources.NotFoundException($"Resource ID #0x{id:x}");
            var size = (int)(24 * Android.Content.Res.Resources.System.DisplayMetrics.Density);
            var blank = Android.Graphics.Bitmap.CreateBitmap(size, size, Android.Graphics.Bitmap.Config.Argb8888);
            blank.Density = 480;
            return new Android.Graphics.Drawables.BitmapDrawable(blank);
        }

        /// <summary>
        /// The location permissions are granted as the device says; the app holds no others
        /// that it asks about.
        /// </summary>
        public static Android.Content.PM.Permission CheckSelfPermission(Android.Content.Context context, string permission) =>
            permission.Contains("LOCATION") && Android.App.Device.LocationPermissionGranted ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;
    }
}

namespace AndroidX.Core.View
{
    /// <summary>
    /// Stand-in for androidx.core.view.WindowCompat: the window keeps whether its content fits
    /// inside the system bars.
    /// </summary>
    public static class WindowCompat
    {
        public static void SetDecorFitsSystemWindows(Android.Views.Window window, bool decorFitsSystemWindows) => window.DecorFitsSystemWindows = decorFitsSystemWindows;
    }
}
