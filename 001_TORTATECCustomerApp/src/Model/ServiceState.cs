namespace TORTATEC.CustomerApp.Model
{
    // Where the customer's current order stands (CurrentUserService.ServiceState).
    public enum ServiceState
    {
        None = 0,
        WaitForDriver,
        DriverFound,
        DriverArrived,
        OnTrip,
        Success,
        Reject,
        ReachStopPoint,
        Paid
    }
}
