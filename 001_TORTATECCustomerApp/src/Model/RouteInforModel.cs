/*
 * Describes a stop on a route as offered to the customer: where it is, when pickup happens, how
 * many seats are free, and what it costs.
 */
using System;

namespace TORTATEC.CustomerApp.Model
{
    public class RouteInforModel
    {
        public string RouteName { get; set; }
        public string StationName { get; set; }
        public string Address { get; set; }
        public string PickOnTime { get; set; }
        public DateTime StartOn { get; set; }
        public int EmptySeat { get; set; }
        public double Price { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
