using TORTATEC.CustomerApp.ViewModel.MainHome.Home.BusForRent;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.BusForRent
{
    public partial class RentBusPage : ContentPage
    {
    }
}
