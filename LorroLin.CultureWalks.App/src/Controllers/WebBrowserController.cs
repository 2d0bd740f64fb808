/*
 * Shows either an HTML fragment or a web address inside a navigation stack with back and forward
 * buttons. The inner content controller creates its buttons when the view loads. Each time the
 * screen has appeared, it builds the web view, attaches the button handlers and loads the content,
 * and it tears these down when the screen disappears. When a page finishes, the page client reads
 * document.title through a script callback, which trims quotes and updates the bar title and
 * analytics, and it also sets the buttons' dimming from the web view's history.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Util;
using AndroidX.AppCompat.App;
using LorroLin.CultureWalks.App.Models;
using Java.Lang;
using AAction = System.Action;
using AndroidColor = Android.Graphics.Color;
using AndroidString = Android.Text.SpannableString;
using String = System.String;
using XColour = WelbeBex.Xplat.UI.Colour;
using XSize = WelbeBex.Xplat.UI.Size;
using WelbeBex.Graphics.Icons.FontAwesome;
using WelbeBex.Xplat.UI.Droid;
using System.Diagnostics;
using WelbeBex.Xplat.UI;
using Object = Java.Lang.Object;

namespace LorroLin.CultureWalks.App.Controllers
{
    internal class WebBrowserController : NavigationController
    {
        #region Constructores

        /// <summary>
        /// Each constructor makes a content controller the root of the stack; the html form renders
        /// through the local page template, while the url form loads the address directly.
        /// </summary>
        public WebBrowserController(String html, String initialTitle) : base(new ContentController(html, initialTitle), true) { }
        public WebBrowserController(Uri url, String initialTitle) : base(new ContentController(url, initialTitle), true) { }

        #endregion

        #region Content Controller

        private class ContentController : ViewController
        {
            #region Content Controller Methods

            #region Web Controller Methods

            /// <summary>
            /// Called through the bar button handlers; both act on webView, which exists only
            /// between appearance and disappearance.
            /// </summary>
            private void GoBackNative()
            {
                webView.GoBack();
            }

            private void GoForwardNative()
            {
                webView.GoForward();
            }

            #endregion

            #endregion

            #region Variables

            /// <summary>
            /// Created again on each appearance by InitialiseWebView and removed from the view on
            /// disappearance.
            /// </summary>
            private WebView webView;

            #endregion

            #region Constructores

            /// <summary>
            /// Only Html is set here, so LoadContent takes the template branch.
            /// </summary>
            public ContentController(String html, String initialTitle)
            {
                Html = html;
                InitialTitle = initialTitle;
            }

            /// <summary>
            /// Html stays null here, so LoadContent loads this address instead.
            /// </summary>
            public ContentController(Uri url, String initialTitle)
            {
                Url = url;
                InitialTitle = initialTitle;
            }

            #endregion

            #region Properties

            private String Html { get; set; }

            private Uri Url { get; set; }

            private String InitialTitle { get; set; }

            private IImageButton BackButton { get; set; }

            private IImageButton ForwardButton { get; set; }

            #endregion

            #region ViewController Overrides

            public override bool NavigationBarIsTranslucent => false;

            public override XColour NavigationBarBackgroundColour => Theme.MainBackgroundColour;

            public override bool NavigationBarHasLightContent => false;

            public override void OnViewLoadedShared()
            {
                base.OnViewLoadedShared();

                // This title is shown until a loaded page reports a non-empty document title of
                // its own.
                NavigationItem.Title = InitialTitle;

                View.BackgroundColour = Theme.MainBackgroundColour;

                // The buttons are created here but only added to the bar, with their handlers, once
                // the web view is built after the screen has appeared.
                BackButton = this.CreateView(new ViewConfigurationDelegate<IImageButton>(v =>
                {
                    v.Image = Images.GetIcon<FontAwesomeProRegular>("chevron-left", new XSize(25, 25), 20, Theme.TextDarkColour);
                }));

                ForwardButton = this.CreateView(new ViewConfigurationDelegate<IImageButton>(v =>
                {
                    v.Image = Images.GetIcon<FontAwesomeProRegular>("chevron-right", new XSize(25, 25), 20, Theme.TextDarkColour);
                }));

                // No web view or history exists yet, so both buttons start dimmed at 0.2 alpha.
                BindNavButtons();
            }

            public override void OnViewAppearedShared(bool animated)
            {
                base.OnViewAppearedShared(animated);

                // The order matters, because LoadContent calls into the web view that
                // InitialiseWebView has just created.
                InitialiseWebView();
                LoadContent();
            }

            /// <summary>
            /// Handlers come off here so the buttons no longer hold this controller once it leaves,
            /// and the web view and the buttons' bar container go, so the next appearance builds
            /// them again.
            /// </summary>
            public override void OnViewDisappearingNative(bool animated)
            {
                base.OnViewDisappearingNative(animated);

                BackButton.Actioned -= GoBack;
                ForwardButton.Actioned -= GoForward;
                View.RemoveView(webView);
                (BackButton.AsNative().Parent as ViewGroup)?.RemoveAllViews();
            }

            #endregion

            #region Web View Methods

            private void InitialiseWebView()
            {
                // A new web view is made on each appearance, and its page client and chrome client
                // are both given this controller.
                webView = new WebView(Activity);

                // The same client instance receives page-finished events and is also exposed to
                // page scripts.
                WebViewClient client = new WebViewClient(this);
                webView.SetWebViewClient(client);
                webView.SetWebChromeClient(new WebChromeClient(this));
                webView.AddJavascriptInterface(client, "webView");
                
                webView.Settings.JavaScriptEnabled = true;
                webView.Settings.DomStorageEnabled = true;
                webView.AddJavascriptInterface(client, "WebViewClient");
                
                // The web view fills the width with wrap-content height (-1, -2) and has a bottom
                // margin of the top safe-area inset plus 30, converted by dp(); for an inset of 24
                // that is 54 dp.
                View.AddView(webView, -1, -2, (FrameLayout.LayoutParams config) =>
                {
                    config.BottomMargin = (Environment.WindowSafeAreaInsets.Top + 30f).dp();
                });

                // Add custom back/forward buttons to nav bar.
                XContainerView backAndForwardButtonContainer = new XContainerView(Activity);
                // Handlers are attached here and removed in OnViewDisappearingNative, so each
                // appearance adds exactly one pair.
                BackButton.Actioned += GoBack;
                ForwardButton.Actioned += GoForward;
                backAndForwardButtonContainer.AddView(BackButton.AsNative(), -2, -2);
                // The forward button sits 35 dp to the right of the back button in a shared
                // container, which becomes the bar's left item.
                backAndForwardButtonContainer.AddView(ForwardButton.AsNative(), -2, -2, (FrameLayout.LayoutParams config) =>
                {
                    config.LeftMargin = 35.dp();
                });
                NavigationItem.LeftBarButtonItem = new XBarButtonItem
                {
                    CustomView = backAndForwardButtonContainer
                };
            }

            private void LoadContent()
            {
                // Html is checked first, and if both Html and Url are null nothing loads. The html
                // branch uses the app's asset folder as its base URL, so relative links in the
                // fragment resolve against bundled assets.
                if (Html != null)
                {
                    //Better to load data with base URL here.
                    webView.LoadDataWithBaseURL("file:///android_asset/", WrapHtmlWithTemplate(Html), "text/html", "utf-8", null);
                }
                else
                {
                    if (Url != null)
                    {
                        webView.LoadUrl(Url.AbsoluteUri);
                    }
                }
            }

            /// <summary>
            /// Inserts InitialTitle and the fragment, exactly as given, into a fixed page that sets
            /// margins, padding, font and link colour. The doubled braces come out as single CSS
            /// braces in the interpolated string.
            /// </summary>
            private String WrapHtmlWithTemplate(String html)
            {
                return $@"<!DOCTYPE html>
<html lang='en'>
	<head>
		<title>{InitialTitle}</title>
		<meta name='viewport' content='width=device-width, initial-scale=1'>
		<style>
			html, body
			{{
				margin: 0;
			}}
			body
			{{
				padding: 15px;
				font-family: -apple-system, Roboto, Helvetica, Arial, sans-serif, 'Apple Color Emoji', 'Segoe UI Emoji', 'Segoe UI Symbol';
				font-size: 0.9em;
			}}
			a
			{{
				color: #7BC144;
			}}
		</style>
	</head>
	<body>{html}</body>
</html>";
            }

            #endregion

            /// <summary>
            /// Called from the script callback with the page's title. Each call also records a
            /// screen view named after that title, so every page finish that yields a title logs
            /// one view.
            /// </summary>
            internal void UpdateTitle(String newTitle)
            {
                NavigationItem.Title = newTitle;
                
                Analytics.TrackScreenView($"Browser - {newTitle}", nameof(WebBrowserController));
            }

            /// <summary>
            /// A button is fully opaque when history allows that direction and 0.2 alpha otherwise,
            /// to look disabled; called with no arguments, it dims both buttons.
            /// </summary>
            internal void BindNavButtons(bool hasBackStack = false, bool hasForwardStack = false)
            {
                BackButton.AsNative().Alpha = hasBackStack ? 1 : 0.2f;
                ForwardButton.AsNative().Alpha = hasForwardStack ? 1 : 0.2f;
            }

            private void GoBack(object sender, EventArgs e)
            {
                GoBackNative();
            }

            private void GoForward(object sender, EventArgs e)
            {
                GoForwardNative();
            }
        }

        private class WebViewClient : Android.Webkit.WebViewClient
        {
            #region Variables

            [Weak]
            private ContentController controller;

            #endregion

            #region Constructores

            public WebViewClient(ContentController controller)
            {
                this.controller = controller;
            }

            #endregion

            #region Methods

            /// <summary>
            /// Runs after each page load. The title is read asynchronously through
            /// JavascriptCallback, while the buttons are updated straight away from the web view's
            /// history.
            /// </summary>
            public override void OnPageFinished(WebView view, String url)
            {
                base.OnPageFinished(view, url);

                view.EvaluateJavascript("document.title", new JavascriptCallback(controller));
                controller.BindNavButtons(view.CanGoBack(), view.CanGoForward());
            }

            #endregion
        }

        private class WebChromeClient : Android.Webkit.WebChromeClient
        {
            #region Variables

            [Weak]
            private ContentController controller;

            #endregion

            #region Constructores

            public WebChromeClient(ContentController controller)
            {
                this.controller = controller;
            }

            #endregion
        }

        /// <summary>
        /// Receives the result of evaluating document.title, which arrives JSON-encoded, so a
        /// string value comes wrapped in quotes.
        /// </summary>
        private class JavascriptCallback : Object, IValueCallback
        {
            #region Variables

            [Weak]
            private ContentController controller;

            #endregion

            #region Constructores

            public JavascriptCallback(ContentController controller)
            {
                this.controller = controller;
            }

            #endregion

            #region IValueCallback Implementation

            public void OnReceiveValue(Object value)
            {
                string str = value?.ToString();
                // Skips null, blank text, the JSON null literal and an empty quoted string, so a
                // page without a title keeps the current bar title.
                if (str != null && !String.IsNullOrWhiteSpace(str) && str != "null" && str != "\"\"")
                {
                    // Strips every leading and trailing quote; for example "Gallery" in quotes
                    // becomes Gallery, and any escapes inside the text are left unchanged.
                    while (str.StartsWith("\""))
                        str = str.Substring(1);
                    while (str.EndsWith("\""))
                        str = str.Substring(0, str.Length - 1);
                    controller.UpdateTitle(str);
                }
            }

            #endregion
        }

        #endregion

    }
}
