/*
 * Bundles billing display fields (customer, estimate, date, service type, area, total) with the
 * full billing record in Data.
 */
using System;
using TORTATEC.CustomerApp.Model.API;
namespace TORTATEC.CustomerApp.Model
{
    public class TripBillingInfor
    {
        //Thông tin chi tiết phiếu cước
        public string CustomerName { get; set; }
        public string CustomerPhone { get; set; }

        /// <summary>
        /// A string, while Data.Estimate is a TimeSpan; nothing keeps the two in step.
        /// </summary>
        public string Estimate { get; set; }


        public DateTime BillingDate { get; set; }
        public TORTATEC.CustomerApp.Model.API.OperationalSalesOrderServiceType ServiceType { get; set; }
        public string Area { get; set; }
        public double Total { get; set; }
        public BillingInfoSalesOrderModel Data { get; set; }
    }
}
