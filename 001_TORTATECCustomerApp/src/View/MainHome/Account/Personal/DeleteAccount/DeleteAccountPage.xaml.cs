/*
 * Lets a user close their account after typing a password. The password box's text-change handler
 * turns a notice label red while the input is empty or shorter than six characters, and the
 * confirm handler reads that colour as its validity gate before calling viewModel.DeleteMe. If the
 * server reports no error, the handler shows a loading popup and clears the local user table. Only
 * when that clear returns 0 does it reset login state, broadcast "UserLoggedOut" and return to the
 * root page's first tab. Each failure path, including any exception, ends in a message box instead
 * of a thrown error.
 */
using Rg.Plugins.Popup.Services;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.View.Popup;
using TORTATEC.CustomerApp.Utilities;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Account.Personal.DeleteAccount
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeleteAccountPage : ContentPage
    {
        public DeleteAccountPage()
        {
            InitializeComponent();
        }

        private void BackButton_Clicked(object sender, EventArgs e)
        {
            // Pops this page off the main page's navigation stack without asking for confirmation.
            Application.Current.MainPage.Navigation.PopAsync();
        }

        private async void ConfirmDelete(object sender, EventArgs e)
        {
            try
            {
                // The red notice colour doubles as the invalid flag set by TextChanged_Password,
                // so any other colour counts as valid input.
                if(PassNotice.TextColor != Color.Red)
                {
                    OperationResult result = await viewModel.DeleteMe(viewModel.Password);
                    if (result.Error == ErrorCode.NoError)
                    {
                        await PopupNavigation.Instance.PushAsync(new LoadingPopup());

                        // A return of 0 counts as success. Any other value leaves IsLogin
                        // unchanged and reports that closure failed.
                        if (GlobalParameter.Instance.DbService.DropUserTable() == 0)
                        {
                            GlobalParameter.Instance.IsLogin = false;
                            // The loading popup pushed above is dismissed only if the popup stack
                            // still holds something.
                            if (PopupNavigation.Instance.PopupStack.Count != 0)
                                await PopupNavigation.Instance.PopAsync(true);
                            GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.AccountClosedSuccessfully + "!");
                            GlobalParameter.Instance.LocalServices.ResetUserService();
                            // The sender is an empty string, and subscribers match on the message
                            // name "UserLoggedOut".
                            MessagingCenter.Instance.Send<string>(string.Empty, "UserLoggedOut");
                            await Application.Current.MainPage.Navigation.PopToRootAsync();
                            // Navigation goes back to the root first, so the account pages are
                            // popped before the view switches to tab 0.
                            App.RootPage.ChangeTabView(0);
                        }
                        else
                        {
                            // Dismisses the loading popup before reporting the failure.
                            await PopupNavigation.Instance.PopAsync(true);
                            GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.AccountClosureFailed);
                        }
                    }
                    else
                    {
                        GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, result.Message);
                    }
                }
                else
                {
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.PleaseEnterTheCorrectInformationAsSpecified);
                }
            }
            catch
            {
                // Any exception, whether from the server call, the table drop or navigation, is
                // reported as a closure failure.
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.AccountClosureFailed);
            }
        }

        private void TextChanged_Password(object sender, TextChangedEventArgs e)
        {
            // For example, "abc" has length 3, which is below 6, so the notice shows
            // Minimum6characters in red. "abcdef" passes, which hides the notice and lets
            // ConfirmDelete proceed.
            if (string.IsNullOrEmpty(viewModel.Password))
            {
                PassNotice.TextColor = Color.Red;
                PassNotice.Text = AppResource.Required;
                PassNotice.IsVisible = true;
                Password.Border.Color = Color.Red;
            }
            else if (viewModel.Password.Length < 6)
            {
                PassNotice.TextColor = Color.Red;
                PassNotice.Text = AppResource.Minimum6characters;
                PassNotice.IsVisible = true;
                Password.Border.Color = Color.Red;
            }
            else
            {
                PassNotice.TextColor = Color.Gray;
                Password.Border.Color = Color.White;
                PassNotice.IsVisible = false;
            }
        }
    }
}
