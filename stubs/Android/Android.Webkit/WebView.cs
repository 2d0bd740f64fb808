// Stand-in for android.webkit.WebView and its clients: there is no browser engine. A page is
// fetched (or taken as given) and kept as text with a back/forward history, and its links can be
// followed (TapLink); the client hears that it finished on the main looper, and the only script
// it runs is reading document.title.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;

namespace Android.Webkit
{
    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageFinished(WebView view, string url)
        {
        }
    }

    public class WebChromeClient : Java.Lang.Object
    {
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
    }

    public class WebView : Android.Views.View
    {
        static readonly HttpClient http = new HttpClient();
        readonly List<(string Url, string Html)> history = new List<(string, string)>();
        readonly Dictionary<string, Java.Lang.Object> javascriptInterfaces = new Dictionary<string, Java.Lang.Object>();
        WebViewClient client;
        int current = -1;

        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public string Url => current >= 0 ? history[current].Url : null;

        public void SetWebViewClient(WebViewClient client) => this.client = client;

        public void SetWebChromeClient(WebChromeClient client)
        {
        }

        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) => javascriptInterfaces[interfaceName] = obj;

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) =>
            Show(historyUrl ?? "about:blank", data);

        public void LoadUrl(string url) => Task.Run(async () =>
        {
            string html;
            try
            {
                html = await http.GetStringAsync(url);
            }
            catch (Exception e)
            {
                html = $"<html><head><title>Webpage not available</title></head><body>{e.Message}</body></html>";
            }

            new Handler(Looper.MainLooper).Post(() => Show(url, html));
        });

        void Show(string url, string html)
        {
            history.RemoveRange(current + 1, history.Count - current - 1);
            history.Add((url, html));
            current++;
            Finish();
        }

        void Finish() => new Handler(Looper.MainLooper).Post(() => client?.OnPageFinished(this, Url));

        /// <summary>
        /// A finger on the shown page's link with that text: the link's address, resolved against
        /// the page's, is loaded. False when the page has no such link.
        /// </summary>
        public bool TapLink(string text)
        {
            var link = current < 0 ? null : Regex.Matches(history[current].Html, "<a[^>]*href=[\"']([^\"']*)[\"'][^>]*>(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline)
                .FirstOrDefault(m => System.Net.WebUtility.HtmlDecode(m.Groups[2].Value.Trim()) == text);
            if (link == null)
                return false;
            LoadUrl(new Uri(new Uri(Url), link.Groups[1].Value).AbsoluteUri);
            return true;
        }

        public bool CanGoBack() => current > 0;

        public bool CanGoForward() => current < history.Count - 1;

        public void GoBack()
        {
            if (!CanGoBack()) return;
            current--;
            Finish();
        }

        public void GoForward()
        {
            if (!CanGoForward()) return;
            current++;
            Finish();
        }

        /// <summary>
        /// The result is JSON, as a browser gives it: the page's title as a string, else null.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            string result = "null";
            if (script.Trim() == "document.title" && current >= 0)
            {
                var title = Regex.Match(history[current].Html, "<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                result = System.Text.Json.JsonSerializer.Serialize(title.Success ? System.Net.WebUtility.HtmlDecode(title.Groups[1].Value.Trim()) : "");
            }

            new Handler(Looper.MainLooper).Post(() => resultCallback?.OnReceiveValue(new Java.Lang.String(result)));
        }
    }
}
