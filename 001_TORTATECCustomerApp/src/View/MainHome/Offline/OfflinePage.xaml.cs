/*
 * Intercepts the back button on this page, asks the user to confirm logging out, and on yes lets
 * the back action proceed through a static callback.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfflinePage : ContentPage
    {
        /// <summary>
        /// Must be assigned before the user confirms, since the confirmation path invokes it
        /// directly.
        /// </summary>
        public static Action EmulateBackPressed;

        bool AcceptBack { get; set; }
        public OfflinePage ()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
		{
            if (AcceptBack)
            {
                return false;
            }
            else
            {
                this.PromptForExit();
                // Returns at once to consume the press while the alert awaits the user's answer.
                return true;
            }
        }

        private async void PromptForExit()
        {
            bool res = await this.DisplayAlert("Cảnh báo", TORTATEC.CustomerApp.Resources.AppResource.DoYouWantToLogOut + "?", TORTATEC.CustomerApp.Resources.AppResource.Yes, TORTATEC.CustomerApp.Resources.AppResource.No);

            if (res)
            {
                // Set before invoking so the emulated back press passes through instead of
                // prompting again.
                AcceptBack = true;
                EmulateBackPressed.Invoke();
            }
        }
    }
}
