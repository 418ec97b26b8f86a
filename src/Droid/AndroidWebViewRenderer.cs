/*
 * Sets up every Forms WebView to fit pages to the screen and allow pinch zoom. It hands link
 * navigation to MyWebViewClient, which opens each well-formed URL outside the WebView through an
 * ACTION_VIEW intent started from MainActivity.Instance.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using miriLio.Droid;
using Uri = Android.Net.Uri;
using Android.Content;
using Java.Net;

[assembly: ExportRenderer(typeof(Xamarin.Forms.WebView), typeof(AndroidWebViewRenderer))]
namespace miriLio.Droid
{
    public class AndroidWebViewRenderer : WebViewRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);

            var browser = Control;
            // Nothing is configured while Control is null.
            if (browser == null) return;

            browser.Settings.LoadWithOverviewMode = true;
            browser.Settings.UseWideViewPort = true;

            browser.Settings.SetSupportZoom(true);
            browser.Settings.BuiltInZoomControls = true;

            browser.SetWebViewClient(new MyWebViewClient());
        }
    }

    public class MyWebViewClient : Android.Webkit.WebViewClient
    {
        public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, string url)
        {
            try
            {
                // Building a java.net.URL throws for a malformed string, and the catch then
                // returns false so the WebView loads the URL itself. A well-formed URL returns
                // true once the intent starts, and the WebView stays on its current page.
                var javaUrl = new URL(url);
                Intent intent = new Intent(Intent.ActionView);
                intent.SetData(Uri.Parse(url));
                MainActivity.Instance.StartActivity(intent);
                return true;
            }
            catch(Exception ex)
            {
                return false;
            }
        }
    }
}
