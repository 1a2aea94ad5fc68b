/*
 * Base for view models: OnPropertyChanged raises PropertyChanged with the calling member's name
 * when no name is given, and raises nothing when no handler is subscribed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TORTATEC.CustomerApp.ViewModel
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
