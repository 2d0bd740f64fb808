// Stand-in for android.app.Activity: a context that owns a window.
using Android.Views;

namespace Android.App
{
    public class Activity : ContextThemeWrapper
    {
        public Activity() : base(ContextImpl.Device)
        {
            Window = new Window(this);
        }

        public Window Window { get; }
    }
}
