/*
 * Renders Xamarin.Forms Picker controls on Android with no native background or spacing. It clears
 * the background and sets the margins and padding to zero on both the native field and the
 * renderer's own view.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using TORTATEC.CustomerApp.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Picker), typeof(PickerBorderlessRenderer))]
namespace TORTATEC.CustomerApp.Droid.Renderers
{
    public class PickerBorderlessRenderer : PickerRenderer
    {
        public static void Init()
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Picker> e)
        {
            base.OnElementChanged(e);

            // OldElement is null only when the renderer is first attached, so this styling runs
            // once per renderer and not again when the element is swapped.
            if (e.OldElement == null && Control != null)
            {
                this.Control.Background = null;
                // The new margin parameters copy the field's current layout parameters, so only
                // the margins change; the same object then goes to both views.
                ViewGroup.MarginLayoutParams p = new ViewGroup.MarginLayoutParams(this.Control.LayoutParameters);
                p.SetMargins(0, 0, 0, 0);
                this.LayoutParameters = p;
                this.Control.LayoutParameters = p;

                this.Control.SetPadding(0, 0, 0, 0);
                this.SetPadding(0, 0, 0, 0);
            }
        }

    }



}
