/*
 * A ticket with id, type, form, expiry and turn counters; nothing here keeps RemainingTurns at or
 * below TotalTurns.
 */
using System;
using TORTATEC.CustomerApp.Model.Enum;

namespace TORTATEC.CustomerApp.Model
{
    public class MyTicketModel
    {
        public MyTicketModel()
        {
        }

        public Guid TicketId { get; set; }
        public TicketTypeEnum Type { get; set; }
        public TicketFormEnum Form { get; set; }
        public DateTime ExpDate { get; set; }
        public int TotalTurns { get; set; }
        public int RemainingTurns { get; set; }
        public int RemainingTimes { get; set; }
    }
}
