/*
 * Java object exposed to the page's JavaScript. The Export and JavascriptInterface attributes make
 * invokeAction callable from script, and each call is passed to the Forms control that the
 * renderer wraps.
 */
using Android.Webkit;
using Java.Interop;

namespace TORTATEC.CustomerApp.Droid.Renderers
{
    // The page's jsBridge: invokeAction(data) goes to the control's InvokeAction.
    public class JSBridge : Java.Lang.Object
    {
        readonly WebViewCustom _renderer;

        public JSBridge(WebViewCustom renderer)
        {
            _renderer = renderer;
        }

        [JavascriptInterface]
        [Export("invokeAction")]
        public void InvokeAction(string data)
        {
            ((TORTATEC.CustomerApp.Controls.WebViewCustom)_renderer.Element).InvokeAction(data);
        }
    }
}
