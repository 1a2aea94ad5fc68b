/*
 * Tells shared code whether the device's GPS location provider is switched on, by asking Android's
 * location manager. It neither requests permissions nor reads a position.
 */
using TORTATEC.CustomerApp.Droid.DependencyServices;
using Android.Locations;
using Android.App;
using Android.Content;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(GpsService))]

namespace TORTATEC.CustomerApp.Droid.DependencyServices
{
    public class GpsService : TORTATEC.CustomerApp.Services.IGpsService
    {
        public GpsService()
        {
        }

        public bool CheckingGps()
        {
            var locationManager = (LocationManager)Application.Context.GetSystemService(Context.LocationService) ;
             
            // Only the GPS provider counts, so network-only location gives false.
            if (locationManager.IsProviderEnabled(LocationManager.GpsProvider))
            {
                return true;
            }
                 
            return false;
 
        }
    }
}
