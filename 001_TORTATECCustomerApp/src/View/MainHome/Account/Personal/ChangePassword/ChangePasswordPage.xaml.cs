/*
 * Validates a change-password form as the user types, then submits it to the view model. Each
 * TextChanged handler checks only its own field. It records the result in that field's notice
 * label TextColor (red for invalid, gray for valid) and in the entry's border color. ConfirmChange
 * reads those three label colors, not the text, to decide whether to build an ApiPassword and call
 * ChangePasswordWithoutOTP. On a NoError result it shows a success box and pops the page;
 * otherwise it shows the returned message.
 */
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Utilities;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Account.Personal.ChangePassword
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : ContentPage
    {
        public ChangePasswordPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pops this page off the navigation stack of the application's main page; the returned
        /// task is not awaited.
        /// </summary>
        private void BackButton_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopAsync();
        }

        /// <summary>
        /// Any exception, from building the request, the view model call or reading its result,
        /// lands in the catch block, which shows the generic PasswordChangeFailed message.
        /// </summary>
        private async void ConfirmChange(object sender, EventArgs e)
        {
            try
            {
                var apiPassword = new ApiPassword
                {
                    OldPassword = viewModel.OldPassword,
                    NewPassword = viewModel.NewPassword,
                    ConfirmNewPassword = viewModel.ConfirmPassword,
                };
                // Submission depends on state left by the handlers: one red notice label blocks
                // the request and shows the generic correct-information message.
                if ((Old_PassNotice.TextColor != Color.Red) && (New_PassNotice.TextColor != Color.Red) && (Conf_PassNotice.TextColor != Color.Red))
                {
                    var result = await viewModel.ChangePasswordWithoutOTP(apiPassword);

                    // Any other error code shows the message carried in the result, unchanged.
                    if (result.Error == ErrorCode.NoError)
                    {
                        GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.PasswordChangedSuccessfully + "!");
                        // On success the page closes and the user returns to the previous page; on
                        // failure the form stays open so the user can try again.
                        await Application.Current.MainPage.Navigation.PopAsync();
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
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.PasswordChangeFailed);
            }
        }

        /// <summary>
        /// Checks run in order and the first match wins: empty gives Required, and fewer than 6
        /// characters gives Minimum6characters. For example, "abc12" (5 characters) fails, while
        /// "abc123" (6 characters) passes.
        /// </summary>
        private void TextChanged_OldPass(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(viewModel.OldPassword))
            {
                Old_PassNotice.TextColor = Color.Red;
                Old_PassNotice.Text = AppResource.Required;
                Old_PassNotice.IsVisible = true;
                OldPassword.Border.Color = Color.Red;
            }
            else if (viewModel.OldPassword.Length < 6)
            {
                Old_PassNotice.TextColor = Color.Red;
                Old_PassNotice.Text = AppResource.Minimum6characters;
                Old_PassNotice.IsVisible = true;
                OldPassword.Border.Color = Color.Red;
            }
            else
            {
                // In the valid state the gray text is the marker ConfirmChange looks for, and the
                // notice is hidden.
                Old_PassNotice.TextColor = Color.Gray;
                OldPassword.Border.Color = Color.White;
                Old_PassNotice.IsVisible = false;
            }
        }

        /// <summary>
        /// Applies the same empty and length rules as the old password, then rejects a new password
        /// equal to the old one. Equals is ordinal and case-sensitive, so "Secret1" and "secret1"
        /// count as different. The check uses the old password as it is when this field changes; a
        /// later edit to the old password does not re-run it.
        /// </summary>
        private void TextChanged_NewPass(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(viewModel.NewPassword))
            {
                New_PassNotice.TextColor = Color.Red;
                New_PassNotice.Text = AppResource.Required;
                New_PassNotice.IsVisible = true;
                NewPassword.Border.Color = Color.Red;
            }
            else if (viewModel.NewPassword.Length < 6)
            {
                New_PassNotice.TextColor = Color.Red;
                New_PassNotice.Text = AppResource.Minimum6characters;
                New_PassNotice.IsVisible = true;
                NewPassword.Border.Color = Color.Red;
            }
            else if (viewModel.NewPassword.Equals(viewModel.OldPassword))
            {
                New_PassNotice.TextColor = Color.Red;
                New_PassNotice.Text = AppResource.MatchesOldPassword;
                New_PassNotice.IsVisible = true;
                NewPassword.Border.Color = Color.Red;
            }
            else
            {
                New_PassNotice.TextColor = Color.Gray;
                NewPassword.Border.Color = Color.White;
                New_PassNotice.IsVisible = false;
            }
        }

        /// <summary>
        /// The confirmation passes only if it has at least 6 characters and exactly matches the new
        /// password as it was when this field last changed. A later edit to the new password does
        /// not re-run this check.
        /// </summary>
        private void TextChanged_ConfPass(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(viewModel.ConfirmPassword))
            {
                Conf_PassNotice.TextColor = Color.Red;
                Conf_PassNotice.Text = AppResource.Required;
                Conf_PassNotice.IsVisible = true;
                ConfirmPassword.Border.Color = Color.Red;
            }
            else if (viewModel.ConfirmPassword.Length < 6)
            {
                Conf_PassNotice.TextColor = Color.Red;
                Conf_PassNotice.Text = AppResource.Minimum6characters;
                Conf_PassNotice.IsVisible = true;
                ConfirmPassword.Border.Color = Color.Red;
            }
            else if (!viewModel.ConfirmPassword.Equals(viewModel.NewPassword))
            {
                Conf_PassNotice.TextColor = Color.Red;
                Conf_PassNotice.Text = AppResource.PasswordNotMatch;
                Conf_PassNotice.IsVisible = true;
                ConfirmPassword.Border.Color = Color.Red;
            }
            else
            {
                Conf_PassNotice.TextColor = Color.Gray;
                ConfirmPassword.Border.Color = Color.White;
                Conf_PassNotice.IsVisible = false;
            }
        }
    }
}
