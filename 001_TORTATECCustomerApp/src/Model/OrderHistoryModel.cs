/*
 * Order history entries: a state with date and amount strings, plus a detail type holding ticket
 * code, vehicle type, form and cost.
 */
using TORTATEC.CustomerApp.Model.Enum;

namespace TORTATEC.CustomerApp.Model
{
    public class OrderHistoryModel
    {
        public OrderHistoryModel()
        {
        }

        public StateEnum OrderState { get; set; }
        public string OrderDate { get; set; }
        public string TotalAmount { get; set; }
    }

    /// <summary>
    /// Internal, so only code in this assembly can use it.
    /// </summary>
    internal class OrderHistoryDetailModel
    {
        public OrderHistoryDetailModel()
        {
        }

        public string TicketCode { get; set; }
        public string VehicleType { get; set; }
        public string Form { get; set; }
        public string Cost { get; set; }
    }
}
