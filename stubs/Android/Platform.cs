// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init, FormsAppCompatActivity and the renderer bases the
// app's renderers derive from. The device creates no renderers; LoadApplication hands the app to the device.
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.Forms
{
    public static class Forms
    {
        // Xamarin.Forms' main thread becomes the device's UI thread.
        public static void Init(Context activity, Bundle bundle)
        {
            // Only Device.PlatformServices is set. The library's Forms.Init also does further
            // Android setup, such as registering the renderers.
            Device.PlatformServices = ActivityHost.PlatformServices;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            // The app is only handed to the device so it can start. The library also builds the
            // native platform and shows the app's MainPage here.
            ActivityHost.Load(application);
        }

        // Back goes to the top modal page, else to the main page; the activity closes when neither handles it.
        public override void OnBackPressed()
        {
            var mainPage = ActivityHost.Application?.MainPage;
            var modals = mainPage?.Navigation.ModalStack;
            if (modals != null && modals.Count > 0)
            {
                if (!modals[modals.Count - 1].SendBackButtonPressed())
                {
                    mainPage.Navigation.PopModalAsync();
                }
                return;
            }
            if (mainPage == null || !mainPage.SendBackButtonPressed())
            {
                base.OnBackPressed();
            }
        }
    }

    public class ElementChangedEventArgs<TElement> : System.EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.ViewGroup
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TView Element { get; private set; }

        public TNativeView Control { get; private set; }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }

        protected void SetNativeControl(TNativeView control)
        {
            // The control is only stored. The library also adds it as the renderer's child view.
            Control = control;
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, global::Android.Widget.EditText>
    {
        public EntryRenderer(Context context) : base(context)
        {
        }
    }

    public class PickerRenderer : ViewRenderer<Picker, global::Android.Widget.EditText>
    {
        [System.Obsolete("Use PickerRenderer(Context) instead")]
        public PickerRenderer() : base(global::Android.App.Application.Context)
        {
        }

        public PickerRenderer(Context context) : base(context)
        {
        }
    }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        public WebViewRenderer(Context context) : base(context)
        {
        }
    }

    public class FormsWebViewClient : global::Android.Webkit.WebViewClient
    {
        public FormsWebViewClient(WebViewRenderer renderer)
        {
        }
    }
}
