/*
 * A scheduled trip with code, name, start and end times, and its stop locations.
 */
using System;
using System.Collections.Generic;

namespace TORTATEC.CustomerApp.Model.API
{
    public class TripRouteApiModel
    {
        public Guid TripOid { get; set; }

        public string TripCode { get; set; }

        public string TripName { get; set; }

        public DateTime StartOn { get; set; }

        public DateTime EndOn { get; set; }

        public List<LocationApiModel> Locations { get; set; }
    }
}
