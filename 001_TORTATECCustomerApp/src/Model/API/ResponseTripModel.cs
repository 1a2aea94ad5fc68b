/*
 * A trip response: passenger, service type, ordered locations, promotion code and a total price.
 */
using System.Collections.Generic;

namespace TORTATEC.CustomerApp.Model.API
{
    public class ResponseTripModel
    {
        public ApiPassengerModel PassengerInfo { get; set; }
        public OperationalSalesOrderServiceType ServiceType { get; set; }
        public List<LocationApiModel> Locations { get; set; }
        public string PromotionCode { get; set; }
        public double Total { get; set; }
    }
}
