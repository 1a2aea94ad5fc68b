/*
 * Builds a page that sends a "ProfileUpdated" message when created, ignores the hardware back
 * button, and leaves only through its own back button, which returns to the navigation root.
 */
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.ViewModel;
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Home.Payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentForStationPage : ContentPage
    {
        public PaymentForStationPage()
        {
            InitializeComponent();

            // Any subscriber to "ProfileUpdated" with a string sender receives this each time the
            // page is constructed.
            MessagingCenter.Instance.Send(string.Empty, "ProfileUpdated");
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the system does not pop this page.
            return true;
        }

        void BackButton_Clicked(System.Object sender, System.EventArgs e)
        {
            // Pops every page above the root of the main page's stack, not only this one.
            Application.Current.MainPage.Navigation.PopToRootAsync();
        }

        private void DropDown_Clicked(object sender, EventArgs e)
        {
            var expander = sender as Expander;
            var isVisible = expander.IsExpanded;
        }
    }
}
