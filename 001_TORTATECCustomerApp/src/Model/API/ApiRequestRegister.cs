/*
 * Sign-up request with the new customer's name, login phone, email and a password entered twice
 * for confirmation.
 */
namespace TORTATEC.CustomerApp.Model.API
{
    public class ApiRequestRegister
    {
        public string FullName { get; set; }
        public string LoginPhoneNumber { get; set; }
        public string ContactEmail { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
    }
}
