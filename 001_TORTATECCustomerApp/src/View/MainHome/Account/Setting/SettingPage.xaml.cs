/*
 * Code-behind for a settings page whose one handler, a back button, returns to the previous page
 * by popping the app's main navigation stack.
 */
using Rg.Plugins.Popup.Services;
using TORTATEC.CustomerApp.Utilities;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingPage : ContentPage
    {
        public SettingPage()
        {
            InitializeComponent();
        }

        private void BackButton_Clicked(object sender, EventArgs e)
        {
            // Pops through the navigation of the application's main page rather than this page's
            // own, so that main page must host a navigation stack.
            Application.Current.MainPage.Navigation.PopAsync();
        }

    }
}
