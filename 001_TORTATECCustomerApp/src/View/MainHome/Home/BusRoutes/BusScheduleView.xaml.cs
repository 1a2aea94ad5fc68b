/*
 * Handles taps on a bus route entry: it shows a loading popup, parses the tapped item's parameter
 * as a route Guid, and looks up that route's information. A found route opens a
 * RouteInformationPage, and a missing route shows a notification message; every branch removes the
 * loading popup.
 */
using Rg.Plugins.Popup.Services;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.View.BusRoutes;
using TORTATEC.CustomerApp.View.Popup;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Home.BusRoutes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusScheduleView : ContentView
    {
        public BusScheduleView()
        {
            InitializeComponent();
        }

        private async void Expander_Tapped(object sender, EventArgs e)
        {
            // The loading popup goes up before parsing, so every branch below must pop it.
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);

			var gesture = e as TappedEventArgs;

			// A failed parse leaves Oid as Guid.Empty, which sends control to the final else
			// branch.
			Guid.TryParse(gesture.Parameter.ToString(), out Guid Oid);

            if (Oid!=Guid.Empty)
            {
                var result = await viewModel.GetRouteInforByOid(Oid);
                // A null result means the lookup found no route for this Oid.
                if (result != null)
                {
                    RouteInformationPage routeInformationPage = new RouteInformationPage(result);
                    await Application.Current.MainPage.Navigation.PushAsync(routeInformationPage);

                    // The loading popup is popped only after the page push completes, so it stays
                    // visible while the new page opens.
                    await PopupNavigation.Instance.PopAsync(true);
                }
                else
                {
                    // Popups are cleared before the message box so the loading indicator does not
                    // remain over it.
                    await PopupNavigation.Instance.PopAllAsync(true);
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(TORTATEC.CustomerApp.Resources.AppResource.Notification, "Không tìm thấy thông tin tuyến này.");
                }
            }
            else
            {
                await PopupNavigation.Instance.PopAllAsync(true);
            }
        }
    }
}
