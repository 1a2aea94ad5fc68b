/*
 * Shows one route station on a Google map and can draw a path to it from the user's current
 * position. On appearing, it pins the station and the user, then zooms to 200 m around the user.
 * If the station has no coordinates, it zooms to a fixed point instead. A button asks the REST
 * service for directions, decodes the first route's overview polyline and draws it under a loading
 * popup. Another button recentres on the user, and a tap gesture pops the page. All handlers read
 * the route model given to the constructor.
 */
using Rg.Plugins.Popup.Services;
using TORTATEC.CustomerApp.Model.API.GoogleAPI;
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.View.Popup;
using System;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Map
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RouteStationMapPage : ContentPage
    {
        /// <summary>
        /// Set only by the parameterised constructor; read by OnAppearing and
        /// RouteToStation_Clicked.
        /// </summary>
        private Model.RouteInforModel route;
        public RouteStationMapPage()
        {
            InitializeComponent();
        }
        public RouteStationMapPage(Model.RouteInforModel routeModel) {
            InitializeComponent();
            route = routeModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A NaN coordinate marks a station without a position. In that case no pins are placed
            // and labelStation keeps its XAML text.
            if(!double.IsNaN(route.Latitude) && !double.IsNaN(route.Longitude)) {
                // OnAppearing runs each time the page comes back into view, so clearing first
                // keeps pins from piling up.
                map.Pins.Clear();

                map.Pins.Add(new Pin { 
                    Type = PinType.Place,
                    Position = new Position(route.Latitude, route.Longitude),
                    Label = route.RouteName,
                    Address = route.Address,
                    Icon = BitmapDescriptorFactory.FromBundle("bus_station_pin.png")
                });
                // The user's own pin has empty labels and the default icon.
                map.Pins.Add(new Pin
                {
                    Type = PinType.Place,
                    Position = GlobalParameter.Instance.UserProfile.CurrentPosition,
                    Label = "",
                    Address = ""
                });
                // The view is centred on the user rather than the station.
                map.MoveToRegion(MapSpan.FromCenterAndRadius(GlobalParameter.Instance.UserProfile.CurrentPosition, Xamarin.Forms.GoogleMaps.Distance.FromMeters(200)));
                labelStation.Text = route.StationName;
            }
            else {
                map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(10.736353910593976, 106.70587691205775), Xamarin.Forms.GoogleMaps.Distance.FromMeters(200)));
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

            Application.Current.MainPage.Navigation.PopAsync();
        }

        private async void RouteToStation_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
            // Both ends are sent as "latitude,longitude" text; for example, 10.5 and 106.7 become
            // "10.5,106.7".
            string origin = string.Format("{0},{1}", GlobalParameter.Instance.UserProfile.CurrentPosition.Latitude, GlobalParameter.Instance.UserProfile.CurrentPosition.Longitude);
            string destinationPosition = string.Format("{0},{1}", route.Latitude, route.Longitude);
            GoogleDirectionClass response = await GlobalParameter.Instance.RestServices.GetDirection(origin, destinationPosition);
            if( response != null) {
                if( response.routes != null && response.routes.Count > 0) {
                    // Only the first returned route is drawn, from its overview polyline.
                    string codedPoints = response.routes[0].overview_polyline.points;
                    var decodedPoints = GlobalParameter.Instance.LocalServices.FnDecodePolylinePoints(codedPoints);
                    if(decodedPoints != null && decodedPoints.Count > 0) {
                        // This drops any earlier path, so repeated taps leave just one line on the
                        // map.
                        map.Polylines.Clear();
                        Polyline line = new Polyline();
                        foreach (var pnt in decodedPoints) {
                            line.Positions.Add(pnt);
                        }

                        map.Polylines.Add(line);
                        // Each branch pops the loading popup before any message box, so the popup
                        // is not left over the error.
                        await PopupNavigation.Instance.PopAsync();
                    } else {
                        await PopupNavigation.Instance.PopAsync();
                        GlobalParameter.Instance.LocalServices.DisplayMessageBox(TORTATEC.CustomerApp.Resources.AppResource.Error, "Không thể tìm đường tới trạm\nXin vui lòng thử lại sau");
                    }
                } else {
                    await PopupNavigation.Instance.PopAsync();
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(TORTATEC.CustomerApp.Resources.AppResource.Error, "Không thể tìm đường tới trạm\nXin vui lòng thử lại sau");
                }
            } else {
                await PopupNavigation.Instance.PopAsync();
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(TORTATEC.CustomerApp.Resources.AppResource.Error, "Không thể tìm đường tới trạm\nXin vui lòng thử lại sau");
            }
        }

        private void MyLocation_Clicked(object sender, EventArgs e)
        {
            // A zero latitude or zero longitude is taken as no known position, and the button then
            // does nothing.
            if(GlobalParameter.Instance.UserProfile.CurrentPosition.Latitude != 0) {
                if(GlobalParameter.Instance.UserProfile.CurrentPosition.Longitude != 0) {
                    map.MoveToRegion(MapSpan.FromCenterAndRadius(GlobalParameter.Instance.UserProfile.CurrentPosition, Xamarin.Forms.GoogleMaps.Distance.FromMeters(200)));
                }
            }
        }
    }
}
