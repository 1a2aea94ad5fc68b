namespace TORTATEC.CustomerApp.Model.Enum
{
    // Server status of a sales order.
    public enum SalesOrderStatusEnum
    {
        /// <summary>
        /// Numbers follow the server; eight is unused, so never renumber.
        /// </summary>
        New = 0,
        Accepted = 1,
        DriverArrived = 2,
        OnTrip = 3,
        AtStopPoint = 4,
        Completed = 5,
        Paid = 6,
        Rejected = 7,
        Obsolete = 9
    }
}
