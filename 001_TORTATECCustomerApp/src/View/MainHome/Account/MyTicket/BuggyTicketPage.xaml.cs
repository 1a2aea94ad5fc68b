/*
 * Opens ticket detail pages from two tappable tickets, each built from fixed values written in the
 * handler. Both tap handlers follow the same order: show a loading popup, await the push of the
 * detail page, then close the top popup if one is open. The back button leaves this page.
 */
using Newtonsoft.Json;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Services;
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.View.Popup;
using System;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TORTATEC.CustomerApp.Model.Enum;

namespace TORTATEC.CustomerApp.View.MainHome.Account.MyTicket
{
    /// <summary>
    /// https://docs.microsoft.com/zh-tw/xamarin/xamarin-forms/xaml/
    /// https://forums.xamarin.com/discussion/54391/bindablelayout-not-working-within-scrollview
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuggyTicketPage : ContentPage
    {
        public BuggyTicketPage()
        {
            InitializeComponent();
        }

        #region Methods
        private void BackButton_Clicked(object sender, EventArgs e)
        {
            // Removes the top page from the main page's navigation stack, returning to whatever
            // page opened this one.
            Application.Current.MainPage.Navigation.PopAsync();
        }
        async private void RentByHourTicket_Tapped(object sender, EventArgs e)
        {
            // The loading popup is pushed first and stays up until the detail page push has been
            // awaited.
            await PopupNavigation.Instance.PushAsync(new LoadingPopup());
            // Rent-by-hour pickup ticket that expires at the current time with 2 uses left.
            await Application.Current.MainPage.Navigation.PushAsync(new MyTicketDetailPage(
            new MyTicketModel
            {
                Type = TicketTypeEnum.RentByHour,
                Form = TicketFormEnum.Pickup,
                ExpDate = DateTime.Now,
                RemainingTimes= 2
               
            }));
            // PopAsync runs only when the popup stack is non-empty, and it removes whichever popup
            // is on top.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAsync();
            }
        }
        async private void RentByTurnTicket_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopup());
            // Rent-by-turn station ticket: 2 of 3 turns left, expiring now.
            await Application.Current.MainPage.Navigation.PushAsync(new MyTicketDetailPage(
            new MyTicketModel
            {
                Type = TicketTypeEnum.RentByTurn,
                Form = TicketFormEnum.Station,
                ExpDate = DateTime.Now,
                RemainingTurns = 2,
                TotalTurns = 3
            }));
            // Same guarded dismissal as the rent-by-hour handler.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAsync();
            }
        }
        #endregion
    }
}
