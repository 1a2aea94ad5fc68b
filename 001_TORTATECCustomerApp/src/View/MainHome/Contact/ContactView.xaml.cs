/*
 * Dials a fixed phone number from a button, first through a platform dialer service and then
 * through a tel: URI, showing an error and reporting any exception to App Center.
 */
using Microsoft.AppCenter.Crashes;
using TORTATEC.CustomerApp.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static TORTATEC.CustomerApp.Utilities.GlobalParameter;

namespace TORTATEC.CustomerApp.View.MainHome
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ContactView : ContentView
    {
        public ContactView()
        {
            InitializeComponent();
        }
        private async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A false result falls back to the system launcher instead of showing an error.
                if (!await DependencyService.Get<IDialerService>().DialAsync("1900123456"))
                {
                    await Launcher.OpenAsync("tel:1900123456");
                } 
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // This catch must precede the general one, because C# uses the first matching
                // catch clause.
                Instance.LocalServices.DisplayMessageBox(CustomerApp.Resources.AppResource.Error, CustomerApp.Resources.AppResource.YourDeviceDoesNotSupportThisFeature);
                Crashes.TrackError(fnsEx);
            }
            catch (Exception ex )
            {
                // Catching everything here keeps exceptions from escaping the async void handler.
                Instance.LocalServices.DisplayMessageBox(CustomerApp.Resources.AppResource.Error, CustomerApp.Resources.AppResource.YourPhoneDialerCannotBeOpened);
                Crashes.TrackError(ex);
            }
        }
    }
}
