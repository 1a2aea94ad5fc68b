/*
 * A routing reply's route, reduced to its geometry string.
 */
namespace TORTATEC.CustomerApp.Model.API.OSRMAPI
{
    public class RouteObject
    {
        public string geometry { get; set; }
    }
}
