namespace TORTATEC.CustomerApp.Model.API
{
    // Server service type of a sales order; 70 is what RentForHourPage books with, 71 is chosen.
    public enum OperationalSalesOrderServiceType
    {
        TaxiByHour = 70,
        TaxiByPickupPoint = 71
    }
}
