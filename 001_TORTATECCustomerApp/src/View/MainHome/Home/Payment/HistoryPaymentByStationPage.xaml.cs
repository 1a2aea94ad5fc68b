/*
 * Shows a payment history page whose station list items are built by a template factory, and whose
 * detail section appears only when the view model holds QR code data. A link tap opens that same
 * data as a web address in the system browser. Failures are shown to the user and reported to
 * crash tracking. The hardware back key is swallowed, so leaving the page relies on the back
 * button, which pops the navigation stack.
 */
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.ViewModel.Account;
using TORTATEC.CustomerApp.ViewModel.Account.Payment;
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Home.Payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryPaymentByStationPage : ContentPage
    {
        public HistoryPaymentByStationPage()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because stationList exists only once the
            // XAML has loaded.
            BindableLayout.SetItemTemplate(stationList, new DataTemplate(LoadStationPaymentTemplate));
            if (!string.IsNullOrEmpty(viewModel.QRCodeData))
            {
                detail.IsVisible = true;
                detailNotice.IsVisible = false;
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the platform does not navigate
            // away.
            return true;
        }
        void BackButton_Clicked(System.Object sender, System.EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopAsync();
        }

        void DropDown_Clicked(System.Object sender, System.EventArgs e)
        {
            _ = (sender as Expander).IsExpanded;
        }
        async void Link_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                await Browser.OpenAsync(viewModel.QRCodeData, BrowserLaunchMode.SystemPreferred);
            }
            catch (FeatureNotSupportedException exception)
            {
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, AppResource.YourDeviceDoesNotSupportThisFeature);
                Microsoft.AppCenter.Crashes.Crashes.TrackError(exception);
            }
            catch (Exception exception)
            {
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, AppResource.CannotOpenWebsite);
                Microsoft.AppCenter.Crashes.Crashes.TrackError(exception);
            }
        }
        public Command<object> TapGestureCommand { get; set; }
    }
}
