namespace TORTATEC.CustomerApp.Model.API
{
    // Server service type of a sales order: by the hour (RentForHourPage) or by pickup points (RentBusForStation).
    public enum OperationalSalesOrderServiceType
    {
        /// <summary>
        /// Values are the server's numeric codes; keep them unchanged.
        /// </summary>
        TaxiByHour = 70,
        TaxiByPickupPoint = 71
    }
}
