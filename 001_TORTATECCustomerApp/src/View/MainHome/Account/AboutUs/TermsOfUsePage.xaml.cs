/*
 * Code-behind for a compiled XAML page whose back button pops the top page off the application's
 * main navigation stack.
 */
using TORTATEC.CustomerApp.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Account.AboutUs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsOfUsePage : ContentPage
    {
        public TermsOfUsePage()
        {
            InitializeComponent();
        }

        void BackButton_Clicked(object sender, EventArgs e)
        {
            // Uses the main page's navigation, not this page's own, so whichever page is on top of
            // that stack gets removed.
            Application.Current.MainPage.Navigation.PopAsync();
        }
    }
}
