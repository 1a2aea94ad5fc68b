/*
 * Renders the shared WebViewCustom control as an Android WebView that loads a page from the app's
 * assets and gives that page's JavaScript an object named jsBridge. A custom client receives a
 * javascript: URL that defines invokeCSharpAction, which scripts call to reach
 * jsBridge.invokeAction. When the Forms element changes, the bridge is removed and the old element
 * cleaned up before the new element is wired in.
 */
using Android.Content;
using Android.Webkit;
using TORTATEC.CustomerApp.Controls;
using TORTATEC.CustomerApp.Droid.Renderers;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(TORTATEC.CustomerApp.Controls.WebViewCustom), typeof(TORTATEC.CustomerApp.Droid.Renderers.WebViewCustom))]
namespace TORTATEC.CustomerApp.Droid.Renderers
{
    /// <summary>
    /// Hybrid WebView renderer with a JavaScript bridge.
    /// </summary>
    public class WebViewCustom : WebViewRenderer
    {
        /// <summary>
        /// This page-side helper forwards data to the interface registered as jsBridge below, so
        /// the two names must match.
        /// </summary>
        const string JavascriptFunction = "function invokeCSharpAction(data){jsBridge.invokeAction(data);}";
        readonly Context _context;

        public WebViewCustom(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            // Control is null only on the first call, so each renderer creates one native WebView
            // with JavaScript, database and DOM storage enabled.
            if (Control == null)
            {
                // initial set up
                var webView = new global::Android.Webkit.WebView(_context);
                webView.Settings.JavaScriptEnabled = true;
                webView.Settings.DatabaseEnabled = true;
                webView.Settings.DomStorageEnabled = true;
                SetNativeControl(webView);
            }

            // On detaching from an old element, the bridge is unregistered and that element's
            // Cleanup is called.
            if (e.OldElement != null && Control != null)
            {
                Control.RemoveJavascriptInterface("jsBridge");
                var hybridWebView = e.OldElement as TORTATEC.CustomerApp.Controls.WebViewCustom;
                hybridWebView.Cleanup();
            }

            // The settings are applied again for each new element, along with a fresh client and
            // bridge.
            if (e.NewElement != null && Control != null)
            {
                // configure the control (i.e. Android WebView (native control), not Xamarin Forms WebView)
                Control.Settings.JavaScriptEnabled = true;
                Control.Settings.DatabaseEnabled = true;
                Control.Settings.DomStorageEnabled = true;
                Control.SetWebViewClient(new JavascriptWebViewClient(this, $"javascript: {JavascriptFunction}"));
                Control.AddJavascriptInterface(new JSBridge(this), "jsBridge");
                Control.LoadUrl($"file:///android_asset/{((TORTATEC.CustomerApp.Controls.WebViewCustom)Element).Uri}"); // without this line we have a blank white view, i.e. no content is displayed (even though we enter OnElementChanged())
            }
        }

        /// <summary>
        /// dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The attached Forms element is cleaned up only on managed disposal, not when called
            // from a finalizer.
            if (disposing)
            {
                ((TORTATEC.CustomerApp.Controls.WebViewCustom)this.Element).Cleanup();
            }

            base.Dispose(disposing);
        }


    }
}
