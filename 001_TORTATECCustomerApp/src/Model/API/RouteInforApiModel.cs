/*
 * A route trip seen from one location, with empty seat count and price.
 */
namespace TORTATEC.CustomerApp.Model.API
{
    public class RouteInforApiModel
    {
        public string TripName { get; set; }
        public string RouteName { get; set; }
        public LocationApiModel Location { get; set; }
        public int NumOfEmptySeat { get; set; }
        public double Price { get; set; }

    }
}
