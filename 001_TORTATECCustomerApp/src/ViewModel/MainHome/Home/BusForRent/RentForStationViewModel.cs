/*
 * Holds the booking form for renting a bus along a list of stops. There is one pickup place plus a
 * StopList of 1 to 10 rows, with commands to add a row, remove a row or open a location picker for
 * a row. Pickers report back through MessagingCenter. A pickup message stores the pickup's region
 * ids, and a stop message overwrites the StopList row at index Stop_Station_Numb. Every such
 * change, and every add or remove, reruns CalculatePriceByMultipleRegions. That method picks the
 * first multi-region policy whose time window contains the current time of day and sets Amount to
 * the cheapest matching price.
 */
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Model.Enum;
using TORTATEC.CustomerApp.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TORTATEC.CustomerApp.ViewModel.MainHome.Home.BusForRent
{
    public class RentForStationViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds every region id of the chosen pickup place. PickupPositionRegionOid and
        /// StopPositionRegionOid hold the single pair that produced the cheapest price.
        /// </summary>
        public List<string> ListPickupPositionRegionOid { get; set; }
        public LatLngModel PickupPosition { get; set; }
        public string PickupPositionRegionOid { get; set; }
        public string StopPositionRegionOid { get; set; }
        public LatLngModel StopPosition { get; set; }
        /// <summary>
        /// The StopList index that the next "StopLocationSelected" message writes into. It must be
        /// a valid index when that message arrives, or the indexer throws inside the handler.
        /// </summary>
        public int Stop_Station_Numb { get; set; }

        ObservableCollection<PlaceModel> _stopList;
        public ObservableCollection<PlaceModel> StopList
        {
            get { return _stopList; }
            set
            {
                _stopList = value;
                OnPropertyChanged("StopList");
            }
        }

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

        /// <summary>
        /// Derived from the row count at 75 per row; see CalculateListViewHeight.
        /// </summary>
        int _listViewHeight = 0;
        public int ListViewHeight
        {
            get => _listViewHeight;
            set
            {
                _listViewHeight = value;
                OnPropertyChanged("ListViewHeight");
            }
        }

        /// <summary>
        /// True only after a pricing pass finds at least one policy entry matching the pickup and
        /// first-stop regions.
        /// </summary>
        bool _isExistInPolicy;
        public bool IsExistInPolicy
        {
            get { return _isExistInPolicy; }
            set
            {
                _isExistInPolicy = value;
                OnPropertyChanged("IsExistInPolicy");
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

        bool _isPickPromo;
        public bool IsPickPromo
        {
            get { return _isPickPromo; }
            set
            {
                _isPickPromo = value;
                OnPropertyChanged("IsPickPromo");
            }
        }

        bool _isSetTimer;
        public bool IsSetTimer
        {
            get { return _isSetTimer; }
            set
            {
                _isSetTimer = value;
                OnPropertyChanged("IsSetTimer");
            }
        }

        string _tripOid;

        public string TripOid
        {
            get { return _tripOid; }
            set
            {
                _tripOid = value;
                OnPropertyChanged("TripOid");
            }
        }

        /// <summary>
        /// InitData runs before the subscriptions exist. Its first price pass has no pickup regions
        /// yet, so smallest stays at MaxValue and IsExistInPolicy becomes false.
        /// </summary>
        public RentForStationViewModel()
        {
            InitData();

            AddStationCommand = new Command(AddStation);
            SelectLocationCommand = new Command<PlaceModel>(SelectLocation);
            SelectAddressCommand = new Command<PlaceModel>(SelectAddress);
            RemoveStationCommand = new Command<PlaceModel>(RemoveStation);

            // After storing the pickup's region ids and address, the price is recalculated
            // immediately against the current stops.
            MessagingCenter.Instance.Subscribe<PlaceModel>(this, "PlaceSelected", (model) =>
            {
                ListPickupPositionRegionOid = model.ListRegionOid;
                PickupLocation = model.PlaceAddress;
                PickupPosition = new LatLngModel(model.Latitude, model.Longitude);
                CalculatePriceByMultipleRegions();
            });

            // The picked place is copied into the existing row object rather than replacing it, so
            // the row keeps its position and identity in StopList.
            MessagingCenter.Instance.Subscribe<PlaceModel>(this, "StopLocationSelected", (model) =>
            {
                StopList[Stop_Station_Numb].ListRegionOid = model.ListRegionOid;
                StopList[Stop_Station_Numb].Latitude = model.Latitude;
                StopList[Stop_Station_Numb].Longitude = model.Longitude;
                StopList[Stop_Station_Numb].PlaceAddress = model.PlaceAddress;
                StopList[Stop_Station_Numb].PlaceName = model.PlaceName;
                StopList[Stop_Station_Numb].PlaceId = model.PlaceId;
                CalculatePriceByMultipleRegions();
            });
        }

        /// <summary>
        /// Starts with one empty stop row. Rows without a PlaceAddress are filtered out before
        /// pricing, so this empty row never contributes.
        /// </summary>
        private void InitData()
        {
            IsPickPromo = false;
            CustomerName = GlobalParameter.Instance.UserProfile.FullName;
            CustomerPhone = GlobalParameter.Instance.UserProfile.ContactPhoneNumber;
            StopList = new ObservableCollection<PlaceModel> { new PlaceModel() };
            CalculateListViewHeight();
            CalculatePriceByMultipleRegions();
        }

        /// <summary>
        /// For example, three stop rows give 3 × 75 = 225.
        /// </summary>
        private void CalculateListViewHeight()
        {
            ListViewHeight = StopList.Count * 75;
        }

        /// <summary>
        /// Same fetch pattern as elsewhere, but exceptions are reported to App Center Crashes
        /// before the initial Unknown result is returned.
        /// </summary>
        public async Task<OperationResult> GetPricePolicyByTime()
        {
            OperationResult response = new OperationResult { Error = GlobalError.Unknown };
            try
            {
                response = await GlobalParameter.Instance.RestServices.GetPricePolicyByTime();
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }

            return response;
        }

        public async Task<OperationResult> GetPricePolicyByStopStation()
        {
            OperationResult response = new OperationResult { Error = GlobalError.Unknown };
            try
            {
                response = await GlobalParameter.Instance.RestServices.GetPricePolicyByStopStation();

            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
            return response;
        }

        public async Task<OperationResult> GetPricePolicyByMultipleRegions()
        {
            OperationResult response = new OperationResult { Error = GlobalError.Unknown };
            try
            {
                response = await GlobalParameter.Instance.RestServices.GetPricePolicyByMultipleRegions();

            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
            return response;
        }

        /// <summary>
        /// When start is before end, the window is half-open: start is included and end is not.
        /// Otherwise the window wraps past midnight. For 22:00 to 06:00, 23:30 passes the first
        /// test, 05:00 passes the second and 12:00 fails both. When start equals end, the window
        /// covers every time from 00:00:00 to 23:59:59.
        /// </summary>
        private bool IsInRange(TimeSpan time, TimeSpan start, TimeSpan end)
        {
            if (start < end)
            {
                if (time >= start && time < end)

                    return true;
                return false;
            }
            else
            {
                var currentDayEndTime = new TimeSpan(23, 59, 59);
                var nextDayStartTime = new TimeSpan(00, 00, 00);
                if (time >= start && time <= currentDayEndTime) 

                    return true;
                if (time >= nextDayStartTime && time < end) 
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Compares every pickup region id against every region id of the first filled stop only
        /// (realList[0]), searching the policy entries for the lowest StandardPrice on that from-to
        /// pair. For example, pickup regions {A, B}, stop regions {C} and entries A→C 50 and B→C 40
        /// give Amount 40, with B and C recorded as the chosen pair.
        /// </summary>
        private void GetPriceByMultipleRegions(ResponseItemPricePolicyItemByMultipleRegionModel currentPolicy, List<PlaceModel> realList)
        {
            try
            {
                double smallest = double.MaxValue;

                // With no policy, no pickup regions, or no filled stop, no search runs. smallest
                // then stays at MaxValue, which the check below reports as not in policy.
                if (currentPolicy != null && ListPickupPositionRegionOid != null && realList.Count > 0)
                {
                    for (int i = 0; i < ListPickupPositionRegionOid.Count; i++)
                    {
                        for (int j = 0; j < realList[0].ListRegionOid.Count; j++)
                        {
                            for (int k = 0; k < currentPolicy.Policy.Count; k++)
                            {
                                // The strict less-than keeps the first entry found when several
                                // entries share the lowest price.
                                if (currentPolicy.Policy[k].FromActiveRegionOid == ListPickupPositionRegionOid[i] &&
                                    currentPolicy.Policy[k].ToActiveRegionOid == realList[0].ListRegionOid[j] && currentPolicy.Policy[k].StandardPrice < smallest)
                                {
                                    smallest = currentPolicy.Policy[k].StandardPrice;
                                    PickupPositionRegionOid = ListPickupPositionRegionOid[i];
                                    StopPositionRegionOid = realList[0].ListRegionOid[j];
                                }
                            }
                        }
                    }
                }

                // MaxValue acts as the "nothing matched" marker. On no match, Amount keeps the 0
                // that the caller set.
                if (smallest != double.MaxValue)
                {
                    Amount = smallest;
                    IsExistInPolicy = true;
                }
                else
                {
                    IsExistInPolicy = false;
                }

            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Resets Amount to 0 before searching. If no policy's window contains the current time,
        /// GetPriceByMultipleRegions is never called and IsExistInPolicy keeps its previous value.
        /// </summary>
        private void CalculatePriceByMultipleRegions()
        {
            try
            {
                Amount = 0;

                var listFilter = StopList.Where(x => !string.IsNullOrEmpty(x.PlaceAddress)).ToList<PlaceModel>();

                ResponseItemPricePolicyItemByMultipleRegionModel currentPolicy = null;

                // The loop stops at the first policy whose window fits, so the order of the global
                // list decides between overlapping windows.
                foreach (var policy in GlobalParameter.Instance.ListPolicyByMultipleRegions)
                {
                    // Only the time of day is compared, so the dates in StartTime and EndTime are
                    // ignored.
                    TimeSpan startTime = policy.StartTime.TimeOfDay;
                    TimeSpan endTime = policy.EndTime.TimeOfDay;
                    TimeSpan currentTime = DateTime.Now.TimeOfDay;

                    if (IsInRange(currentTime, startTime, endTime))
                    {
                        currentPolicy = policy;
                        GetPriceByMultipleRegions(currentPolicy, listFilter);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Prices by stop count using the station policies. Unlike the multi-region pass, it does
        /// not stop early, so the last policy in the list whose window fits wins.
        /// </summary>
        private void CalculatePrice()
        {
            try
            {
                Amount = 0;

                var realList = StopList.Where(x => !string.IsNullOrEmpty(x.PlaceAddress)).ToList<PlaceModel>();

                ResponseItemPricePolicyItemByTimeModel currentPolicy = null;

                foreach (var policy in GlobalParameter.Instance.ListPolicyByStation)
                {
                    TimeSpan startTime = policy.StartTime.TimeOfDay;
                    TimeSpan endTime = policy.EndTime.TimeOfDay;
                    TimeSpan currentTime = DateTime.Now.TimeOfDay;

                    // An end time of 00:00 is read as 24:00, so a window such as 18:00 to 00:00
                    // covers the rest of the evening. The range check includes both ends.
                    if (endTime == TimeSpan.Zero)
                    {
                        endTime = new TimeSpan(24, 0, 0);
                    }

                    if (currentTime >= startTime && currentTime <= endTime)
                    {
                        currentPolicy = policy;
                    }
                }

                if (currentPolicy != null)
                {

                    // Each filled stop is priced by the policy entry at its own index, and any
                    // stops beyond the last entry reuse the last entry's price. For example,
                    // prices [100, 80, 60] with 5 stops give 100+80+60 plus 2 × 60, which is 360.
                    if (currentPolicy.Policy.Count < realList.Count)
                    {
                        int numberDifference = realList.Count - currentPolicy.Policy.Count;
                        double tempPrice = currentPolicy.Policy.Last().StandardPrice * numberDifference;

                        for (int i = 0; i < realList.Count - numberDifference; i++)
                        {
                            Amount = Amount + currentPolicy.Policy[i].StandardPrice;
                        }

                        Amount = Amount + tempPrice;
                    }
                    else if (currentPolicy.Policy.Count > realList.Count)
                    {
                        for (int i = 0; i < realList.Count; i++)
                        {
                            Amount = Amount + currentPolicy.Policy[i].StandardPrice;
                        }
                    }
                    else if (currentPolicy.Policy.Count == realList.Count)
                    {
                        foreach (var policy in currentPolicy.Policy)
                        {
                            Amount = Amount + policy.StandardPrice;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Caps the list at 10 rows. Further adds are ignored, and the empty new row does not
        /// change the price until an address is filled in.
        /// </summary>
        private void AddStation()
        {
            if (StopList.Count == 10)
            {
                return;
            }

            StopList.Add(new PlaceModel());
            CalculateListViewHeight();
            CalculatePriceByMultipleRegions();
        }

        /// <summary>
        /// At least one row always remains. Remove matches the PlaceModel by reference, and then
        /// the height and price are recomputed.
        /// </summary>
        private void RemoveStation(PlaceModel place)
        {
            if (StopList.Count == 1)
            {
                return;
            }
            else
            {
                StopList.Remove(place);
                CalculateListViewHeight();
                CalculatePriceByMultipleRegions();
            }
        }

        /// <summary>
        /// Raises the event with the row as the sender, so the page can open the map picker for
        /// that row.
        /// </summary>
        private void SelectLocation(PlaceModel place)
        {
            OpenMapPageEvent?.Invoke(place, null);
        }

        private void SelectAddress(PlaceModel place)
        {
            OpenSearchLocationPageEvent?.Invoke(place, null);
        }

        /// <summary>
        /// Public event fields that the page subscribes to in order to navigate; the view model
        /// does no navigation itself.
        /// </summary>
        public EventHandler OpenMapPageEvent;
        public EventHandler OpenSearchLocationPageEvent;

        public Command AddStationCommand { get; set; }
        public Command RemoveStationCommand { get; set; }
        public Command SelectLocationCommand { get; set; }
        public Command SelectAddressCommand { get; set; }

        /// <summary>
        /// As in the hourly view model, the subscriptions are removed only when the garbage
        /// collector finalizes this instance.
        /// </summary>
        ~RentForStationViewModel()
        {
            MessagingCenter.Instance.Unsubscribe<PlaceModel>(this, "PlaceSelected");
            MessagingCenter.Instance.Unsubscribe<PlaceModel>(this, "StopLocationSelected");
        }
    }
}
