using System;
using System.Collections.Generic;

namespace TORTATEC.CustomerApp.Model.API
{
    //Phiếu cước
    public class BillingInfoSalesOrderModelApiResultModel
    {
        /// <summary>
        /// GlobalError lists billing codes in which Bill_Success is 800, not 0, so check which set
        /// a response uses before treating a nonzero code as failure.
        /// </summary>
        public int ErrorCode { get; set; }
        public string Oid { get; set; }
        public string Message { get; set; }
        public string MessageReason { get; set; }
        /// <summary>
        /// FullMessageReason is extra to the ApiResult fields, and Data is typed, so it needs no
        /// manual conversion.
        /// </summary>
        public string FullMessageReason { get; set; }
        public BillingInfoSalesOrderModel Data { get; set; }
    }

    /// <summary>
    /// Amounts are double, and no currency travels with them.
    /// </summary>
    public class BillingInfoSalesOrderModel
    {
        //Mã đơn hàng
        public string SalesOrderOid { get; set; }

        //Mã kiểm soát phiếu cước
        public string Code { get; set; }

        //Tên tài xế
        public string DriverName { get; set; }

        //Số điện thoại tài xế
        public string DriverPhone { get; set; }

        //Mã của vản đơn
        public string TicketId { get; set; }

        //Loại hình dịch vụ
        public OperationalSalesOrderServiceType ServiceType { get; set; }

        //Số tiền chưa được giảm giá
        public double Total { get; set; }

        //Số tiền được giảm giá
        public double DiscountAmount { get; set; }

        //Số tiền phải trả cho đơn hàng này tính đến thời điểm truy vấn phiếu cước.
        public double TotalFinal { get; set; }

        //Số tiền ước lượng phải trả cho chuyếnd dịch vụ.
        public double ExpectedTotal { get; set; }

        //Thời gian ước tính
        public TimeSpan Estimate { get; set; }

        //Số điểm đón  trả khách đã thực hiện
        public int NumberOfStopStations { get; set; }

        /// <summary>
        /// This is a reference type with no initializer, so it stays null when the response omits
        /// it.
        /// </summary>
        public TicketInfoModel TicketInfo { get; set; }
       

        //Danh sách chi tiết chi phí phát sinh trong chuyến đi
        public List<ItemBillingInfoSalesOrderModel> Details { get; set; }

    }
    /// <summary>
    /// PrintedOn is a string, not a DateTime, and OFAmount is an int while the other amounts are
    /// double.
    /// </summary>
    public class TicketInfoModel
    {
        // Nội dung Qr Code
        public string QRCodeData { get; set; }
        // Phí bán vé của nhà xe
        public int OFAmount { get; set; }
        // Mã giao dịch
        public string TransactionSid { get; set; }
        // Mã nhà xe
        public string VehicleId { get; set; }
        // Thời gian xuất vé
        public string PrintedOn { get; set; }
        // Số hotline
        public string Hotline { get; set; }
    }
    /// <summary>
    /// Each item may hold nested detail rows, which have the same fields except IsWaiting.
    /// </summary>
    public class ItemBillingInfoSalesOrderModel
    {
        //Số theo thứ tự dịch vụ
        public int DisplayOrder { get; set; }

        //Tên dịch vụ
        public string ServiceName { get; set; }

        //Dịch vụ chờ đợi
        public bool IsWaiting { get; set; }

        //Thời gian bắt dầu thực hiện dịch vụ
        public DateTime StartedOn { get; set; }

        //Thời gian kết thúc dịch vụ
        public DateTime EndedOn { get; set; }

        //Địa chỉ nơi thực hiện dịch vụ
        public string Address { get; set; }

        //Khoảng thời gian thực hiện dịch vụ
        public TimeSpan Duration { get; set; }

        //Số tiền chi cho dịch vụ tính đến thời điểm truy vấn.
        public double ItemTotal { get; set; }

        /// <summary>
        /// This stays null, not empty, when the response omits it.
        /// </summary>
        public List<ItemBillingDetailModel> ItemBillingDetailModels { get; set; }

    }

    /// <summary>
    /// This is the leaf row; it has no nested list.
    /// </summary>
    public class ItemBillingDetailModel
    {
        //Số theo thứ tự dịch vụ
        public int DisplayOrder { get; set; }

        //Tên dịch vụ
        public string ServiceName { get; set; }

        //Thời gian bắt dầu thực hiện dịch vụ
        public DateTime StartedOn { get; set; }

        //Thời gian kết thúc dịch vụ
        public DateTime EndedOn { get; set; }

        //Địa chỉ nơi thực hiện dịch vụ
        public string Address { get; set; }

        //Khoảng thời gian thực hiện dịch vụ
        public TimeSpan Duration { get; set; }

        //Số tiền chi cho dịch vụ tính đến thời điểm truy vấn.
        public double ItemTotal { get; set; }
    }
}
