/*
 * Shows the app's version on the page, using the version string on Android and the build string on
 * other platforms. The back button pops the top page off the main page's navigation stack.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutAppPage : ContentPage
    {
        public AboutAppPage()
        {
            InitializeComponent();

            // Errors while reading the version are swallowed, so the page still opens with
            // AppVersion left unset.
            try
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    viewModel.AppVersion = VersionTracking.CurrentVersion;
                }
                else
                {
                    viewModel.AppVersion = VersionTracking.CurrentBuild;
                }
            }
            catch
            {
            }
        }

        private void BackButton_Clicked(object sender, EventArgs e)
        {
            // PopAsync is not awaited, so the handler returns before the navigation finishes.
            Application.Current.MainPage.Navigation.PopAsync();
        }
    }
}
