/*
 * Identifies a passenger by Oid, user name and contact phone, all strings.
 */
namespace TORTATEC.CustomerApp.Model.API
{
    public class ApiPassengerModel
    {
        public string PassengerOid { get; set; }
        public string UserName { get; set; }
        public string ContactPhone { get; set; }

    }
}
