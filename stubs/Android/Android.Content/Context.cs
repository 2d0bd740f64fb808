// Stand-in for android.content.Context and ContextWrapper.
namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public abstract Java.IO.File CacheDir { get; }
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper(Context baseContext)
        {
            BaseContext = baseContext;
        }

        public Context BaseContext { get; }

        public override Java.IO.File CacheDir => BaseContext.CacheDir;
    }
}
