namespace TORTATEC.CustomerApp.Model
{
    // The kind of the customer's current order (CurrentUserService.ServiceType).
    public enum ServiceType
    {
        None = 0,
        RentBusForTime,
        RentBusForStopPoint
    }
}
