/*
 * Page whose content comes from its compiled XAML; its back button pops the top page off the
 * navigation stack of the application's main page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Account.AboutUs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyPolicyPage : ContentPage
    {
        public PrivacyPolicyPage()
        {
            InitializeComponent();
        }

        private void BackButton_Clicked(object sender, EventArgs e)
        {
            // The pop is not awaited, so this handler returns before the page is removed.
            Application.Current.MainPage.Navigation.PopAsync();
        }
    }
}
