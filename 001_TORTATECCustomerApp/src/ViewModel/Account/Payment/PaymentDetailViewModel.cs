/*
 * Builds the data for a trip bill screen from the shared billing record in
 * GlobalParameter.Instance.CurrentService.TripBilling; if that record is null, every property
 * keeps its default. The constructor copies customer, ticket, timing and price fields into
 * bindable properties and turns the detail entries after the first into the station list. It then
 * sizes the list views from their counts, numbers the stops with UpdateIndex, and starts Init,
 * which fetches the trip from the server to fill NumOfStops later. Each setter raises a change
 * notification, so a value that arrives after construction still reaches the view.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Utilities;
using Xamarin.Forms;
using System.Collections.Generic;
#region library
using Xamarin.CommunityToolkit;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.UI.Views;
#endregion

namespace TORTATEC.CustomerApp.ViewModel.Account.Payment
{
    public class PaymentDetailViewModel : BaseViewModel
    {
        private BillingInfoSalesOrderModel _bill;
        private List<ItemBillingDetailModel> _listItems;
        private List<ItemBillingInfoSalesOrderModel> _listStations;
        /// <summary>
        /// Heights handed to the view so its lists can be sized from item counts; the constructor
        /// holds the formulas.
        /// </summary>
        private int _listViewHeight;
        private int _listViewHeightByStation;
        private int _listItemHeight;
        private int _listItemHeightByHour;
        /// <summary>
        /// _numOfStops comes from the server's trip locations, while _realNumOfStops comes from
        /// counting non-waiting stations locally. The two can differ.
        /// </summary>
        private string _numOfStops;
        private string _realNumOfStops;

        private string _customerName;
        private string _customerPhone;
        private string _timeEstimate;
        private TimeSpan _timeRent;
        private DateTime _pickUpTime;
        private string _pickUpAddress;

        private DateTime _billingDate;

        private DateTime _startOn;
        private DateTime _startEnd;

        private string _qRCodeData;
        private string _transactionSid;
        private string _vehicleId;
        private string _printedOn;
        private string _hotline;

        private double _total;
        private double _discountAmount;
        private double _totalFinal;

        public PaymentDetailViewModel()
        {
            // Without a billing record nothing is set, leaving nulls, zeros and DateTime.MinValue
            // in the properties.
            if (GlobalParameter.Instance.CurrentService.TripBilling != null)
            {
                Bill = GlobalParameter.Instance.CurrentService.TripBilling.Data;

                // Details[0] is used as the pickup entry and Details[1] as the first stop. The
                // record must hold at least two details, or these indexes throw.
                BillingDate = GlobalParameter.Instance.CurrentService.TripBilling.Data.Details[0].EndedOn;

                // Copies Details into a new list so that removing the pickup entry below leaves
                // the shared record's list intact. The item objects are still shared, though, so
                // DisplayOrder set in UpdateIndex also shows on the record's entries.
                ListStations = new List<ItemBillingInfoSalesOrderModel>(GlobalParameter.Instance.CurrentService.TripBilling.Data.Details);
                if (ListStations != null)
                {
                    // Drops the pickup entry and keeps the stops, so Details of [pickup, A, B]
                    // gives ListStations [A, B].
                    ListStations.RemoveAt(0);
                }

                ListItems = new List<ItemBillingDetailModel>();
                // The billing item lines come only from Details[1].
                ListItems = GlobalParameter.Instance.CurrentService.TripBilling.Data.Details[1].ItemBillingDetailModels;                

                // Heights grow with counts. For example, 3 stations give ListViewHeight 3 × 95 × 2
                // = 570 and ListViewHeightByStation 3 × 140 = 420, and 2 item lines give
                // ListItemHeightByHour 2 × 70 = 140.
                ListViewHeight = ListStations.Count * 95 * 2;
                ListItemHeight = 70;
                ListItemHeightByHour = 70 * ListItems.Count();

                ListViewHeightByStation = ListStations.Count * 140;
                
                // UpdateIndex must run after the pickup entry is removed, because it numbers
                // ListStations by position. Init is async void and not awaited, so the constructor
                // returns before NumOfStops is set.
                UpdateIndex();
                Init();

                // TicketInfo must be non-null here. Its fields feed the receipt part of the
                // screen.
                QRCodeData = GlobalParameter.Instance.CurrentService.TripBilling.Data.TicketInfo.QRCodeData;
                TransactionSid = GlobalParameter.Instance.CurrentService.TripBilling.Data.TicketInfo.TransactionSid;
                VehicleId = GlobalParameter.Instance.CurrentService.TripBilling.Data.TicketInfo.VehicleId;
                PrintedOn = GlobalParameter.Instance.CurrentService.TripBilling.Data.TicketInfo.PrintedOn;
                Hotline = GlobalParameter.Instance.CurrentService.TripBilling.Data.TicketInfo.Hotline;
                  
                CustomerName = GlobalParameter.Instance.CurrentService.TripBilling.CustomerName;
                CustomerPhone = GlobalParameter.Instance.CurrentService.TripBilling.CustomerPhone;
                TimeEstimate = GlobalParameter.Instance.CurrentService.TripBilling.Estimate;
                // PickUpAddress and PickUpTime come from the pickup entry, Details[0].
                PickUpAddress = GlobalParameter.Instance.CurrentService.TripBilling.Data.Details[0].Address;
                PickUpTime = GlobalParameter.Instance.CurrentService.TripBilling.Data.Details[0].EndedOn;
                // StartOn, StartEnd and TimeRent all come from Details[1], the first stop after
                // pickup.
                StartOn = GlobalParameter.Instance.CurrentService.TripBilling.Data.Details[1].StartedOn;
                StartEnd = GlobalParameter.Instance.CurrentService.TripBilling.Data.Details[1].EndedOn;
                TimeRent = GlobalParameter.Instance.CurrentService.TripBilling.Data.Details[1].Duration;

                // Total is read from the billing record itself, while DiscountAmount and
                // TotalFinal are read from its Data. No arithmetic links the three here.
                Total = GlobalParameter.Instance.CurrentService.TripBilling.Total;
                DiscountAmount = GlobalParameter.Instance.CurrentService.TripBilling.Data.DiscountAmount;
                TotalFinal = GlobalParameter.Instance.CurrentService.TripBilling.Data.TotalFinal;
            }
        }

        /// <summary>
        /// Asks the server for the trip by the billing record's SalesOrderOid and sets NumOfStops
        /// to the location count minus one, so 4 locations give "3". A server error, a null
        /// location list or any exception, including a failed parse, leaves "0". An empty location
        /// list gives "-1".
        /// </summary>
        private async void Init()
        {
            try
            {
                var res = await GlobalParameter.Instance.RestServices.GetTripInfor(GlobalParameter.Instance.CurrentService.TripBilling.Data.SalesOrderOid);
                if (res.Error == ErrorCode.NoError)
                {
                    // DataSample is converted to a string and parsed as a ResponseTripModel.
                    var trip = JsonConvert.DeserializeObject<ResponseTripModel>(res.DataSample.ToString());
                    if (trip.Locations != null)
                    {
                        NumOfStops = (trip.Locations.Count - 1).ToString();
                    }
                    else
                    {
                        NumOfStops = "0";
                    }
                }
                else
                {
                    NumOfStops = "0";
                }
            }
            catch
            {
                NumOfStops = "0";
            }
        }

        /// <summary>
        /// Numbers the stops for display, but only for TaxiByPickupPoint orders. Each non-waiting
        /// station takes the next number and each waiting station repeats the current one, so
        /// IsWaiting false, true, false gives DisplayOrder 1, 1, 2 and RealNumOfStops "2". A
        /// waiting station at the head gets 0. For other service types DisplayOrder is left alone
        /// and RealNumOfStops is "0".
        /// </summary>
        private void UpdateIndex()
        {
            int i = 0;
            if (GlobalParameter.Instance.CurrentService.TripBilling.Data.ServiceType == OperationalSalesOrderServiceType.TaxiByPickupPoint && ListStations != null)
            {
                for (var j = 0; j < ListStations.Count; j++)
                {
                    if (ListStations[j].IsWaiting == false)
                    {
                        i = i + 1;
                        ListStations[j].DisplayOrder = i;
                    }
                    else
                    {
                        ListStations[j].DisplayOrder = i;
                    }
                }
            }
            RealNumOfStops = i.ToString();
        }

        /// <summary>
        /// The Data object of the shared billing record, exposed whole.
        /// </summary>
        public BillingInfoSalesOrderModel Bill
        {
            get => _bill;
            set
            {
                _bill = value;
                OnPropertyChanged(nameof(Bill));
            }
        }

        public List<ItemBillingDetailModel> ListItems
        {
            get => _listItems;
            set
            {
                _listItems = value;
                OnPropertyChanged(nameof(ListItems));
            }
        }
        public List<ItemBillingInfoSalesOrderModel> ListStations
        {
            get => _listStations;
            set
            {
                _listStations = value;
                OnPropertyChanged(nameof(ListStations));
            }
        }
        public int ListViewHeight
        {
            get => _listViewHeight;
            set
            {
                _listViewHeight = value;
                OnPropertyChanged(nameof(ListViewHeight));
            }
        }
        public int ListViewHeightByStation
        {
            get => _listViewHeightByStation;
            set
            {
                _listViewHeightByStation = value;
                OnPropertyChanged(nameof(ListViewHeightByStation));
            }
        }
        public int ListItemHeight
        {
            get => _listItemHeight;
            set
            {
                _listItemHeight = value;
                OnPropertyChanged(nameof(ListItemHeight));
            }
        }

        public int ListItemHeightByHour
        {
            get => _listItemHeightByHour;
            set
            {
                _listItemHeightByHour = value;
                OnPropertyChanged(nameof(ListItemHeightByHour));
            }
        }

        /// <summary>
        /// Filled asynchronously by Init, so it stays null until the server call finishes.
        /// </summary>
        public string NumOfStops
        {
            get => _numOfStops;
            set
            {
                _numOfStops = value;
                OnPropertyChanged(nameof(NumOfStops));
            }
        } 
        /// <summary>
        /// Count of non-waiting stations from UpdateIndex, available as soon as the constructor
        /// returns.
        /// </summary>
        public string RealNumOfStops
        {
            get => _realNumOfStops;
            set
            {
                _realNumOfStops = value;
                OnPropertyChanged(nameof(RealNumOfStops));
            }
        } 

        public string CustomerName
        {
            get => _customerName;
            set
            {
                _customerName = value;
                OnPropertyChanged(nameof(CustomerName));
            }
        }
        public string CustomerPhone
        {
            get => _customerPhone;
            set
            {
                _customerPhone = value;
                OnPropertyChanged(nameof(CustomerPhone));
            }
        }
        public string TimeEstimate
        {
            get => _timeEstimate;
            set
            {
                _timeEstimate = value;
                OnPropertyChanged(nameof(TimeEstimate));
            }
        }
        /// <summary>
        /// Duration of Details[1].
        /// </summary>
        public TimeSpan TimeRent
        {
            get => _timeRent;
            set
            {
                _timeRent = value;
                OnPropertyChanged(nameof(TimeRent));
            }
        }
        /// <summary>
        /// Holds the same value as BillingDate, since both read Details[0].EndedOn.
        /// </summary>
        public DateTime PickUpTime
        {
            get => _pickUpTime;
            set
            {
                _pickUpTime = value;
                OnPropertyChanged(nameof(PickUpTime));
            }
        }
        public string PickUpAddress
        {
            get => _pickUpAddress;
            set
            {
                _pickUpAddress = value;
                OnPropertyChanged(nameof(PickUpAddress));
            }
        }

        public DateTime BillingDate
        {
            get => _billingDate;
            set
            {
                _billingDate = value;
                OnPropertyChanged(nameof(BillingDate));
            }
        }

        public DateTime StartOn
        {
            get => _startOn;
            set
            {
                _startOn = value;
                OnPropertyChanged(nameof(StartOn));
            }
        }
        /// <summary>
        /// End time of Details[1], paired with StartOn.
        /// </summary>
        public DateTime StartEnd
        {
            get => _startEnd;
            set
            {
                _startEnd = value;
                OnPropertyChanged(nameof(StartEnd));
            }
        }

        public string QRCodeData
        {
            get => _qRCodeData;
            set
            {
                _qRCodeData = value;
                OnPropertyChanged(nameof(QRCodeData));
            }
        }
        public string TransactionSid
        {
            get => _transactionSid;
            set
            {
                _transactionSid = value;
                OnPropertyChanged(nameof(TransactionSid));
            }
        }
        public string VehicleId
        {
            get => _vehicleId;
            set
            {
                _vehicleId = value;
                OnPropertyChanged(nameof(VehicleId));
            }
        }
        public string PrintedOn
        {
            get => _printedOn;
            set
            {
                _printedOn = value;
                OnPropertyChanged(nameof(PrintedOn));
            }
        }
        public string Hotline
        {
            get => _hotline;
            set
            {
                _hotline = value;
                OnPropertyChanged(nameof(Hotline));
            }
        }

        public double Total
        {
            get => _total;
            set
            {
                _total = value;
                OnPropertyChanged(nameof(Total));
            }
        }

        public double DiscountAmount
        {
            get => _discountAmount;
            set
            {
                _discountAmount = value;
                OnPropertyChanged(nameof(DiscountAmount));
            }
        }

        public double TotalFinal
        {
            get => _totalFinal;
            set
            {
                _totalFinal = value;
                OnPropertyChanged(nameof(TotalFinal));
            }
        }
    }
}
