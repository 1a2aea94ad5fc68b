/*
 * Names the trip to cancel by Oid and gives the reason text.
 */
namespace TORTATEC.CustomerApp.Model.API
{
    public class CancelTripModel
    {
        public string TripOid { get; set; }
        public string MessageReason { get; set; }

    }
}
