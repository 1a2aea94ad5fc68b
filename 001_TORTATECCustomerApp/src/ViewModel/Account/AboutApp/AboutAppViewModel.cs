/*
 * Holds the app version text for binding; setting AppVersion stores it and raises a change
 * notification. Nothing in this class fills the value.
 */
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Utilities;
using Xamarin.Forms;

namespace TORTATEC.CustomerApp.ViewModel.Account.AboutApp
{
    public class AboutAppViewModel : BaseViewModel
    {
        private string _appVersion;
        public string AppVersion
        {
            get => _appVersion;
            set
            {
                _appVersion = value;
                OnPropertyChanged(nameof(AppVersion));
            }
        }
    }
}
