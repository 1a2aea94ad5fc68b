/*
 * A notification's title and date, both stored as strings.
 */
namespace TORTATEC.CustomerApp.Model
{
    public class NotificationModel
    {
        public NotificationModel()
        {

        }

        public string NotiTitle { get; set; }
        public string NotiDate { get; set; }
    }
}
