// Stand-in for android.view.Window: holds the decor view, the root of the activity's views.
using Android.Content;

namespace Android.Views
{
    public class Window : Java.Lang.Object
    {
        public Window(Context context)
        {
            DecorView = new DecorViewGroup(context);
        }

        public View DecorView { get; }

        class DecorViewGroup : Android.Widget.FrameLayout
        {
            public DecorViewGroup(Context context) : base(context)
            {
            }
        }
    }
}
