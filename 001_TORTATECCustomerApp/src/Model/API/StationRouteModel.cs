/*
 * A route serving a station: trip, itinerary and route Oids, with seats and price.
 */
namespace TORTATEC.CustomerApp.Model.API
{
    public class StationRouteModel
    {
        public StationRouteModel()
        {
        }

        public string FixedRouteTripOid { get; set; }
        public string FixedRouteTripItenaryOid { get; set; }
        public string FixedRouteOid { get; set; }
        public string RouteName { get; set; }
        /// <summary>
        /// A string here, unlike LocationApiModel's DateTime PickOnTime, so it must be parsed
        /// before comparing times.
        /// </summary>
        public string PickOnTime { get; set; }
        public int NumOfEmptySeat { get; set; }
        public double Price { get; set; }

    }
}
