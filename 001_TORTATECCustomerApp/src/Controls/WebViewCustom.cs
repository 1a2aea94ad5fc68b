using System;
using Xamarin.Forms;

namespace TORTATEC.CustomerApp.Controls
{
    // Hybrid WebView: the Android renderer loads the local page Uri and forwards the page's invokeCSharpAction(data) to InvokeAction.
    public class WebViewCustom : WebView
    {
        Action<string> action;

        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(WebViewCustom), default(string));

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        public void RegisterAction(Action<string> callback)
        {
            action = callback;
        }

        public void Cleanup()
        {
            action = null;
        }

        public void InvokeAction(string data)
        {
            action?.Invoke(data);
        }
    }
}
