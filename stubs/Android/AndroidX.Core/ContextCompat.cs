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
    }
}
