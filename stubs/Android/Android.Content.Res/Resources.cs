// Stand-in for android.content.res.Resources and android.util.DisplayMetrics: the device's
// screen is 1080x1920 pixels at density 3 (480 dpi).
namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics
        {
            Density = 3,
            ScaledDensity = 3,
            DensityDpi = 480,
            WidthPixels = 1080,
            HeightPixels = 1920,
        };
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
        public float ScaledDensity { get; set; }
        public int DensityDpi { get; set; }
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
    }
}
