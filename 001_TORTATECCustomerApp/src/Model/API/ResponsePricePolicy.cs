using System;
using System.Collections.Generic;

namespace TORTATEC.CustomerApp.Model.API
{
    //Giá tham khảo 2thoi
    public class ResponsePricePolicyByMultipleRegionModel
    {
        
        //Mã lỗi
        public int ErrorCode { get; set; }

        //Thông điệp
        public string Message { get; set; }

        //Thông điệp chi tiết mã lỗi
        public string Reason { get; set; }

        //Danh sách giá
        public List<ResponseItemPricePolicyItemByMultipleRegionModel> ItemPricePolicy { get; set; }
    }
    /// <summary>
    /// Every field except StandardPrice, Order and PickupPointCountValue is a string, including the
    /// Oids, so none needs Guid parsing on read. StandardPrice is an int while trip and billing
    /// prices are double, so convert explicitly when combining them.
    /// </summary>
    public class ResponsePricePolicyItemByMultipleRegionModel
    {
        //Mã hàng hóa dich vụ siêu tính giá
        public string RegionItemPriceListOid { get; set; }
        //Mã vùng xuất phát nếu có
        public string FromActiveRegionOid { get; set; }

        //Mã khu vực từ
        public string  FromRegionAreaCode { get; set; }

        //Mã vùng kết thức nếu có
        public string ToActiveRegionOid { get; set; }
        
        //Mã khu vực đến
        public string ToRegionAreaCode { get; set; }

        //Mã Hàng hóa dịch vị
        public  string ItemOid { get; set; }

        //Mã Đơn vị tính
        public string UoMOid { get; set; }

        //Giá
        public int StandardPrice { get; set; }

        //Thứ tự
        public int Order { get; set; }

        //Mô tả
        public string Description { get; set; }

        //Số lần nhả dội
        public int PickupPointCountValue { get; set; }

        //Loại tiền tệ (Vấn lỗi ánh xạ)
        public string Currency { get; set; }
    }

    //Giá tham khảo
    public class ResponsePricePolicyByTimeModel
    {
        //Mã lỗi
        public int ErrorCode { get; set; }

        //Thông điệp
        public string Message { get; set; }

        //Thông điệp chi tiết mã lỗi
        public string Reason { get; set; }

        //Danh sách giá
        public List<ResponseItemPricePolicyItemByTimeModel> ItemPricePolicy { get; set; }
    }
    /// <summary>
    /// StandardPrice is again an int, so a fractional amount such as 12500.5 cannot be held.
    /// TimeValue stays DateTime.MinValue when the response omits it.
    /// </summary>
    public class ResponsePricePolicyItemByTimeModel
    {
        //Mã hàng hóa dich vụ siêu tính giá
        public string ItemPriceListOid { get; set; }

        //Mã Hàng hóa dịch vị
        public string ItemOid { get; set; }

        //Mã Đơn vị tính
        public string UoMOid { get; set; }

        //Thứ tự
        public int Order { get; set; }

        //Mô tả
        public string Description { get; set; }

        //Thời gian áp dụng của giá.
        public DateTime TimeValue { get; set; }

        //Giá
        public int StandardPrice { get; set; }

        //Loại tiền tệ (Vấn lỗi ánh xạ)
        public string Currency { get; set; }
    }
}
