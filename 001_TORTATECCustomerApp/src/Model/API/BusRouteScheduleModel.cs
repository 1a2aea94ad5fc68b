/*
 * Describes a route's schedule window and the places it serves, each with pickup and waiting
 * times.
 */
using System;
using System.Collections.ObjectModel;

namespace TORTATEC.CustomerApp.Model.API
{
    public class BusRouteScheduleModel
    {
        public BusRouteScheduleModel()
        {
        }

        public Guid RouteOid { get; set; }
        public string RouteCode { get; set; }
        public string RouteName { get; set; }
        public DateTime StartOn { get; set; }
        public DateTime EndOn { get; set; }
        /// <summary>
        /// Initialised to an empty collection, so callers can add places without a null check; as
        /// an ObservableCollection it raises change notifications when items are added or removed.
        /// </summary>
        public ObservableCollection<PlacesLocationModel> Places { get; set; }
        = new ObservableCollection<PlacesLocationModel>();
    }

    public class PlacesLocationModel
    {
        public PlacesLocationModel()
        {
        }

        public Guid PlaceOid { get; set; }
        public string PLaceName { get; set; }
        public string Address { get; set; }
        public DateTime PickOnTime { get; set; }
        public DateTime WaitingTime { get; set; }
    }
}
