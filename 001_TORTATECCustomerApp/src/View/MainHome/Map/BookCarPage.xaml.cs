/*
 * Shows the customer's current trip: driver details are copied from CurrentService.Data each time
 * the page appears, and a status label follows CurrentService.ServiceState. The label is refreshed
 * when the page appears, on three MainPage events and on the "HasOrder" message. Cancelling asks
 * for confirmation, calls CancelTrip and, on success, clears the local order and returns to the
 * root page.
 */
using Microsoft.AppCenter.Crashes;
using Rg.Plugins.Popup.Services;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.View.Popup;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Map
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookCarPage : ContentPage
    {
        public bool iswaitforDriver;

        public BookCarPage()
        {
            InitializeComponent();
            // All three events and the message go to one handler, which ignores its arguments and
            // reads the state again each time.
            MainPage.MoveOnEvent += TripStateChanged;
            MainPage.UpdatePolylineEvent += TripStateChanged;
            MainPage.MessageDescriptionEvent += TripStateChanged;
            MessagingCenter.Instance.Subscribe<string>(this, "HasOrder", message => TripStateChanged(this, EventArgs.Empty));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.DriverName = GlobalParameter.Instance.CurrentService.Data.DriverName;
            viewModel.DriverPhone = GlobalParameter.Instance.CurrentService.Data.DriverContactPhone;
            viewModel.VehiclePlateNumber = GlobalParameter.Instance.CurrentService.Data.VehiclePlateNumber;
            TripStateChanged(this, EventArgs.Empty);
        }

        private void TripStateChanged(object sender, EventArgs e)
        {
            switch (GlobalParameter.Instance.CurrentService.ServiceState)
            {
                case ServiceState.DriverArrived:
                    stateLabel.Text = AppResource.TheDriverArrivedPickupPoint;
                    break;
                case ServiceState.OnTrip:
                    stateLabel.Text = AppResource.GoingtoNextStop;
                    break;
                case ServiceState.ReachStopPoint:
                    stateLabel.Text = AppResource.StopHasArrived;
                    break;
                case ServiceState.Success:
                    stateLabel.Text = AppResource.TripEnded;
                    break;
                // Every other state, including None, WaitForDriver, DriverFound, Reject and Paid,
                // shows the driver as still coming.
                default:
                    stateLabel.Text = AppResource.DriverIsComing;
                    break;
            }
        }

        private void BackButton_Clicked(object sender, EventArgs e)
        {
            // Goes back to the root page rather than to the previous page.
            Application.Current.MainPage.Navigation.PopToRootAsync();
        }

        private async void StopList_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new ListStationPopup(), true);
        }

        private async void Cancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!await DisplayAlert(AppResource.Notification, AppResource.YouConfirmYouWantToCancelTheTrip + "?", AppResource.Yes, AppResource.No))
                    return;
                // An order id that does not parse leaves tripOid as Guid.Empty, and that value is
                // still sent to CancelTrip.
                Guid.TryParse(GlobalParameter.Instance.CurrentService.ServiceOid, out Guid tripOid);
                OperationResult result = await GlobalParameter.Instance.RestServices.CancelTrip(tripOid, AppResource.CancelOrder);
                if (result.Error == ErrorCode.NoError)
                {
                    // The local order is cleared only after the server accepts the cancel; a
                    // failed cancel keeps it and shows the server's message.
                    GlobalParameter.Instance.LocalServices.ResetUserService();
                    await Application.Current.MainPage.Navigation.PopToRootAsync();
                }
                else
                {
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.CancelTheTripFailed + "\n" + result.Message);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
