/*
 * Request to set a login's password, carrying an OTP and the password typed twice.
 */
namespace TORTATEC.CustomerApp.Model.API
{
    public class ApiRequestCreatePassword
    {
        public string LoginPhoneNumber { get; set; }
        public string OTP { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
    }
}
