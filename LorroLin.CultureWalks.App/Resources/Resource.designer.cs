// The app's resource ids, as the Android build generates them from Resources/: only the
// resources the code uses.
namespace LorroLin.CultureWalks.App
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int launch_background = 0x7f020000;
            public const int scroll_popup_drawable = 0x7f020001;
            public const int scroll_thumb_drawable = 0x7f020002;
            public const int scroll_track_drawable = 0x7f020003;
        }
    }
}
