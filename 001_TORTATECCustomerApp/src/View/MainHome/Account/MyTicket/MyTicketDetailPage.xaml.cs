/*
 * Shows one ticket's details: the constructor that takes a ticket hands it to viewModel after the
 * XAML layout is built, and the back button leaves the page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TORTATEC.CustomerApp.Model;

namespace TORTATEC.CustomerApp.View.MainHome.Account.MyTicket
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyTicketDetailPage : ContentPage
    {
        public MyTicketDetailPage()
        {
            InitializeComponent();
        }

        public MyTicketDetailPage(MyTicketModel ticketModel)
        {
            InitializeComponent();

            // Runs after InitializeComponent, which builds the page's XAML content.
            viewModel.ParseMyTicket(ticketModel);
        }

        private void BackButton_Clicked(object sender, EventArgs e)
        {
            // Pops the page from the app's main page navigation stack.
            Application.Current.MainPage.Navigation.PopAsync();
        }
    }
}
