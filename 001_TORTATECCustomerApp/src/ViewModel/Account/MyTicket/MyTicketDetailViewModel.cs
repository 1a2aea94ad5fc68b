/*
 * Turns a MyTicketModel into display values for a ticket detail view: the expiry date, a label for
 * the ticket form, a label for the ticket type, and a header and value for what is left on the
 * ticket. ParseMyTicket does all of this and must be called after construction, because the
 * constructor leaves every property at its default.
 */
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.Enum;
using System;


namespace TORTATEC.CustomerApp.ViewModel.Account.MyTicket
{
    public class MyTicketDetailViewModel : BaseViewModel
    {
        string _ticketType;
        public string TicketType
        {
            get => _ticketType;
            set
            {
                _ticketType = value;
                OnPropertyChanged(nameof(TicketType));
            }
        }

        string _ticketForm;
        public string TicketForm
        {
            get => _ticketForm;
            set
            {
                _ticketForm = value;
                OnPropertyChanged(nameof(TicketForm));
            }
        }

        string remainingValue;
        public string RemainingValue
        {
            get => remainingValue;
            set
            {
                remainingValue = value;
                OnPropertyChanged(nameof(RemainingValue));
            }
        }

        string remainingHeader;
        public string RemainingHeader
        {
            get => remainingHeader;
            set
            {
                remainingHeader = value;
                OnPropertyChanged(nameof(RemainingHeader));
            }
        }

        DateTime _ticketExpDate;
        public DateTime TicketExpDate
        {
            get => _ticketExpDate;
            set
            {
                _ticketExpDate = value;
                OnPropertyChanged(nameof(TicketExpDate));
            }
        }

        public MyTicketDetailViewModel()
        {
        }

        /// <summary>
        /// A null model changes nothing. Values are set only in the listed cases, so a form or type
        /// outside them leaves the matching properties as they were, including values from an
        /// earlier call.
        /// </summary>
        public void ParseMyTicket(MyTicketModel ticketModel)
        {
            if (ticketModel != null)
            {
                TicketExpDate = ticketModel.ExpDate;
                switch (ticketModel.Form)
                {
                    case TicketFormEnum.Station:
                        TicketForm = "Tuyến cố định";
                        break;
                    case TicketFormEnum.Pickup:
                        TicketForm = "Đón tận nơi";
                        break;
                }

                // Each type case sets TicketType, RemainingHeader and RemainingValue together, so
                // the three always describe the same ticket kind.
                switch (ticketModel.Type)
                {
                    case TicketTypeEnum.RentByHour:
                        TicketType = "Vé thuê xe điện";
                        RemainingHeader = "Số giờ";
                        // Hour tickets format RemainingTimes with a custom pattern that puts the
                        // hour word after the number.
                        RemainingValue = ticketModel.RemainingTimes.ToString("# giờ");
                        break;
                    case TicketTypeEnum.RentByTurn:
                        TicketType = "Vé lượt ";
                        RemainingHeader = "Lượt còn lại";
                        // Turn tickets show remaining over total, so 3 turns left of 10 gives
                        // "3/10 lượt".
                        RemainingValue = $"{ticketModel.RemainingTurns}/{ticketModel.TotalTurns} lượt";
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
