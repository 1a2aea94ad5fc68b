/*
 * Carries only the login phone number for a forgotten-password request.
 */
namespace TORTATEC.CustomerApp.Model.API
{
    public class ApiRequestForgotPassword
    {
        public string LoginPhoneNumber { get; set; }
    }
}
