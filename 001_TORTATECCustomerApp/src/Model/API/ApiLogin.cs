/*
 * Login payload: phone number and password, plus a token field.
 */
namespace TORTATEC.CustomerApp.Model.API
{
    public class ApiLogin
    {
        public string LoginPhoneNumber { get; set; }
        public string Password { get; set; }
        public string Token { get; set; }
    }
}
