/*
 * Launcher activity that shows the splash theme, locks the screen to portrait and immediately
 * starts MainActivity. Because NoHistory is set, it leaves the back stack, so pressing Back never
 * returns to it.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Content;

namespace TORTATEC.CustomerApp.Droid
{
    [Activity(Label = "CityRide", Theme = "@style/MainTheme.Splash", NoHistory = true
          , MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize)]
    public class SplashActivity : Activity
    {

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            RequestedOrientation = ScreenOrientation.Portrait;

            StartActivity(new Intent(Android.App.Application.Context, typeof(MainActivity)));
        }
        protected override void OnResume()
        {
            base.OnResume();
        }
    }
}
