/*
 * A station with Oid, name, address, distance, a map Position and the routes that serve it.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms.GoogleMaps;

namespace TORTATEC.CustomerApp.Model
{
    public class StationModel
    {
        public StationModel()
        {
        }

        public Guid Oid { get; set; }

        public string StationName { get; set; }

        public string Address { get; set; }

        public double Distance { get; set; }

        public Position Position { get; set; }
        /// <summary>
        /// Starts as an empty list, so routes can be added without a null check.
        /// </summary>
        public List<RouteInforModel> Routes { get; set; } = new List<RouteInforModel>();

    }


}
