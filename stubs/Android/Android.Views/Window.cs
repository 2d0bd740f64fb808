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

        /// <summary>
        /// The decor view lays its children out over its whole frame.
        /// </summary>
        class DecorViewGroup : ViewGroup
        {
            public DecorViewGroup(Context context) : base(context)
            {
            }

            protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
            {
                for (var i = 0; i < ChildCount; i++)
                {
                    GetChildAt(i).Layout(0, 0, right - left, bottom - top);
                }
            }
        }
    }
}
