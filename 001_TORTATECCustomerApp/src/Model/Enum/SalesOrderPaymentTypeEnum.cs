namespace TORTATEC.CustomerApp.Model.Enum
{
    // How a sales order was paid.
    public enum SalesOrderPaymentTypeEnum
    {
        /// <summary>
        /// Zero means not yet paid; numbering follows the server.
        /// </summary>
        Unpaid = 0,
        Cash = 1,
        Transfer = 2
    }
}
