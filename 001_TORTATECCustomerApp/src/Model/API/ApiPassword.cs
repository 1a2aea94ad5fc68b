/*
 * Carries old, new and confirmation passwords; nothing here checks that new and confirmation
 * match.
 */
namespace TORTATEC.CustomerApp.Model.API
{
    public class ApiPassword
    {
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
        public string ConfirmNewPassword { get; set; }
    }
}
