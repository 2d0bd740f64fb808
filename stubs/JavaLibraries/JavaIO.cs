// Stand-in for java.io's character readers and writers over strings.
namespace Java.IO
{
    public abstract class Reader : Java.Lang.Object
    {
        internal abstract string ReadToEnd();
    }

    public class StringReader : Reader
    {
        readonly string text;

        public StringReader(string s)
        {
            // A null string is kept here, where java.io's StringReader throws
            // NullPointerException.
            text = s;
        }

        internal override string ReadToEnd() => text;
    }

    public abstract class Writer : Java.Lang.Object
    {
        public abstract void Write(string str);

        public virtual void Flush()
        {
        }
    }

    public class StringWriter : Writer
    {
        readonly System.Text.StringBuilder text = new System.Text.StringBuilder();

        public override void Write(string str) => text.Append(str);

        public override string ToString() => text.ToString();
    }
}
