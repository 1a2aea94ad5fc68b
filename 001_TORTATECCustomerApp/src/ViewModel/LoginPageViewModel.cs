/*
 * Backs the login, registration, OTP-confirmation and password-reset screens: bindable string
 * properties hold what the user types, and async methods send that input to
 * GlobalParameter.Instance.RestServices. Each method turns the server's ResultCodeContants value
 * into an app code (a GlobalError value or a bare number) plus a localized message, and reports
 * caught exceptions to AppCenter Crashes instead of throwing. Login chains into GetInfor, which
 * copies the server profile into the shared GlobalParameter.Instance.UserProfile, and then saves a
 * snapshot to the local database through DbService. The phone number and OTP are passed into every
 * step as arguments, and no method checks that an earlier step has already run.
 */
using Microsoft.AppCenter.Crashes;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Model.Data;
using TORTATEC.CustomerApp.Model.Enum;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Utilities;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace TORTATEC.CustomerApp.ViewModel
{
    public class LoginPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Plain public field rather than a property, so changing it raises no OnPropertyChanged
        /// and bound views are not notified.
        /// </summary>
        public bool WaitForOtp = false;

        /// <summary>
        /// Plain public int field; like WaitForOtp, writes to it send no change notification.
        /// </summary>
        public int isRegisterFormat = 0;

        public LoginPageViewModel()
        {
            // Gives the OTP button its Confirm text from the start; every other bindable string
            // starts as null.
            OtpButtonTitle = AppResource.Confirm;
        }

        /// <summary>
        /// Backing fields for the bindable properties below. Each setter stores the value and then
        /// raises OnPropertyChanged, even when the new value equals the old one.
        /// </summary>
        private string _phoneNumber, _password,
                       _registerFullName, _registerPhoneNumber, _registerMail, _registerPassword, _registerConfirmPassword,
                       _otp, _otpRePass, _loginPhoneNum, _newPass, _confirmNewPass,
                       _countdown, _otpButtonTitle;

        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set { _phoneNumber = value; OnPropertyChanged(nameof(PhoneNumber)); }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; OnPropertyChanged(nameof(Password)); }
        }

        public string Register_FullName
        {
            get { return _registerFullName; }
            set { _registerFullName = value; OnPropertyChanged(nameof(Register_FullName)); }
        }

        public string Register_PhoneNumber
        {
            get { return _registerPhoneNumber; }
            set { _registerPhoneNumber = value; OnPropertyChanged(nameof(Register_PhoneNumber)); }
        }

        public string Register_Mail
        {
            get { return _registerMail; }
            set { _registerMail = value; OnPropertyChanged(nameof(Register_Mail)); }
        }

        public string Register_Password
        {
            get { return _registerPassword; }
            set { _registerPassword = value; OnPropertyChanged(nameof(Register_Password)); }
        }

        public string Register_ConfirmPassword
        {
            get { return _registerConfirmPassword; }
            set { _registerConfirmPassword = value; OnPropertyChanged(nameof(Register_ConfirmPassword)); }
        }

        public string OTP
        {
            get { return _otp; }
            set { _otp = value; OnPropertyChanged(nameof(OTP)); }
        }

        public string OTPRePass
        {
            get { return _otpRePass; }
            set { _otpRePass = value; OnPropertyChanged(nameof(OTPRePass)); }
        }

        public string LoginPhoneNum
        {
            get { return _loginPhoneNum; }
            set { _loginPhoneNum = value; OnPropertyChanged(nameof(LoginPhoneNum)); }
        }

        public string NewPass
        {
            get { return _newPass; }
            set { _newPass = value; OnPropertyChanged(nameof(NewPass)); }
        }

        public string ConfirmNewPass
        {
            get { return _confirmNewPass; }
            set { _confirmNewPass = value; OnPropertyChanged(nameof(ConfirmNewPass)); }
        }

        /// <summary>
        /// Holds the countdown as display text, not as a number, so whatever sets it must do the
        /// formatting.
        /// </summary>
        public string CountDown
        {
            get { return _countdown; }
            set { _countdown = value; OnPropertyChanged(nameof(CountDown)); }
        }

        public string OtpButtonTitle
        {
            get { return _otpButtonTitle; }
            set { _otpButtonTitle = value; OnPropertyChanged(nameof(OtpButtonTitle)); }
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, a character matches if it is (neither
        /// letter/digit nor whitespace) or if it is numeric, so digits count as special too: "Anna
        /// 2" gives true and "Anna Le" gives false. An empty string gives false, and null makes Any
        /// throw ArgumentNullException.
        /// </summary>
        public bool HasSpecialChars(string yourString)
        {
            return yourString.Any(ch => !char.IsLetterOrDigit(ch) && !char.IsWhiteSpace(ch) || char.IsNumber(ch));
        }

        #region Methods
        /// <summary>
        /// Accepts a mobile number either in local form (0 followed by 9 digits) or with a +84
        /// prefix, which is rewritten to the local form before the same check runs. Returns false
        /// for null, empty or any other shape, and never throws.
        /// </summary>
        public bool ValidateVNPhoneNumber(string phoneNumber)
        {
            if (string.IsNullOrEmpty(phoneNumber))
            {
                return false;
            }
            // Strips everything except digits and '+', so spaces, dots and dashes are ignored:
            // "+84 912-345-678" becomes "+84912345678". A '+' in the middle is kept, and the
            // length checks later reject it.
            phoneNumber = Regex.Replace(phoneNumber, @"[^0-9+]", "");
            if (phoneNumber.Length == 0)
            {
                return false;
            }

            // International form: after stripping, only a '+' directly followed by "84" can pass.
            if (phoneNumber.ElementAt(0) == '+')
            {
                // The Length > 2 guard keeps ElementAt from running past the end on inputs such as
                // "+" or "+8".
                if (phoneNumber.Length > 2 && phoneNumber.ElementAt(1) == '8' && phoneNumber.ElementAt(2) == '4')
                {
                    // Drops "+84" and adds a leading 0 unless one is already there. "+84912345678"
                    // becomes "0912345678", and "+840912345678" also becomes "0912345678". A bare
                    // "+84" becomes "0", which then fails the length check.
                    phoneNumber = phoneNumber.Remove(0, 3);
                    if (phoneNumber.Length == 0 || phoneNumber.ElementAt(0) != '0')
                    {
                        phoneNumber = phoneNumber.Insert(0, "0");
                    }
                    if (phoneNumber.Length == 10)
                    {
                        // A second digit of 0, 1, 2 or 4 is rejected. For "0912345678" the second
                        // digit is '9', so the number passes.
                        if (phoneNumber.ElementAt(1) == '0' || phoneNumber.ElementAt(1) == '1' || phoneNumber.ElementAt(1) == '2' || phoneNumber.ElementAt(1) == '4')
                        {
                            return false;
                        }
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else if (phoneNumber.ElementAt(0) == '0')
            {
                // Local form must be exactly 10 characters long; "091234567" (9 characters) and
                // "09123456789" (11 characters) both fail.
                if (phoneNumber.Length == 10)
                {
                    if (phoneNumber.ElementAt(1) == '0' || phoneNumber.ElementAt(1) == '1' || phoneNumber.ElementAt(1) == '2' || phoneNumber.ElementAt(1) == '4')
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Any other first character, including a digit other than 0, is rejected.
                return false;
            }

        }


        /// <summary>
        /// Loads the signed-in user's profile and copies it field by field into the shared
        /// UserProfile, then refreshes the user score. Returns true only when the server reports
        /// Success. A different code returns false and leaves UserProfile untouched. An exception,
        /// including the null dereference that happens when DataSample is not an ApiProfile, is
        /// tracked and also returns false.
        /// </summary>
        public async Task<bool> GetInfor()
        {
            try
            {
                OperationResult result = await GlobalParameter.Instance.RestServices.Profile();
                if (result.Error == (int)ResultCodeContants.Success)
                {
                    ApiProfile dataProfile = result.DataSample as ApiProfile;
                    GlobalParameter.Instance.UserProfile.Oid = dataProfile.Oid;
                    GlobalParameter.Instance.UserProfile.Code = dataProfile.Code;
                    GlobalParameter.Instance.UserProfile.FullName = dataProfile.FullName;
                    GlobalParameter.Instance.UserProfile.Gender = dataProfile.Gender;
                    GlobalParameter.Instance.UserProfile.BirthDay = dataProfile.BirthDay;
                    GlobalParameter.Instance.UserProfile.ContactPhoneNumber = dataProfile.ContactPhoneNumber;
                    GlobalParameter.Instance.UserProfile.ContactEmail = dataProfile.ContactEmail;
                    GlobalParameter.Instance.UserProfile.ContactAddress = dataProfile.ContactAddress;
                    if (!string.IsNullOrEmpty(dataProfile.AvatarURL))
                    {
                        GlobalParameter.Instance.UserProfile.AvatarURL = dataProfile.AvatarURL;
                    }
                    else
                    {
                        // An empty or null avatar URL is replaced by the local image name, so
                        // later readers of AvatarURL always get a non-empty value after a
                        // successful load.
                        GlobalParameter.Instance.UserProfile.AvatarURL = "temp_avatar.png";
                    }
                    // Called only after every profile field has been copied, so the score update
                    // sees the new profile.
                    GlobalParameter.Instance.LocalServices.UpdateUserScore();

                    return true;
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }

            return false;
        }

        /// <summary>
        /// Error is preset to Unknown so that a thrown call still returns a usable result. Unlike
        /// the other methods here, the exception is swallowed without being reported to Crashes.
        /// </summary>
        public async Task<OperationResult> GetSettingInfo()
        {
            OperationResult result = new OperationResult();
            result.Error = GlobalError.Unknown;

            try
            {
                result = await GlobalParameter.Instance.RestServices.GetSettingInfo();
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Authenticates with phone number and password. On success it stores the token and saves
        /// the profile locally. Failure codes are remapped on the server's own result object, so
        /// its Message passes through unchanged: LoginInvalid becomes Incorrect_Password,
        /// ClientAccountNotExists becomes Phone_Number_Not_Exist, AccountNotActivate becomes the
        /// literal 302, and any other code becomes Unknown.
        /// </summary>
        public async Task<OperationResult> Login(string userName, string password)
        {
            OperationResult result = new OperationResult();

            try
            {
                ApiLogin request = new ApiLogin()
                {
                    LoginPhoneNumber = userName,
                    Password = password,
                };
                result = await GlobalParameter.Instance.RestServices.Login(request);

                if (result.Error != (int)ResultCodeContants.Success)
                {
                    switch (result.Error)
                    {
                        case (int)ResultCodeContants.LoginInvalid:
                            result.Error = GlobalError.Incorrect_Password;
                            break;
                        case (int)ResultCodeContants.ClientAccountNotExists:
                            result.Error = GlobalError.Phone_Number_Not_Exist;
                            break;
                        case (int)ResultCodeContants.AccountNotActivate:
                            result.Error = 302;
                            break;
                        default:
                            result.Error = GlobalError.Unknown;
                            break;
                    }
                    return result;
                }

                // A DataSample that is not an ApiLogin yields null here, and the Token access then
                // throws into the catch below, which returns Unknown.
                var apiLoginResult = result.DataSample as ApiLogin;
                string token = apiLoginResult.Token;
                if (!string.IsNullOrEmpty(token))
                {
                    // The token is registered with the REST client and stored globally before
                    // GetInfor runs, so the Profile request that GetInfor makes goes out after
                    // registration. Moving this below the call would change that order.
                    GlobalParameter.Instance.RestServices.RegisterClientToken(token);
                    GlobalParameter.Instance.Token = token;

                    // If the profile load fails, the token stays registered and stored in
                    // GlobalParameter, but the caller receives Unknown, and no user row is
                    // written.
                    if (await GetInfor())
                    {
                        DataPersonalInfor personalInfor = new DataPersonalInfor()
                        {
                            Avatar = GlobalParameter.Instance.UserProfile.AvatarURL,
                            Token = token,
                            UID = GlobalParameter.Instance.UserProfile.Oid,
                            Code = GlobalParameter.Instance.UserProfile.Code,
                            BirthDay = GlobalParameter.Instance.UserProfile.BirthDay,
                            ContactAddress = GlobalParameter.Instance.UserProfile.ContactAddress,
                            ContactEmail = GlobalParameter.Instance.UserProfile.ContactEmail,
                            ContactPhoneNumber = GlobalParameter.Instance.UserProfile.ContactPhoneNumber,
                            Gender = GlobalParameter.Instance.UserProfile.Gender,
                            FullName = GlobalParameter.Instance.UserProfile.FullName,
                        };
                        // Saves the just-loaded profile together with the token, taking every
                        // value from UserProfile as filled in by GetInfor.
                        GlobalParameter.Instance.DbService.InsertUserTable(personalInfor);
                    }
                    else
                    {
                        result.Error = GlobalError.Unknown;
                        result.Message = AppResource.UnknownError;
                    }
                }
                else
                {
                    // A success code with a null or empty token is treated as a failure, and
                    // nothing is stored.
                    result.Error = GlobalError.No_Token_Return;
                    result.Message = AppResource.YourLoginKeyWasNotFound;
                }
            }
            catch (Exception e)
            {
                // Any exception in the flow, including one from the local database insert, is
                // reported and becomes Unknown with the generic message.
                Crashes.TrackError(e);
                result.Error = GlobalError.Unknown;
                result.Message = AppResource.UnknownError;
            }

            return result;
        }

        /// <summary>
        /// Sends a new-account request once all five fields are non-empty. Whitespace-only values
        /// pass this check, and whether the password matches its confirmation is decided by the
        /// server, which answers UserPwdNotMatch. Codes map as follows: Success stays Success;
        /// ClientAccountNotExists becomes Failed_To_Create_Account with the server message;
        /// AccountAlreadyExists becomes Phone_Number_Already_Exists; UserPwdNotMatch becomes the
        /// literal 2; anything else becomes Unknown with the server message.
        /// </summary>
        public async Task<OperationResult> Register(string fullName, string loginPhoneNumber, string contactEmail, string password, string confPassword)
        {
            OperationResult resultCode = new OperationResult();

            try
            {
                // Preset inside the try so that any path that does not set a code reports Unknown.
                resultCode.Error = GlobalError.Unknown;

                if (!string.IsNullOrEmpty(fullName) && !string.IsNullOrEmpty(loginPhoneNumber) &&
                        !string.IsNullOrEmpty(contactEmail) && !string.IsNullOrEmpty(password) &&
                        !string.IsNullOrEmpty(confPassword))
                {
                    ApiRequestRegister request = new ApiRequestRegister()
                    {
                        FullName = fullName,
                        LoginPhoneNumber = loginPhoneNumber,
                        ContactEmail = contactEmail,
                        Password = password,
                        ConfirmPassword = confPassword,
                    };
                    OperationResult result = await GlobalParameter.Instance.RestServices.Register(request);

                    switch (result.Error)
                    {
                        case (int)ResultCodeContants.Success:
                            resultCode.Error = (int)ResultCodeContants.Success;
                            return resultCode;
                        case (int)ResultCodeContants.ClientAccountNotExists:
                            resultCode.Error = GlobalError.Failed_To_Create_Account;
                            resultCode.Message = result.Message;
                            return resultCode;
                        case (int)ResultCodeContants.AccountAlreadyExists:
                            resultCode.Error = GlobalError.Phone_Number_Already_Exists;
                            resultCode.Message = AppResource.PhoneNumberAlreadyExists;
                            return resultCode;
                        case (int)ResultCodeContants.UserPwdNotMatch:
                            resultCode.Error = 2;
                            resultCode.Message = AppResource.PasswordNotMatch;
                            return resultCode;
                        default:
                            resultCode.Error = GlobalError.Unknown;
                            resultCode.Message = result.Message;
                            return resultCode;
                    }
                }
                else
                {
                    // Returned without a network call when any field is null or empty.
                    resultCode.Error = GlobalError.NullData;
                    resultCode.Message = AppResource.FillInAllInformation;
                }
            }
            catch (Exception e)
            {
                // Exceptions are reported and mapped to Unknown with the generic message rather
                // than being rethrown to the page.
                Crashes.TrackError(e);
                resultCode.Error = GlobalError.Unknown;
                resultCode.Message = AppResource.UnknownError;
            }

            return resultCode;
        }

        /// <summary>
        /// Confirms the OTP sent after registration. A code shorter than 6 characters is rejected
        /// locally without a request, so "12345" returns Wrong_OTP while "1234567" is still sent to
        /// the server. Server codes map ClientAccountNotExists to Phone_Number_Not_Exist,
        /// ClientVerifyCodeNotFound to Wrong_OTP, and anything else other than Success to Unknown
        /// with the server message.
        /// </summary>
        public async Task<OperationResult> ConfirmRegisterOTP(string loginPhoneNumber, string otp)
        {
            OperationResult resultCode = new OperationResult();

            try
            {
                resultCode.Error = GlobalError.Unknown;

                if (!string.IsNullOrEmpty(loginPhoneNumber) && !string.IsNullOrEmpty(otp))
                {
                    if (otp.Length < 6)
                    {
                        resultCode.Error = GlobalError.Wrong_OTP;
                        resultCode.Message = AppResource.OTPNotValid;
                        return resultCode;
                    }
                    var request = new ApiRequestConfirmRegisterOTP()
                    {
                        LoginPhoneNumber = loginPhoneNumber,
                        OTP = otp,
                    };

                    OperationResult requestConfirmRegisterOTPResult = await GlobalParameter.Instance.RestServices.RequestConfirmRegisterOTP(request);
                    switch (requestConfirmRegisterOTPResult.Error)
                    {
                        case (int)ResultCodeContants.Success:
                            resultCode.Error = (int)ResultCodeContants.Success;
                            return resultCode;
                        case (int)ResultCodeContants.ClientAccountNotExists:
                            resultCode.Error = GlobalError.Phone_Number_Not_Exist;
                            resultCode.Message = AppResource.AccountNotExists;
                            return resultCode;
                        case (int)ResultCodeContants.ClientVerifyCodeNotFound:
                            resultCode.Error = GlobalError.Wrong_OTP;
                            resultCode.Message = AppResource.WrongOTP;
                            return resultCode;
                        default:
                            resultCode.Error = GlobalError.Unknown;
                            resultCode.Message = requestConfirmRegisterOTPResult.Message;
                            return resultCode;
                    }

                }
                else
                {
                    // A missing phone number also lands here and shows the NotEnterOTP message.
                    resultCode.Error = GlobalError.NullData;
                    resultCode.Message = AppResource.NotEnterOTP;
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                resultCode.Error = GlobalError.Unknown;
                resultCode.Message = AppResource.UnknownError;
            }

            return resultCode;
        }

        /// <summary>
        /// Asks the server to start a password reset for the phone number. Any non-success server
        /// code is reported as the literal 1 together with the server message, without
        /// distinguishing between reasons.
        /// </summary>
        public async Task<OperationResult> ForgotPassword(string loginPhoneNum)
        {
            OperationResult resultCode = new OperationResult();

            try
            {
                resultCode.Error = GlobalError.Unknown;
                if (!string.IsNullOrEmpty(loginPhoneNum))
                {
                    var request = new ApiRequestForgotPassword()
                    {
                        LoginPhoneNumber = loginPhoneNum,
                    };

                    OperationResult result = await GlobalParameter.Instance.RestServices.ForgotPassword(request);

                    if (result.Error == (int)ResultCodeContants.Success)
                    {
                        resultCode.Error = (int)ResultCodeContants.Success;
                    }
                    else
                    {
                        resultCode.Error = 1;
                        resultCode.Message = result.Message;
                    }
                }
                else
                {
                    // Returned without a network call when the phone number is null or empty.
                    resultCode.Error = GlobalError.NullData;
                    resultCode.Message = AppResource.NotEnterPhoneNumber;
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                resultCode.Error = GlobalError.Unknown;
                resultCode.Message = AppResource.UnknownError;
            }

            return resultCode;
        }

        /// <summary>
        /// Confirms the reset OTP using the same local rules and code mapping as
        /// ConfirmRegisterOTP, but calls the forgot-password endpoint.
        /// </summary>
        public async Task<OperationResult> ConfirmForgotPasswordOTP(string loginPhoneNum, string otp)
        {
            OperationResult resultCode = new OperationResult();

            try
            {
                resultCode.Error = GlobalError.Unknown;

                if (!string.IsNullOrEmpty(loginPhoneNum) && !string.IsNullOrEmpty(otp))
                {
                    // Same local check as for registration: at least 6 characters are required
                    // before any request is sent.
                    if (otp.Length < 6)
                    {
                        resultCode.Error = GlobalError.Wrong_OTP;
                        resultCode.Message = AppResource.OTPNotValid;
                        return resultCode;
                    }
                    var request = new ApiRequestConfirmForgotPasswordOTP()
                    {
                        LoginPhoneNumber = loginPhoneNum,
                        OTP = otp,
                    };

                    OperationResult resultOperation = await GlobalParameter.Instance.RestServices.ConfirmForgotPasswordOTP(request);

                    switch (resultOperation.Error)
                    {
                        case (int)ResultCodeContants.Success:
                            resultCode.Error = (int)ResultCodeContants.Success;
                            return resultCode;
                        case (int)ResultCodeContants.ClientAccountNotExists:
                            resultCode.Error = GlobalError.Phone_Number_Not_Exist;
                            resultCode.Message = AppResource.AccountNotExists;
                            return resultCode;
                        case (int)ResultCodeContants.ClientVerifyCodeNotFound:
                            resultCode.Error = GlobalError.Wrong_OTP;
                            resultCode.Message = AppResource.WrongOTP;
                            return resultCode;
                        default:
                            resultCode.Error = GlobalError.Unknown;
                            resultCode.Message = resultOperation.Message;
                            return resultCode;
                    }

                }
                else
                {
                    resultCode.Error = GlobalError.NullData;
                    resultCode.Message = AppResource.NotEnterOTP;
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                resultCode.Error = GlobalError.Unknown;
                resultCode.Message = AppResource.UnknownError;
            }

            return resultCode;
        }

        /// <summary>
        /// Sets the new password, sending the phone number and OTP again with both password fields.
        /// This method has no local OTP length check, and any non-success server code becomes the
        /// literal 2 with the server message.
        /// </summary>
        public async Task<OperationResult> CreatePassword(string loginPhoneNum, string otp, string newPass, string confNewPassword)
        {
            OperationResult resultCode = new OperationResult();

            try
            {
                resultCode.Error = GlobalError.Unknown;

                // All four values must be non-empty; otherwise the method returns NullData with
                // the fill-in-all message and makes no request.
                if (!string.IsNullOrEmpty(loginPhoneNum) && !string.IsNullOrEmpty(otp) && !string.IsNullOrEmpty(newPass) && !string.IsNullOrEmpty(confNewPassword))
                {
                    var request = new ApiRequestCreatePassword()
                    {
                        LoginPhoneNumber = loginPhoneNum,
                        OTP = otp,
                        Password = newPass,
                        ConfirmPassword = confNewPassword,
                    };

                    OperationResult result = await GlobalParameter.Instance.RestServices.CreatePassword(request);

                    if (result.Error == (int)ResultCodeContants.Success)  //Thanh cong
                    {
                        resultCode.Error = (int)ResultCodeContants.Success;
                        return resultCode;
                    }
                    else
                    {
                        resultCode.Error = 2;
                        resultCode.Message = result.Message;
                        return resultCode;
                    }

                }
                else
                {
                    resultCode.Error = GlobalError.NullData;
                    resultCode.Message = AppResource.FillInAllInformation;
                }
            }
            catch (Exception e)
            {
                // As in the other methods, an exception is reported and mapped to Unknown with the
                // generic message.
                Crashes.TrackError(e);
                resultCode.Error = GlobalError.Unknown;
                resultCode.Message = AppResource.UnknownError;
            }

            return resultCode;
        }
        #endregion
    }
}
