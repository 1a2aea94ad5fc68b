/*
 * Says whether a ticket is taken at a station or at a pickup point.
 */
namespace TORTATEC.CustomerApp.Model.Enum
{
    public enum TicketFormEnum
    {
        Station,
        Pickup
    }
}
