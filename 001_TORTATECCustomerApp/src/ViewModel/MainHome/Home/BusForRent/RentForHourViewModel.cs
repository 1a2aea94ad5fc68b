/*
 * Holds the booking form for renting a bus by the hour. Customer contact details are prefilled
 * from the stored profile, and hour and minute pickers are provided as string lists. Pickup and
 * destination coordinates, addresses and region ids arrive through MessagingCenter "PlaceSelected"
 * and "StopLocationSelected" messages sent by location pickers. The three price-policy fetchers
 * forward to the REST service and swallow any exception, so callers always get an OperationResult
 * back. The finalizer removes both subscriptions.
 */
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Model.Enum;
using TORTATEC.CustomerApp.Utilities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace TORTATEC.CustomerApp.ViewModel.MainHome.Home.BusForRent
{
    public class RentForHourViewModel : BaseViewModel
    {
        /// <summary>
        /// The constructor starts this list empty through the backing field, which raises no change
        /// notification.
        /// </summary>
        List<ResponseItemPricePolicyItemByTimeModel> listPolicyByTime;
        public List<ResponseItemPricePolicyItemByTimeModel> ListPolicyByTime
        {
            get { return listPolicyByTime; }
            set
            {
                listPolicyByTime = value;
                OnPropertyChanged("ListPolicyByTime");
            }
        }

        /// <summary>
        /// Hours are offered as strings from "0" to "6", so code reading SelectedHour must parse it
        /// to get a number.
        /// </summary>
        private ObservableRangeCollection<string> hourOptions = new ObservableRangeCollection<string>
        {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
        };

        public ObservableRangeCollection<string> HourOptions
        {
            get { return hourOptions; }
            set
            {
                hourOptions = value;
                OnPropertyChanged("HourOptions");
            }
        }

        /// <summary>
        /// Minutes are offered only as "0", "30" and "45", also as strings.
        /// </summary>
        private ObservableRangeCollection<string> minuteOptions = new ObservableRangeCollection<string>
        {
            "0",
            "30",
            "45",
        };

        public ObservableRangeCollection<string> MinuteOptions
        {
            get { return minuteOptions; }
            set
            {
                minuteOptions = value;
                OnPropertyChanged("MinuteOptions");
            }
        }

        string selectedHour;
        public string SelectedHour
        {
            get { return selectedHour; }
            set
            {
                selectedHour = value;
                OnPropertyChanged("SelectedHour");
            }
        }

        string selectedMinute;
        public string SelectedMinute
        {
            get { return selectedMinute; }
            set
            {
                selectedMinute = value;
                OnPropertyChanged("SelectedMinute");
            }
        }

        /// <summary>
        /// Backing fields are assigned directly, so these defaults raise no PropertyChanged. The
        /// "0" defaults match the first entry of each picker list.
        /// </summary>
        public RentForHourViewModel()
        {
            listPolicyByTime = new List<ResponseItemPricePolicyItemByTimeModel>();
            selectedHour = "0";
            selectedMinute = "0";
            InitData();

            // A pickup message fills the region id list, the address and the coordinates. Only
            // PickupLocation notifies the UI, because the other two are plain auto-properties.
            MessagingCenter.Instance.Subscribe<PlaceModel>(this, "PlaceSelected", (model) =>
            {
                PickupPositionRegionOid = model.ListRegionOid;
                PickupLocation = model.PlaceAddress;
                PickupPosition = new LatLngModel(model.Latitude, model.Longitude);
            });

            // A stop message fills the destination in the same way. Only DestAddress raises a
            // change notification.
            MessagingCenter.Instance.Subscribe<PlaceModel>(this, "StopLocationSelected", (model) =>
            {
                DestPositionRegionOid = model.ListRegionOid;
                DestPosition = new LatLngModel(model.Latitude, model.Longitude);
                DestAddress = model.PlaceAddress;
            });
        }

        /// <summary>
        /// These position and region properties raise no PropertyChanged, so bindings will not see
        /// updates made to them.
        /// </summary>
        public List<string> PickupPositionRegionOid { get; set; }
        public LatLngModel PickupPosition { get; set; }
        public List<string> DestPositionRegionOid { get; set; }
        public LatLngModel DestPosition { get; set; }

        string _customerName;
        public string CustomerName
        {
            get { return _customerName; }
            set
            {
                _customerName = value;
                OnPropertyChanged("CustomerName");
            }
        }

        string _customerPhone;
        public string CustomerPhone
        {
            get { return _customerPhone; }
            set
            {
                _customerPhone = value;
                OnPropertyChanged("CustomerPhone");
            }
        }

        string _customerNote;
        public string CustomerNote
        {
            get { return _customerNote; }
            set
            {
                _customerNote = value;
                OnPropertyChanged("CustomerNote");
            }
        }

        string _pickupLocation;
        public string PickupLocation
        {
            get { return _pickupLocation; }
            set
            {
                _pickupLocation = value;
                OnPropertyChanged("PickupLocation");
            }
        }

        string _destAddress;
        public string DestAddress
        {
            get { return _destAddress; }
            set
            {
                _destAddress = value;
                OnPropertyChanged("DestAddress");
            }
        }

        double _amount;
        public double Amount
        {
            get { return _amount; }
            set
            {
                _amount = value;
                OnPropertyChanged("Amount");
            }
        }

        double _newAmount;
        public double NewAmount
        {
            get { return _newAmount; }
            set
            {
                _newAmount = value;
                OnPropertyChanged("NewAmount");
            }
        }

        string _time;
        public string TimeNow
        {
            get { return _time; }
            set
            {
                _time = value;
                OnPropertyChanged("TimeNow");
            }
        }

        /// <summary>
        /// Needs GlobalParameter's UserProfile to be set when the view model is constructed, or
        /// this throws. Amount starts at 0.
        /// </summary>
        private void InitData()
        {
            CustomerName = GlobalParameter.Instance.UserProfile.FullName;
            CustomerPhone = GlobalParameter.Instance.UserProfile.ContactPhoneNumber;
            Amount = 0;
        }

        /// <summary>
        /// On success the result is replaced by the service's response. If the call throws, the
        /// exception is discarded and the caller receives the initial Unknown result.
        /// </summary>
        public async Task<OperationResult> GetPricePolicyByTime()
        {
            OperationResult response = new OperationResult { Error = GlobalError.Unknown };
            try
            {
                response = await GlobalParameter.Instance.RestServices.GetPricePolicyByTime();
            }
            catch
            {
            }

            return response;
        }

        /// <summary>
        /// Same pattern as the time-based fetch: errors are silently swallowed and Unknown is
        /// returned.
        /// </summary>
        public async Task<OperationResult> GetPricePolicyByStopStation()
        {
            OperationResult response = new OperationResult { Error = GlobalError.Unknown };
            try
            {
                response = await GlobalParameter.Instance.RestServices.GetPricePolicyByStopStation();

            }
            catch
            {
            }
            return response;
        }

        /// <summary>
        /// Same pattern again, for the multi-region policy list.
        /// </summary>
        public async Task<OperationResult> GetPricePolicyByMultipleRegions()
        {
            OperationResult response = new OperationResult { Error = GlobalError.Unknown };
            try
            {
                response = await GlobalParameter.Instance.RestServices.GetPricePolicyByMultipleRegions();

            }
            catch
            {
            }
            return response;
        }

        /// <summary>
        /// Runs only when the garbage collector finalizes this object, so until then both handlers
        /// can still fire for it.
        /// </summary>
        ~RentForHourViewModel()
        {
            MessagingCenter.Instance.Unsubscribe<PlaceModel>(this, "PlaceSelected");
            MessagingCenter.Instance.Unsubscribe<PlaceModel>(this, "StopLocationSelected");
        }
    }
}
