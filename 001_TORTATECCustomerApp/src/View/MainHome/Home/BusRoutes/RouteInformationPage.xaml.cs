/*
 * Shows one bus route's details, hands the route model to the page's viewModel, and opens a
 * station map for it. Opening the map first shows a loading popup. It fetches the device location
 * only when the stored position is (0,0), then pushes the map page if the viewModel has non-zero
 * coordinates. Each branch pops the loading popup before navigating back to a message or
 * returning.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TORTATEC.CustomerApp.View.Popup;
using Rg.Plugins.Popup.Services;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Utilities;

namespace TORTATEC.CustomerApp.View.BusRoutes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RouteInformationPage : ContentPage
    {
        public RouteInformationPage()
        {
            InitializeComponent();
        }

        public RouteInformationPage(RouteInforModel routeModel)
        {
            InitializeComponent();

            // Stores the route in viewModel, whose Latitude, Longitude and RouteModel are read
            // later when the station button is clicked.
            viewModel.InitRoute(routeModel);
        }

        private void BackButton_Clicked(object sender, EventArgs e)
        {
            App.Current.MainPage.Navigation.PopAsync();
        }

        private async void RouteStation_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);

            // A position of exactly (0,0) means no position yet. A fix is fetched and kept in the
            // user profile, so later clicks skip this lookup.
            if (GlobalParameter.Instance.UserProfile.CurrentPosition.Latitude == 0 &&
                GlobalParameter.Instance.UserProfile.CurrentPosition.Longitude == 0)
            {
                #region Get Current Location
                var oResult = await GlobalParameter.Instance.LocalServices.GetCurrentLocation();
                if (oResult.Error == ErrorCode.NoError)
                {
                    var Location = oResult.DataSample as Xamarin.Essentials.Location;
                    GlobalParameter.Instance.UserProfile.CurrentPosition = new Xamarin.Forms.GoogleMaps.Position(Location.Latitude, Location.Longitude);
                }
                else
                {
                    // Closes the loading popup, reports the error, and returns without opening the
                    // map.
                    await PopupNavigation.Instance.PopAsync(true);
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(TORTATEC.CustomerApp.Resources.AppResource.Error, oResult.Message);
                    return;
                }
                #endregion
            }

            // Either coordinate being zero counts as no station location. For example, (10.5, 0)
            // takes the else branch.
            if (viewModel.Latitude != 0 && viewModel.Longitude != 0)
            {
                var routePage = new MainHome.Map.RouteStationMapPage(viewModel.RouteModel);
                await App.Current.MainPage.Navigation.PushAsync(routePage);
                // The loading popup is closed only after the map page has been pushed.
                await PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                await PopupNavigation.Instance.PopAsync(true);
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(TORTATEC.CustomerApp.Resources.AppResource.Notification, "Không tìm thấy vị trí của trạm\nXin vui lòng thử lại sau");
            }
        }
    }
}
