/*
 * Code-behind for a ticket page: the back button leaves the page, and the tram ticket button shows
 * a loading popup while it opens the ticket page, then closes the popup.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using TORTATEC.CustomerApp.View.MainHome.Account.MyTicket;
using TORTATEC.CustomerApp.View.Popup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyTicketPage : ContentPage
    {
        public MyTicketPage()
        {
            InitializeComponent();
        }

        private void BackButton_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopAsync();
        }

        private async void TramTicket_Clicked(object sender, EventArgs e)
        {
            // The popup is awaited first so it is visible while the ticket page is built and
            // pushed.
            await PopupNavigation.Instance.PushAsync(new LoadingPopup());

            await Application.Current.MainPage.Navigation.PushAsync(new BuggyTicketPage());

            // This pops only while the popup stack still holds an entry, so nothing is popped once
            // the loading popup is gone.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAsync();
        }
    }
}
