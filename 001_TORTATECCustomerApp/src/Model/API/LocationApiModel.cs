/*
 * One stop on a trip: identity, position in the order, status flag, address, pickup and waiting
 * times, coordinates and region Oids.
 */
using System;
using System.Collections.Generic;

namespace TORTATEC.CustomerApp.Model.API
{
    public class LocationApiModel
    {
        public Guid LocationOid { get; set; }
        public string LocationName { get; set; }
        public int Order { get; set; }
        public bool Status { get; set; }
        public string Address { get; set; }
        public DateTime PickOnTime { get; set; }
        public DateTime WaitingTime { get; set; }
        public double AddressLat { get; set; }
        public double AddressLng { get; set; }
        /// <summary>
        /// A list held alongside the single RegionOid below; nothing here keeps the two consistent.
        /// </summary>
        public List<string> ListRegionOid { get; set; }
        public string RegionOid { get; set; }
    }
}
