/*
 * Reports a vehicle's new position for a door-to-door trip, optionally tied to a sales order
 * through a nullable Guid.
 */
using System;
using System.ComponentModel;

namespace TORTATEC.CustomerApp.Model.API
{
    public class NotifyUpdatePositionModel
    {
        public Guid? SalesOrderOid { get; set; }
        public Guid VehicleOid { get; set; }
        public Guid DoorToDoorTripOid { get; set; }

        /// <summary>
        /// The attribute is metadata only; Description stays null unless assigned.
        /// </summary>
        [DefaultValue("Cập nhật vị trí thiết bị xe")]
        public string Description { get; set; }

        public LatLngModel Position { get; set; }
    }
}
