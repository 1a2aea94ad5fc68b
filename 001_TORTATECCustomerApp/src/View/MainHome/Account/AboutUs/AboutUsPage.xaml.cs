/*
 * Code-behind for an about page whose handlers either move through the app's navigation stack or
 * hand off to the device's phone dialer and web browser. Navigation runs through the application's
 * main page rather than this page's own navigation. Both external actions catch their failures,
 * show the user a localized message box and log the exception to App Center Crashes.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Services;
using TORTATEC.CustomerApp.Utilities;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutUsPage : ContentPage
    {
        public AboutUsPage()
        {
            InitializeComponent();
        }

        void BackButton_Clicked(object sender, EventArgs e)
        {
            // Pops from the main page's stack, so this page needs to have been pushed onto that
            // same stack.
            Application.Current.MainPage.Navigation.PopAsync();
        }

        void PrivacyPolicy_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PushAsync(new Account.AboutUs.PrivacyPolicyPage());
        }

        void TermsOfUse_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PushAsync(new Account.AboutUs.TermsOfUsePage());
        }

        async void Phone_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The platform dialer service is tried first. A false result falls back to
                // launching a tel: URI through Xamarin.Essentials, and an exception from either
                // call goes straight to the handlers below.
                if(await DependencyService.Get<IDialerService>().DialAsync("1900000000") == false)
                {
                    await Launcher.OpenAsync($"tel:1900000000");
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Feature not supported on device
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, AppResource.YourDeviceDoesNotSupportThisFeature);
                // The more specific FeatureNotSupportedException is caught before the general
                // Exception, so a device that lacks the capability gets its own message.
                Crashes.TrackError(fnsEx);
            }
            catch (Exception ex)
            {
                // Other error has occurred.
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, AppResource.YourPhoneDialerCannotBeOpened);
                Crashes.TrackError(ex);
            }
        }

        async void Mail_Clicked(object sender, EventArgs e)
        {
            try
            {
                // SystemPreferred lets the platform show the page in an in-app browser view where
                // one is available, rather than switching to another app.
                await Browser.OpenAsync("https://www.company.example", BrowserLaunchMode.SystemPreferred);
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Feature not supported on device
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, AppResource.YourDeviceDoesNotSupportThisFeature);
                Crashes.TrackError(fnsEx);
            }
            catch (Exception ex)
            {
                // Other error has occurred.
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, AppResource.CannotOpenWebsite);
                Crashes.TrackError(ex);
            }
        }
    }
}
