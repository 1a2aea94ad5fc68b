/*
 * Tracks the user's current service: its type, state, Oid, trip details in ServiceData, and
 * billing info. Construction yields a blank state with None values, an empty Oid and fresh origin
 * and destination place models, so right after construction Data and its two places can be read
 * without null checks.
 */
using System;
using TORTATEC.CustomerApp.Model;

namespace TORTATEC.CustomerApp.Model
{
    public class CurrentUserService
    {
        public CurrentUserService()
        {
            ServiceType = ServiceType.None;
            ServiceState = ServiceState.None;
            ServiceOid = String.Empty;

            this.Data = new ServiceData();
        }
        public ServiceType ServiceType { get; set; }
        public ServiceState ServiceState { get; set; }
        public string ServiceOid { get; set; }
        public ServiceData Data { get; set; }
        /// <summary>
        /// Left null by the constructor; set it before reading billing fields.
        /// </summary>
        public TripBillingInfor TripBilling { get; set; }
    }

    public class ServiceData
    {
        public ServiceData()
        {
            OriginPlace = new PlaceModel();
            DestinationPlace = new PlaceModel();
        }
        public string CustomerName { get; set; }
        public string CustomerPhone { get; set; }
        public TimeSpan EstimateTime { get; set; }
        public string DriverOid { get; set; }
        public string DriverName { get; set; }
        public string DriverContactPhone { get; set; }
        public string DriverAvatarUrl { get; set; }
        public string VehiclePlateNumber { get; set; }
        public string GeometryEncode { get; set; }
        public PlaceModel OriginPlace { get; set; }
        public PlaceModel DestinationPlace { get; set; }
        /// <summary>
        /// Not created by the ServiceData constructor, so it stays null until assigned.
        /// </summary>
        public System.Collections.Generic.List<PlaceModel> ListStation { get; set; }
    }
}
