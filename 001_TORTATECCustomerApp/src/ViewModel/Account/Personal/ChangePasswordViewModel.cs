/*
 * Holds the three password fields a change-password screen binds to, and validates and submits a
 * password change through the shared REST service. The submit method works only from the
 * ApiPassword argument it is given, not from the bound properties. It checks for empty fields and
 * a mismatched confirmation locally, calls the server only when both checks pass, and maps the
 * server's result code to an OperationResult with a localized message.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.FirebasePushNotification;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Model.Enum;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Utilities;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TORTATEC.CustomerApp.ViewModel.Account.Personal
{
	public class ChangePasswordViewModel : BaseViewModel
	{
		private string _oldPassword;
		public string OldPassword
		{
			get { return _oldPassword; }
            set
            {
                _oldPassword = value;
                OnPropertyChanged("OldPassword");
            }
        }

		private string _newPassword;
		public string NewPassword
		{
			get { return _newPassword; }
            set
            {
                _newPassword = value;
                OnPropertyChanged("NewPassword");
            }
        }

		private string _confPassword;
		public string ConfirmPassword
		{
			get { return _confPassword; }
            set
            {
                _confPassword = value;
                OnPropertyChanged("ConfirmPassword");
            }
        }

        #region Function Methods

        /// <summary>
        /// Changes the password without otp.
        /// </summary>
        /// <returns>The password without otp.</returns>
        public async Task<OperationResult> ChangePasswordWithoutOTP(ApiPassword apiPassword)
        {
            // The result starts as Unknown, so a failure reports an error unless a branch below
            // sets something else.
            var result = new OperationResult { Error = GlobalError.Unknown };
            // All three values must be non-null and non-empty. If any one is missing, the method
            // skips the server and returns NullData with the fill-in-everything message.
            if (!string.IsNullOrEmpty(apiPassword.OldPassword) &&
                !string.IsNullOrEmpty(apiPassword.NewPassword) &&
                !string.IsNullOrEmpty(apiPassword.ConfirmNewPassword))

            {
                // string.Equals is ordinal and case-sensitive, so "Abc" and "abc" count as a
                // mismatch. A mismatch returns here, before any network call.
                if (!apiPassword.NewPassword.Equals(apiPassword.ConfirmNewPassword))
                {
                    result.Error = GlobalError.The_Confirmation_Password_Doesnt_Match;
                    result.Message = AppResource.ConfirmPasswordNotMatch + "!";
                    return result;
                }
                var responseResult = await GlobalParameter.Instance.RestServices.ChangePasswordWithoutOTP(apiPassword);
                // The server's code is compared as an int against the ResultCodeContants values.
                switch (responseResult.Error)
                {
                    case (int)ResultCodeContants.Success:
                        result.Error = ErrorCode.NoError;
                        break;

                    // A LoginInvalid code from this call is reported to the user as a wrong old
                    // password.
                    case (int)ResultCodeContants.LoginInvalid:
                        result.Error = GlobalError.Incorrect_Password; // Mật khẩu cũ không chính xác
                        result.Message = AppResource.OldPasswordIncorrect + "!";
                        break;

                    // Any other code keeps the Unknown error and passes the server's own message
                    // through unchanged.
                    default:
                        result.Error = GlobalError.Unknown;
                        result.Message = responseResult.Message;
                        break;
                }
            }
            else
            {
                result.Error = GlobalError.NullData;
                result.Message = AppResource.FillInAllInformation;
            }
            return result;
        }

        #endregion
    }
}
