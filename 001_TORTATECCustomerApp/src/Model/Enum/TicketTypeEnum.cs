/*
 * Ticket kinds: rented by the hour or rented per turn.
 */
namespace TORTATEC.CustomerApp.Model.Enum
{
    public enum TicketTypeEnum
    {
        RentByHour,
        RentByTurn
    }
}
