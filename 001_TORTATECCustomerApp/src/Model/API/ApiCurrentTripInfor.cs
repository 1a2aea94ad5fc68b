/*
 * Describes a trip in progress: most booking fields of ApiBookingTripModel (with ServiceType as an
 * enum and no CustomerNote), plus the order Oid, final total, status, passenger-received flag,
 * driver, vehicle and a current position.
 */
using System;
using System.Collections.Generic;
using TORTATEC.CustomerApp.Model.Enum;

namespace TORTATEC.CustomerApp.Model.API
{
    public class ApiCurrentTripInfor
    {
        public string SalesOrderOid { get; set; }
        public OperationalSalesOrderServiceType ServiceType { get; set; }
        public ApiPassengerModel PassengerInfo { get; set; }
        public List<LocationApiModel> Locations { get; set; }
        public string Description { get; set; }
        public bool Timer { get; set; }
        public DateTime AppointmentTime { get; set; }
        public TimeSpan Estimate { get; set; }
        public string Promotion { get; set; }
        public double Price { get; set; }
        /// <summary>
        /// Kept apart from Price, so the booked price and the final total can differ.
        /// </summary>
        public double TotalFinal { get; set; }
        public SalesOrderStatusEnum Status { get; set; }
        public bool IsPassengerReceived { get; set; }
        public string DriverOid { get; set; }
        public string DriverName { get; set; }
        public string DriverPhone { get; set; }
        public string DriverAvatarUrl { get; set; }
        public string VehicleOid { get; set; }
        public string LicensePlateNumber { get; set; }
        public string DoorToDoorTripOid { get; set; }
        /// <summary>
        /// LatLngModel has no parameterless constructor, so code that builds one must supply both
        /// coordinates.
        /// </summary>
        public LatLngModel Possition { get; set; }

    }
}
