/*
 * Shows an account menu whose click handlers each open a new page, plus a log-out handler. Every
 * page opens through Open, which pushes onto the navigation of Application.Current.MainPage.
 * Log-out changes only shared state held by GlobalParameter.Instance and App.RootPage.
 */
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.View.Login;
using TORTATEC.CustomerApp.View.MainHome.Account.MyTrips;
using TORTATEC.CustomerApp.View.MainHome.Account.Personal.ChangePassword;
using TORTATEC.CustomerApp.View.MainHome.Account.Personal.DeleteAccount;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalView : ContentView
    {
        public PersonalView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Because this is async void, the click handlers cannot await the push. An exception from
        /// PushAsync goes to the synchronization context rather than back to the caller.
        /// </summary>
        private async void Open(Page page)
        {
            // The page is pushed onto whatever page is MainPage at click time, not onto a page
            // that holds this view.
            await Application.Current.MainPage.Navigation.PushAsync(page);
        }

        /// <summary>
        /// Each click builds a new page instance, so two quick taps push two pages.
        /// </summary>
        private void LogIn_Clicked(object sender, EventArgs e) => Open(new LoginPage());

        private void Personal_Clicked(object sender, EventArgs e) => Open(new PersonalPage());

        private void ChangePassword_Clicked(object sender, EventArgs e) => Open(new ChangePasswordPage());

        private void DeleteAccount_Clicked(object sender, EventArgs e) => Open(new DeleteAccountPage());

        private void MyTicket_Clicked(object sender, EventArgs e) => Open(new MyTicketPage());

        private void MyTrips_Clicked(object sender, EventArgs e) => Open(new MyTripsPage());

        private void OrderHistory_Clicked(object sender, EventArgs e) => Open(new OrderHistoryPage());

        private void Setting_Clicked(object sender, EventArgs e) => Open(new SettingPage());

        private void AboutApp_Clicked(object sender, EventArgs e) => Open(new AboutAppPage());

        private void AboutUs_Clicked(object sender, EventArgs e) => Open(new AboutUsPage());

        private void LogOut_Clicked(object sender, EventArgs e)
        {
            // The rest of the log-out runs only when DropUserTable returns 0. Any other result
            // leaves the login flag set and shows no message.
            if (GlobalParameter.Instance.DbService.DropUserTable() == 0)
            {
                GlobalParameter.Instance.IsLogin = false;
                GlobalParameter.Instance.LocalServices.ResetUserService();
                // The message is sent with an empty string as its sender, so subscribers must
                // register with a string sender type to receive it.
                MessagingCenter.Instance.Send(string.Empty, "UserLoggedOut");
                GlobalParameter.Instance.SignalRServices.StopConection();
                App.RootPage.ChangeTabView(0);
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.LogoutSuccessfully);
            }
        }
    }
}
