/*
 * Shows a page for the station passed to the constructor, and its back button returns to the
 * previous page on the main page's navigation stack.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.Model;

namespace TORTATEC.CustomerApp.View.BusRoutes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusRoutesPage : ContentPage
    {
        public BusRoutesPage(StationModel station)
        {
            InitializeComponent();

            // Must follow InitializeComponent, which assigns the XAML-named nearbyStation field.
            nearbyStation.DisplayStationInfo(station);
        }

        private void BackButton_Clicked(object sender, EventArgs e)
        {
            // Pops the top page of the application's main page stack, not this page's own
            // Navigation.
            Application.Current.MainPage.Navigation.PopAsync();
        }
    }
}
