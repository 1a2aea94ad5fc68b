/*
 * Xamarin.Forms view for a nearby bus station; callers pass a StationModel, which is handed on to
 * viewModel to load its data.
 */
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.ViewModel.MainHome.Home.BusRoutes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Home.BusRoutes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NearbyStationView : ContentView
    {
        public NearbyStationView()
        {
            // Builds the compiled XAML layout, so it must run before any other member uses the
            // view's elements.
            InitializeComponent();
        }

        public void DisplayStationInfo(StationModel station)
        {
            viewModel.InitData(station);
        }
    }
}
