/*
 * One past sales order as listed in history: codes, issue date, status, payment and service types,
 * totals, contact details and ticket info.
 */
using System;
using TORTATEC.CustomerApp.Model.Enum;

namespace TORTATEC.CustomerApp.Model.API
{
    public class ResponseHistorySalesOrdersItemModel
    {
        public string SalesOrderOid { get; set; }
        public string Code { get; set; }
        public string TicketId { get; set; }
        public DateTime IssueDate { get; set; }
        public SalesOrderStatusEnum Status { get; set; }
        public SalesOrderPaymentTypeEnum PaymentType { get; set; }
        /// <summary>
        /// Uses ServiceTypeEnum, while other trip models here use OperationalSalesOrderServiceType
        /// for the same-named field.
        /// </summary>
        public ServiceTypeEnum ServiceType { get; set; }
        public double Total { get; set; }
        public double RefererTotal { get; set; }
        public string Address { get; set; }
        public string ContactName { get; set; }
        public string ContactPhone { get; set; }
        public string Description { get; set; }
        public TicketInfoModel TicketInfo { get; set; }
    }
}
