/*
 * Code-behind for a page where the user cancels a trip: the confirm button shows the cancel-reason
 * panel and the close tap hides it. The cancel button asks for confirmation, then calls
 * viewModel.CancelTrip with the reason under a loading popup. On success it resets the user
 * service and returns to the root page; on failure it shows the server message. The entry focus
 * handlers share the reason field to clear the text while typing and restore it if left empty.
 */
using Microsoft.AppCenter.Crashes;
using Rg.Plugins.Popup.Services;
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.View.Popup;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.BusForRent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindBusPage : ContentPage
    {
        /// <summary>
        /// Holds the reason saved on focus so the unfocus handler can put it back.
        /// </summary>
        string reason;
        public FindBusPage()
        {
            InitializeComponent();
        }

        private async void CancelButton_Clicked(object sender, EventArgs e)
        {
            // An empty reason ends the handler silently, before any confirmation dialog.
            if (string.IsNullOrEmpty(viewModel.CancelReason))
                return;
            try
            {
                if (!await DisplayAlert(TORTATEC.CustomerApp.Resources.AppResource.Notification, TORTATEC.CustomerApp.Resources.AppResource.YouConfirmYouWantToCancelTheTrip + "?", TORTATEC.CustomerApp.Resources.AppResource.Yes, TORTATEC.CustomerApp.Resources.AppResource.No))   
                    return;

                // This popup is popped in both result branches before navigating or showing the
                // message.
                await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
                var cancelResult = await viewModel.CancelTrip(viewModel.CancelReason);
                if (cancelResult.Error == ErrorCode.NoError)
                {
                    Utilities.GlobalParameter.Instance.LocalServices.ResetUserService();
                    await PopupNavigation.Instance.PopAsync(true);
                    await Navigation.PopToRootAsync();
                }
                else
                {
                    await PopupNavigation.Instance.PopAsync(true);
                    Utilities.GlobalParameter.Instance.LocalServices.DisplayMessageBox(TORTATEC.CustomerApp.Resources.AppResource.Notification, TORTATEC.CustomerApp.Resources.AppResource.CancelTheTripFailed + "\n" + cancelResult.Message);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            Application.Current.MainPage.Navigation.PopToRootAsync();
            // Returning true marks the back press as handled, so the default single-page pop is
            // skipped in favour of the root pop above.
            return true;
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopToRootAsync();
        }

        private void Closed_Tapped(object sender, EventArgs e)
        {
            gridCancelReason.IsVisible = false;
        }

        private void ConfirmButton_Clicked(object sender, EventArgs e)
        {
            gridCancelReason.IsVisible = true;
        }

        private void BorderlessEntry_Focused(object sender, FocusEventArgs e)
        {
            // Example: with "late" on focus, it is saved and cleared; leaving the entry empty
            // restores "late", while typing "sick" keeps "sick".
            reason=viewModel.CancelReason;
            viewModel.CancelReason = string.Empty;
        }

        private void BorderlessEntry_UnFocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(viewModel.CancelReason))
            {
                viewModel.CancelReason = reason;
            }
        }
    }
}
