namespace TORTATEC.CustomerApp.Model.API
{
    // Service types sent as int in ApiBookingTripModel.ServiceType.
    public class ApiServiceType
    {
        public const int BusForRentStopStation = (int)OperationalSalesOrderServiceType.TaxiByPickupPoint;
    }
}
