/*
 * Android launch activity for the shared Xamarin.Forms app. It fixes the screen to portrait, then
 * initialises the popup plugin, Xamarin.Essentials and Forms, all before LoadApplication creates
 * the App. It makes a confirmed leave on the main or offline page close every activity, and it
 * offers the hardware back key to an open popup first.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace TORTATEC.CustomerApp.Droid
{
    [Activity(Label = "CityRide", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.ScreenSize)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RequestedOrientation = ScreenOrientation.Portrait;

            Rg.Plugins.Popup.Popup.Init(this);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);

            // Confirming "leave" on the main or offline page closes the app.
            MainPage.EmulateBackPressed = FinishAffinity;
            View.MainHome.Home.OfflinePage.EmulateBackPressed = FinishAffinity;

            LoadApplication(new App());
        }

        public override void OnBackPressed()
        {
            // SendBackPressed hands the key to the top popup when one is open; otherwise it runs
            // the given default handling.
            Rg.Plugins.Popup.Popup.SendBackPressed(base.OnBackPressed);
        }
    }
}
