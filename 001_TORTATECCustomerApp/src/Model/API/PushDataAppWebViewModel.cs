using System.ComponentModel.DataAnnotations;

namespace TORTATEC.CustomerApp.Model.API
{
    /// <summary>
    /// Required is enforced only when DataAnnotations validation runs, and assigning null is not
    /// blocked here.
    /// </summary>
    public class PushDataAppWebViewModel
    {
        /// <summary>
        /// Id SignalR kết nối đẩy thông tin vị trí app 
        /// </summary>
        [Required]
        public string SignalRConnectionId { get; set; }
        /// <summary>
        /// Vị trí bắn xuống web
        /// </summary>
        [Required]
        public LatLngModel Position { get; set; }
        /// <summary>
        /// Địa chỉ bắn xuống web
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// Điểm nằm trong vùng đa giác
        /// </summary>
        public bool IsInside { get; set; }
    }
}
