// Stand-in for android.content.Context and ContextWrapper.
namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper(Context baseContext)
        {
            BaseContext = baseContext;
        }

        public Context BaseContext { get; }
    }
}
