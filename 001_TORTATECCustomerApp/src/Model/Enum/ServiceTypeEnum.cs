using TORTATEC.CustomerApp.Model.API;

namespace TORTATEC.CustomerApp.Model.Enum
{
    // The service type of an order in the history: the same numbers as OperationalSalesOrderServiceType.
    public enum ServiceTypeEnum
    {
        TaxiByHour = (int)OperationalSalesOrderServiceType.TaxiByHour,
        TaxiByPickupPoint = (int)OperationalSalesOrderServiceType.TaxiByPickupPoint
    }
}
