/*
 * Pairs a login phone number with the OTP entered during registration.
 */
namespace TORTATEC.CustomerApp.Model.API
{
    public class ApiRequestConfirmRegisterOTP
    {
        public string LoginPhoneNumber { get; set; }
        public string OTP { get; set; }
    }
}
