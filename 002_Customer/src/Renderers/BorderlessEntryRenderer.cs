/*
 * Replaces the Android renderer for Xamarin.Forms Entry controls so that the native text field has
 * no background, padding or default underline, and its text is centred.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Java.Lang;
using TORTATEC.CustomerApp.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.Entry), typeof(BorderlessEntryRenderer))]
namespace TORTATEC.CustomerApp.Droid.Renderers
{
    public class BorderlessEntryRenderer : EntryRenderer
    {
        public BorderlessEntryRenderer() : base(Android.App.Application.Context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            // Control exists only after the base call has built the native field; clearing its
            // background drawable also removes the standard Android underline.
            if (Control != null)
            {
                Control?.SetBackground(null);

                Control.Gravity = GravityFlags.Center;
                Control.SetPadding(0, 0, 0, 0);

            }


        }
    }
}
