/*
 * Holds one station's name and address and the routes that stop there. InitData copies these from
 * a StationModel and replaces ListRoute with a new collection built from station.Routes, which
 * raises one property change rather than one per route.
 */
using System.Collections.ObjectModel;

using Syncfusion.DataSource.Extensions;

using TORTATEC.CustomerApp.Model;

namespace TORTATEC.CustomerApp.ViewModel.MainHome.Home.BusRoutes
{
	public class NearbyStationViewModel : BaseViewModel
    {
        public NearbyStationViewModel()
        {
            ListRoute = new ObservableCollection<RouteInforModel>();
        }

        #region Define

        private ObservableCollection<RouteInforModel> _listRoute;
        public ObservableCollection<RouteInforModel> ListRoute
        {
            get { return _listRoute; }
            set
            {
                _listRoute = value;
                OnPropertyChanged("ListRoute");
            }
        }

        private string _stationName;
        public string StationName
        {
            get { return _stationName; }
            set
            {
                _stationName = value;
                OnPropertyChanged("StationName");
            }
        }

        private string _address;
        public string Address
        {
            get { return _address; }
            set
            {
                _address = value;
                OnPropertyChanged("Address");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Expects a non-null station. A later call replaces the previous routes entirely instead
        /// of merging with them.
        /// </summary>
        public void InitData(StationModel station)
        {
            StationName = station.StationName;
            Address = station.Address;
            ListRoute = station.Routes.ToObservableCollection();
        }

        #endregion
    }
}
