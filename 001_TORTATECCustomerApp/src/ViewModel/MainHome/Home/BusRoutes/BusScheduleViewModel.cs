/*
 * Shows the bus trips scheduled for one day and lets the user step that day backward or forward.
 * Each step shows a loading popup, moves RouteDate, empties ScheduleList and refills it from the
 * REST service. Each trip becomes a BusRouteScheduleModel, and each of its stops becomes a
 * PlacesLocationModel. GetRouteInforByOid separately fetches one route and flattens it into a
 * RouteInforModel, or returns null on failure.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Rg.Plugins.Popup.Services;

using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.View.Popup;

using Xamarin.Forms;

namespace TORTATEC.CustomerApp.ViewModel.MainHome.Home.BusRoutes
{
    public class BusScheduleViewModel : BaseViewModel
    {
        public BusScheduleViewModel()
        {
            // RouteDate and ScheduleList must be set before InitScheduleByRouteDate runs, because
            // it reads the date and adds to the list. That first load is not awaited, so the
            // constructor returns before any data arrives.
            RouteDate = DateTime.Now;
            ScheduleList = new ObservableCollection<BusRouteScheduleModel>();
            SelectedRoute = new BusRouteScheduleModel();
            InitScheduleByRouteDate();

            DecreaseRouteDateCommand = new Command<object>(DecreaseRouteDate);
            IncreaseRouteDateCommand = new Command<object>(IncreaseRouteDate);
        }

        #region Methods

        private async Task InitScheduleByRouteDate()
        {
            try
            {
                // The requested date is captured so that a response arriving after RouteDate has
                // moved on is discarded, instead of being added to the list for the new day.
                var routeDate = RouteDate;
                var result = await GlobalParameter.Instance.RestServices.GetRoutesByDate(routeDate);
                if (result.Error == ErrorCode.NoError && routeDate == RouteDate)
                {
                    // A result with an error, or a payload of any other type, leaves ScheduleList
                    // as it is, which is empty after a date change.
                    if (result.DataSample is RouteTripApiModel routes)
                    {
                        foreach (var item in routes.Data)
                        {
                            var schedule = new BusRouteScheduleModel()
                            {
                                RouteName = item.TripName,
                                RouteCode = item.TripCode,
                                StartOn = item.StartOn,
                                EndOn = item.EndOn,
                                RouteOid = item.TripOid
                            };

                            // Stops are added in the order the service returns them.
                            foreach (var place in item.Locations)
                            {
                                var placeLocation = new PlacesLocationModel()
                                {
                                    PlaceOid = place.LocationOid,
                                    PLaceName = place.LocationName,
                                    Address = place.Address,
                                    PickOnTime = place.PickOnTime,
                                    WaitingTime = place.WaitingTime
                                };

                                schedule.Places.Add(placeLocation);
                            }

                            ScheduleList.Add(schedule);
                        }
                    }
                }
            }
            catch
            {
                // A failure closes every open popup, including the loading popup pushed by the
                // date commands, before the error box is shown.
                if(PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAllAsync();
                }

                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, AppResource.ErrorLoadingData);
            }
        }

        /// <summary>
        /// Returns null when the service reports an error, so callers must check. On success, the
        /// address, pickup time and coordinates come from the response's Location, and StationName
        /// comes from the response's RouteName.
        /// </summary>
        public async Task<RouteInforModel> GetRouteInforByOid(Guid routeOid)
        {
            var result = await GlobalParameter.Instance.RestServices.GetRouteByOid(routeOid);
            if (result.Error == ErrorCode.NoError)
            {
                var routeInfor = result.DataSample as RouteInforApiModel;
                var route = new RouteInforModel()
                {
                    RouteName = routeInfor.TripName,
                    StationName = routeInfor.RouteName,
                    Address = routeInfor.Location.Address,
                    EmptySeat = routeInfor.NumOfEmptySeat,
                    StartOn= routeInfor.Location.PickOnTime,
                    Price = routeInfor.Price,
                    Latitude = routeInfor.Location.AddressLat,
                    Longitude = routeInfor.Location.AddressLng
                };

                return route;
            }
            return null;

        }

        /// <summary>
        /// Bound to DecreaseRouteDateCommand; the command parameter is unused. The list is cleared
        /// before reloading so the old day's trips never mix with the new day's. The popup is
        /// popped only if one remains, because a failed load has already closed them all.
        /// </summary>
        private async void DecreaseRouteDate(Object obj)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopup());
            RouteDate = RouteDate.AddDays(-1);
            ScheduleList.Clear();
            await InitScheduleByRouteDate();
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAsync();
            }
        }

        /// <summary>
        /// Same steps as DecreaseRouteDate, one day forward; AddDays handles month and year
        /// boundaries.
        /// </summary>
        private async void IncreaseRouteDate(Object obj)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopup());
            RouteDate = RouteDate.AddDays(1);
            ScheduleList.Clear();
            await InitScheduleByRouteDate();
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                await PopupNavigation.Instance.PopAsync();
            }
        }

        #endregion

        #region Properties

        public Command DecreaseRouteDateCommand { private set; get; }
        public Command IncreaseRouteDateCommand { private set; get; }
        private ObservableCollection<BusRouteScheduleModel> _scheduleList;
        public ObservableCollection<BusRouteScheduleModel> ScheduleList { set { _scheduleList = value; OnPropertyChanged("ScheduleList"); } get { return _scheduleList; } }

        private BusRouteScheduleModel _selectedRoute;
        public BusRouteScheduleModel SelectedRoute { set { _selectedRoute = value; OnPropertyChanged("SelectedRoute"); } get { return _selectedRoute; } }

        private DateTime _routeDate;
        /// <summary>
        /// Setting RouteDate alone does not reload anything; only the two date commands refetch the
        /// schedule.
        /// </summary>
        public DateTime RouteDate { set { _routeDate = value; OnPropertyChanged("RouteDate"); } get { return _routeDate; } }

        #endregion
    }
}
