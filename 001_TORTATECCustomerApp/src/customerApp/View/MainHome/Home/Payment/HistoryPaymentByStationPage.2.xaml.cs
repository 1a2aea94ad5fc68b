using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Home.Payment
{
    public partial class HistoryPaymentByStationPage : ContentPage
    {
    }
}
