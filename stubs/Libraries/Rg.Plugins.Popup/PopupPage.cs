// Stand-in for Rg.Plugins.Popup: PopupPage (a ContentPage shown above the app's pages) and the
// animation type its XAML names. Nothing is animated.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public partial class PopupPage : ContentPage
    {
        /// <summary>
        /// The value is only stored. There is no background to tap in this stub, so it never closes
        /// anything.
        /// </summary>
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(object), typeof(PopupPage), null);

        public bool CloseWhenBackgroundIsClicked
        {
            get { return (bool)GetValue(CloseWhenBackgroundIsClickedProperty); }
            set { SetValue(CloseWhenBackgroundIsClickedProperty, value); }
        }

        public object Animation
        {
            get { return GetValue(AnimationProperty); }
            set { SetValue(AnimationProperty, value); }
        }
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }

    public partial class MoveAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }

        public MoveAnimationOptions PositionOut { get; set; }
    }
}
