/*
 * Web view client that runs the given script in the view after each page finishes loading. It runs
 * the base client's own finished-page handling first, so every newly loaded page gets the script's
 * definitions again.
 */
using Xamarin.Forms.Platform.Android;

namespace TORTATEC.CustomerApp.Droid.Renderers
{
    // Defines invokeCSharpAction in the page once it has loaded.
    public class JavascriptWebViewClient : FormsWebViewClient
    {
        readonly string _javascript;

        public JavascriptWebViewClient(WebViewCustom renderer, string javascript) : base(renderer)
        {
            _javascript = javascript;
        }

        public override void OnPageFinished(global::Android.Webkit.WebView view, string url)
        {
            base.OnPageFinished(view, url);
            view.EvaluateJavascript(_javascript, null);
        }
    }
}
