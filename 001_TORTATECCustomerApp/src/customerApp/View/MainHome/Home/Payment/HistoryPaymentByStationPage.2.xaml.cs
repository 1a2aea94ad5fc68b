using TORTATEC.CustomerApp.ViewModel.Station;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Home.Payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryPaymentByStationPage : ContentPage
    {
        public HistoryPaymentByStationPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            InitializeComponent();

            BindingContext = new HistoryInStationViewModel();
        }
    }
}
