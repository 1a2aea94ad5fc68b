namespace TORTATEC.CustomerApp.Model.Enum
{
    // How a sales order was paid (values from api.md §5.2).
    public enum SalesOrderPaymentTypeEnum
    {
        Unpaid = 0,
        Cash = 1,
        Transfer = 2
    }
}
