/*
 * Pairs a login phone number with the OTP entered for password recovery.
 */
namespace TORTATEC.CustomerApp.Model.API
{
    public class ApiRequestConfirmForgotPasswordOTP
    {
        public string LoginPhoneNumber { get; set; }
        public string OTP { get; set; }
    }
}
