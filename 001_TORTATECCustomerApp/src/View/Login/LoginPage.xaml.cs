/*
 * Runs the login, register, OTP and forgot-password forms on one page, showing one at a time
 * through ShowForm. Registering moves to the OTP form and starts a countdown; the same OTP button
 * confirms the code while the countdown runs and resends it once it ends. A confirmed OTP or a new
 * password returns to the login form with the phone number filled in. A successful login sets
 * IsLogin, sends "UserLoggedIn" and pops the page.
 */
using Microsoft.AppCenter.Crashes;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Model.Enum;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Utilities;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
        }

        private void BackButton_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopAsync();
        }

        private void ShowForm(StackLayout form)
        {
            // Exactly one of the four forms ends up visible; a form that is not one of them hides
            // all four.
            loginForm.IsVisible = form == loginForm;
            registerForm.IsVisible = form == registerForm;
            otpForm.IsVisible = form == otpForm;
            forgotForm.IsVisible = form == forgotForm;
        }

        private void ShowRegister_Clicked(object sender, EventArgs e)
        {
            ShowForm(registerForm);
        }

        private void ShowForgot_Clicked(object sender, EventArgs e)
        {
            ShowForm(forgotForm);
        }

        // A phone in the wrong format is refused before the server; an empty one is left to the view model's checks.
        private bool PhoneRefused(string phone)
        {
            if (string.IsNullOrEmpty(phone) || viewModel.ValidateVNPhoneNumber(phone))
            {
                return false;
            }
            // Returning true tells the caller a message was already shown and the call must stop.
            GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.PhoneNumberIsInWrongFormat);
            return true;
        }

        // While the code waits, the seconds left from the server's OTPDuration; then the button resends it.
        private async void StartCountDown()
        {
            // Set before the settings call is awaited, so during that wait the button already
            // confirms instead of resending.
            viewModel.WaitForOtp = true;
            viewModel.OtpButtonTitle = AppResource.Confirm;
            OperationResult setting = await viewModel.GetSettingInfo();
            // A failed settings call gives 0 seconds. With an OTPDuration of 60, the label starts
            // at "60" and each tick lowers it; the tick that brings it to 0 ends the wait. With 0,
            // the first tick gives -1 and ends the wait at once.
            int seconds = setting.Error == ErrorCode.NoError ? (setting.DataSample as ResponseSettingInfo).OTPDuration : 0;
            viewModel.CountDown = seconds + " " + AppResource.second;
            // Returning true schedules another tick one second later; returning false stops the
            // timer.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (viewModel.WaitForOtp && --seconds > 0)
                {
                    viewModel.CountDown = seconds + " " + AppResource.second;
                    return true;
                }
                // When the OTP was already confirmed, WaitForOtp is false, so the timer just stops
                // and leaves the button title and the label as they are.
                if (viewModel.WaitForOtp)
                {
                    viewModel.WaitForOtp = false;
                    viewModel.CountDown = string.Empty;
                    viewModel.OtpButtonTitle = AppResource.ResendOTP;
                }
                return false;
            });
        }

        private async void Login_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (PhoneRefused(viewModel.PhoneNumber))
                {
                    return;
                }
                OperationResult result = await viewModel.Login(viewModel.PhoneNumber, viewModel.Password);
                if (result.Error == ErrorCode.NoError)
                {
                    // IsLogin is set before the message is sent, so anything handling
                    // "UserLoggedIn" already sees the user as logged in.
                    GlobalParameter.Instance.IsLogin = true;
                    MessagingCenter.Instance.Send(string.Empty, "UserLoggedIn");
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
                else
                {
                    // Maps the two known error codes to their own texts; any other code shows the
                    // generic login error.
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, result.Error == GlobalError.Phone_Number_Not_Exist ? AppResource.AccountNotExists
                        : result.Error == GlobalError.Incorrect_Password ? AppResource.PleaseUseTheForgotPasswordFunction : AppResource.ThereWasAnUnknownErrorWhileLoggingIn);
                }
            }
            catch (Exception ex)
            {
                // Failures are only reported to App Center; the user sees no message.
                Crashes.TrackError(ex);
            }
        }

        private async void Register_Clicked(object sender, EventArgs e)
        {
            if (PhoneRefused(viewModel.Register_PhoneNumber))
            {
                return;
            }
            OperationResult result = await viewModel.Register(viewModel.Register_FullName, viewModel.Register_PhoneNumber, viewModel.Register_Mail, viewModel.Register_Password, viewModel.Register_ConfirmPassword);
            if (result.Error == ErrorCode.NoError)
            {
                ShowForm(otpForm);
                StartCountDown();
            }
            else
            {
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, result.Message);
            }
        }

        private async void ConfirmOtp_Clicked(object sender, EventArgs e)
        {
            // Once the countdown has ended, the button resends: the same registration is submitted
            // again to get a new code, and the countdown restarts only if that succeeds.
            if (!viewModel.WaitForOtp)
            {
                OperationResult resent = await viewModel.Register(viewModel.Register_FullName, viewModel.Register_PhoneNumber, viewModel.Register_Mail, viewModel.Register_Password, viewModel.Register_ConfirmPassword);
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, resent.Error == ErrorCode.NoError ? AppResource.OTPCodeHasBeenSentAgain : resent.Message);
                if (resent.Error == ErrorCode.NoError)
                {
                    StartCountDown();
                }
                return;
            }
            OperationResult result = await viewModel.ConfirmRegisterOTP(viewModel.Register_PhoneNumber, viewModel.OTP);
            if (result.Error == ErrorCode.NoError)
            {
                viewModel.WaitForOtp = false;
                // Fills in the login form's phone number so the new user only has to type the
                // password.
                viewModel.PhoneNumber = viewModel.Register_PhoneNumber;
                ShowForm(loginForm);
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.SignUpSuccess);
            }
            else
            {
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, result.Message);
            }
        }

        private async void SendOtp_Clicked(object sender, EventArgs e)
        {
            // The forgot-password form works on its own phone field, LoginPhoneNum, not on the
            // login form's PhoneNumber.
            if (PhoneRefused(viewModel.LoginPhoneNum))
            {
                return;
            }
            OperationResult result = await viewModel.ForgotPassword(viewModel.LoginPhoneNum);
            GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, result.Error == ErrorCode.NoError ? AppResource.SentMessageToResetPassword : result.Message);
        }

        private async void CreatePassword_Clicked(object sender, EventArgs e)
        {
            // The OTP is confirmed first and then sent again with the new password; a failure of
            // either call falls through to the else branch and shows that call's message.
            OperationResult result = await viewModel.ConfirmForgotPasswordOTP(viewModel.LoginPhoneNum, viewModel.OTPRePass);
            if (result.Error == ErrorCode.NoError)
            {
                result = await viewModel.CreatePassword(viewModel.LoginPhoneNum, viewModel.OTPRePass, viewModel.NewPass, viewModel.ConfirmNewPass);
            }
            if (result.Error == ErrorCode.NoError)
            {
                viewModel.PhoneNumber = viewModel.LoginPhoneNum;
                ShowForm(loginForm);
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.PasswordChangedSuccessfully);
            }
            else
            {
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, result.Message);
            }
        }
    }
}
