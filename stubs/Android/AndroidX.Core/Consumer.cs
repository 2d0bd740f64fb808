// Stand-in for androidx.core.util.Consumer.
namespace AndroidX.Core.Util
{
    public interface IConsumer : Android.Runtime.IJavaObject
    {
        void Accept(Java.Lang.Object t);
    }
}
