// Stand-in for android.net.Uri: a parsed URI and its query parameters.
using System.Linq;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public string Scheme => text.Contains(':') ? text[..text.IndexOf(':')] : null;

        public string GetQueryParameter(string key)
        {
            // An opaque URI is parsed for its query here as well, where Android's
            // getQueryParameter throws UnsupportedOperationException.
            var query = text.Contains('?') ? text[(text.IndexOf('?') + 1)..].Split('#')[0] : "";
            return query.Split('&', System.StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split('=', 2))
                .Where(pair => System.Uri.UnescapeDataString(pair[0]) == key)
                .Select(pair => pair.Length > 1 ? System.Uri.UnescapeDataString(pair[1].Replace('+', ' ')) : "")
                .FirstOrDefault();
        }

        public override string ToString() => text;
    }
}
