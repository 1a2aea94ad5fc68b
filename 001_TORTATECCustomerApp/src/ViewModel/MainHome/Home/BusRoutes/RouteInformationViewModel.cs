/*
 * Holds the details of one route at one station for display. InitRoute copies each field from a
 * RouteInforModel into bindable properties and keeps the model itself in RouteModel.
 */
using System;

using TORTATEC.CustomerApp.Model;

namespace TORTATEC.CustomerApp.ViewModel.MainHome.Home.BusRoutes
{
    public class RouteInformationViewModel : BaseViewModel
    {
        public RouteInformationViewModel()
        {
        }

        #region Properties

        /// <summary>
        /// Latitude, Longitude and RouteModel raise no PropertyChanged, so a view bound to them
        /// does not see values set after it first reads them.
        /// </summary>
        public double Latitude { set; get; }
        public double Longitude { set; get; }
        public RouteInforModel RouteModel { set; get; }

        private String _routeName;
        public String RouteName { get { return _routeName; } set { _routeName = value; OnPropertyChanged("RouteName"); } }

        private String _stationName;
        public String StationName { get { return _stationName; } set { _stationName = value; OnPropertyChanged("StationName"); } }

        private DateTime _pickupTime;
        public DateTime PickupTime { get { return _pickupTime; } set { _pickupTime = value; OnPropertyChanged("PickupTime"); } }

        private int _emptySeats;
        public int EmptySeats { get { return _emptySeats; } set { _emptySeats = value; OnPropertyChanged("EmptySeats"); } }

        private String _address;
        public String Address { get { return _address; } set { _address = value; OnPropertyChanged("Address"); } }

        private double _price;
        public double Price { get { return _price; } set { _price = value; OnPropertyChanged("Price"); } }

        #endregion

        #region Methods

        /// <summary>
        /// StartOn becomes PickupTime and EmptySeat becomes EmptySeats. Six of the setters raise
        /// their own notification, so one call fires six change events. A null model throws at the
        /// first field read.
        /// </summary>
        public void InitRoute(RouteInforModel routeInforModel)
        {
            RouteModel = routeInforModel;
            RouteName = routeInforModel.RouteName;
            StationName = routeInforModel.StationName;
            PickupTime = routeInforModel.StartOn;
            EmptySeats = routeInforModel.EmptySeat;
            Address = routeInforModel.Address;
            Price = routeInforModel.Price;
            Latitude = routeInforModel.Latitude;
            Longitude = routeInforModel.Longitude;
        }

        #endregion
    }
}
