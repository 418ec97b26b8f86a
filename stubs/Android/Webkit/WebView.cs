/* Stand-in for Mono.Android's Android.Webkit.WebView, WebSettings and WebViewClient: a web view
   keeps its settings, its client and the URL it loaded. */
using Android.Content;
using Android.Views;

namespace Android.Webkit
{
    public class WebView : View
    {
        public WebView(Context context) : base(context)
        {
            Settings = new WebSettings();
        }

        public WebSettings Settings { get; }

        public WebViewClient WebViewClient { get; private set; }

        public string Url { get; private set; }

        public void SetWebViewClient(WebViewClient client)
        {
            WebViewClient = client;
        }

        /// <summary>
        /// Only records the URL; unlike Android, nothing is fetched or shown.
        /// </summary>
        public void LoadUrl(string url)
        {
            Url = url;
        }
    }

    public class WebSettings : Java.Lang.Object
    {
        internal WebSettings()
        {
        }

        public bool LoadWithOverviewMode { get; set; }

        public bool UseWideViewPort { get; set; }

        public bool BuiltInZoomControls { get; set; }

        /// <summary>
        /// Ignores its argument, unlike Android's zoom setting.
        /// </summary>
        public void SetSupportZoom(bool support)
        {
        }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            return false;
        }
    }
}
