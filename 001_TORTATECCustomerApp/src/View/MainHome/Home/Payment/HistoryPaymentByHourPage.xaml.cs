/*
 * Shows an hourly payment history page whose billing detail list and QR code link come from the
 * page's view model. The constructor sets up the list template and shows the detail section only
 * when QR code data exists. The hardware back button is blocked, so the on-screen back button is
 * the way out. Tapping the link opens the QR code data in a browser and reports any failure.
 */
using Microsoft.AppCenter.Crashes;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.ViewModel.Account.Payment;
using TORTATEC.CustomerApp.Utilities;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace TORTATEC.CustomerApp.View.MainHome.Home.Payment
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryPaymentByHourPage : ContentPage
    {
        public HistoryPaymentByHourPage()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which creates billingDetail; each bound item is
            // then rendered through BillingDetailTemplate.LoadDataTemplate.
            BindableLayout.SetItemTemplate(billingDetail, new DataTemplate(new BillingDetailTemplate().LoadDataTemplate));
            // With null or empty QR code data, both sections keep the visibility set in XAML.
            if (!string.IsNullOrEmpty(viewModel.QRCodeData))
            {
                detail.IsVisible = true;
                detailNotice.IsVisible = false;
            }
        }

        /// <summary>
        /// Called when the hardware back button is pressed
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            //Block back button
            return true;
        }

        /// <summary>
		/// Handles the OnClicked Back button
		/// </summary>
		/// <param name="sender">Sender Object</param>
		/// <param name="e">Click Event Argument</param>
		void BackButton_Clicked(object sender, EventArgs e)
        {
            // Handles navigation 
            Application.Current.MainPage.Navigation.PopAsync();
        }

        private async void Link_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The QR code data is passed to the browser as the address to open.
                await Browser.OpenAsync(viewModel.QRCodeData, BrowserLaunchMode.SystemPreferred);
            }
            catch (FeatureNotSupportedException ex)
            {
                // This catch comes before the general one so devices without browser support get
                // their own message.
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, AppResource.YourDeviceDoesNotSupportThisFeature);
                Crashes.TrackError(ex);
            }
            catch (Exception ex)
            {
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, AppResource.CannotOpenWebsite);
                Crashes.TrackError(ex);
            }
        }
    }
}
