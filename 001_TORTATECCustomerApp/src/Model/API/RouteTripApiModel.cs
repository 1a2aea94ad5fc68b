/*
 * Wraps a list of trip routes with a Total int that nothing here ties to the list's count.
 */
using System.Collections.Generic;

namespace TORTATEC.CustomerApp.Model.API
{
    public class RouteTripApiModel
    {
        public int Total { get; set; }

        public List<TripRouteApiModel> Data { get; set; }
    }
}
