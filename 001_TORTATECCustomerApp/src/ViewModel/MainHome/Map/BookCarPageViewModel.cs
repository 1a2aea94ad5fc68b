/*
 * Holds the driver's name, the driver's phone and the vehicle plate number as bindable strings;
 * nothing in this class fills or checks them.
 */
namespace TORTATEC.CustomerApp.ViewModel.MainHome.Map
{
    public class BookCarPageViewModel : BaseViewModel
    {
        #region Define

        private string _driverName;
        public string DriverName
        {
            get { return _driverName; }
            set
            {
                _driverName = value;
                // Each setter passes its property name as a literal string, so renaming a property
                // means updating that string too, or bound views stop refreshing.
                OnPropertyChanged("DriverName");
            }
        }

        private string _driverPhone;
        public string DriverPhone
        {
            get { return _driverPhone; }
            set
            {
                _driverPhone = value;
                OnPropertyChanged("DriverPhone");
            }
        }

        private string _vehiclePlateNumber;
        public string VehiclePlateNumber
        {
            get { return _vehiclePlateNumber; }
            set
            {
                _vehiclePlateNumber = value;
                OnPropertyChanged("VehiclePlateNumber");
            }
        }


        #endregion
    }
}
