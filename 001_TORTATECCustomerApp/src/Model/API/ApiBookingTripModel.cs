/*
 * Carries a trip booking: service type, passenger, ordered stop locations, description, timing,
 * promotion, price and customer note.
 */
using System;
using System.Collections.Generic;

namespace TORTATEC.CustomerApp.Model.API
{
    public class ApiBookingTripModel
    {
        /// <summary>
        /// A plain int here, whereas ApiCurrentTripInfor types the same-named field as
        /// OperationalSalesOrderServiceType.
        /// </summary>
        public int ServiceType { get; set; }
        public ApiPassengerModel PassengerInfo { get; set; }
        public List<LocationApiModel> Locations { get; set; }
        public string Description { get; set; }
        public bool Timer { get; set; }
        public DateTime AppointmentTime { get; set; }
        public TimeSpan Estimate { get; set; }
        public string Promotion { get; set; }
        public double Price { get; set; }
        public string CustomerNote { get; set; }
    }
}
