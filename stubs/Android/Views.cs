// Stand-in for Mono.Android's native views as the app's renderers touch them: Android.Views (View, ViewGroup,
// GravityFlags), Android.Widget.EditText, Android.Graphics.Drawables.Drawable and Android.Webkit.
// Nothing is drawn; the web view keeps its client and bridges and tells the client when a page is loaded.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }
}

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        Center = 17
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
        }

        public Drawable Background { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public void SetBackground(Drawable background)
        {
            Background = background;
        }

        /// <summary>
        /// The padding is ignored here.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom)
        {
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context)
        {
        }

        public class LayoutParams : Java.Lang.Object
        {
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(LayoutParams source)
            {
            }

            /// <summary>
            /// The margins are ignored here.
            /// </summary>
            public void SetMargins(int left, int top, int right, int bottom)
            {
            }
        }
    }
}

namespace Android.Widget
{
    public class EditText : Android.Views.View
    {
        public EditText(Context context) : base(context)
        {
        }

        public Android.Views.GravityFlags Gravity { get; set; }
    }
}

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }

        public bool DatabaseEnabled { get; set; }

        public bool DomStorageEnabled { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageFinished(WebView view, string url)
        {
        }
    }

    public class WebView : Android.Views.ViewGroup
    {
        readonly Dictionary<string, Java.Lang.Object> javascriptInterfaces = new Dictionary<string, Java.Lang.Object>();
        WebViewClient client;

        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public string Url { get; private set; }

        public void SetWebViewClient(WebViewClient client)
        {
            this.client = client;
        }

        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName)
        {
            javascriptInterfaces[interfaceName] = obj;
        }

        public void RemoveJavascriptInterface(string name)
        {
            javascriptInterfaces.Remove(name);
        }

        public void LoadUrl(string url)
        {
            Url = url;
            // No page is fetched. The client hears OnPageFinished at once, inside LoadUrl, whereas
            // Android loads the page and calls back later.
            client?.OnPageFinished(this, url);
        }

        /// <summary>
        /// The script is not run and resultCallback is never called. Android runs the script and
        /// passes its result to the callback.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
        }
    }
}
