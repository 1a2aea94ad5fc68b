/*
 * Holds one string each for Android and iOS, both null until set.
 */
namespace TORTATEC.CustomerApp.Model.API
{
    public class ApiAppVersion
    {
        public string Android { get; set; }
        public string iOS { get; set; }
    }
}
