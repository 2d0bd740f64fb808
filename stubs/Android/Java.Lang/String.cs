// Stand-in for java.lang.String and CharSequence as Xamarin binds them.
namespace Java.Lang
{
    public interface ICharSequence
    {
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;

        public String(string value)
        {
            this.value = value ?? "";
        }

        public override string ToString() => value;
    }
}
