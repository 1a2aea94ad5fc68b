// Stand-in for Xamarin.Forms: the iOS-specific attached property the app's XAML sets (ios:Page.UseSafeArea); no effect on Android.
namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    public static partial class Page
    {
        public static readonly BindableProperty UseSafeAreaProperty = BindableProperty.CreateAttached("UseSafeArea", typeof(bool), typeof(Page), false);

        public static bool GetUseSafeArea(BindableObject element) => (bool)element.GetValue(UseSafeAreaProperty);
        public static void SetUseSafeArea(BindableObject element, bool value) => element.SetValue(UseSafeAreaProperty, value);
    }
}
