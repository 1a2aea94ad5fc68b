/*
 * Lets the user pick Vietnamese or English: each button sets that culture on the shared
 * localization manager, then puts a new MainPage, flagged isFirstTime, in App.RootPage as the root
 * of a new NavigationPage.
 */
using TORTATEC.CustomerApp.Utilities;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectLanguagePage : ContentPage
    {
        #region INITIAL
        public SelectLanguagePage()
        {
            InitializeComponent();
        }
        #endregion

        #region EVENT

        private void ButtonVN_Clicked(object sender, EventArgs e)
        {
            GlobalParameter.Instance.LocalizationManager.SetCulture(CultureInfo.GetCultureInfo("vi"));

            App.RootPage = new MainPage();
            App.RootPage.isFirstTime = true;
            // Replacing the application's main page removes this page, so the navigation stack
            // starts at MainPage with no way back here.
            Application.Current.MainPage = new NavigationPage(App.RootPage);
        }

        /// <summary>
        /// Same steps as ButtonVN_Clicked, with the "en" culture.
        /// </summary>
        private void ButtonEN_Clicked(object sender, EventArgs e)
        {
            GlobalParameter.Instance.LocalizationManager.SetCulture(CultureInfo.GetCultureInfo("en"));

            App.RootPage = new MainPage();
            App.RootPage.isFirstTime = true;
            Application.Current.MainPage = new NavigationPage(App.RootPage);
        }

        #endregion

    }
}
