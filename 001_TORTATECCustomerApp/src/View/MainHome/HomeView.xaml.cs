/*
 * Code-behind for the home screen view. It highlights the active language label and sends tile
 * taps to the booking, bus-route, login, notification, profile and news pages, mostly with a
 * loading popup shown around the navigation. MessagingCenter messages "LanguageUpdated",
 * "HasOrder" and "IdleState", plus MainPage.SignalRStateChanged, update the label highlight, the
 * order panel and the connection indicator colour. The isHaveOrder field, set by the order
 * messages, decides whether the bus-rent tile starts a new booking or resumes the current one.
 * DirectToCurrentService picks the resume page from
 * GlobalParameter.Instance.CurrentService.ServiceState, loading billing or route geometry first
 * when that state needs it.
 */
using Rg.Plugins.Popup.Services;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.View.BusForRent;
using TORTATEC.CustomerApp.View.BusRoutes;
using TORTATEC.CustomerApp.View.Login;
using TORTATEC.CustomerApp.View.MainHome.Home;
using TORTATEC.CustomerApp.View.MainHome.Home.NewsFeed;
using TORTATEC.CustomerApp.View.MainHome.Home.Payment;
using TORTATEC.CustomerApp.View.Popup;
using TORTATEC.CustomerApp.ViewModel.MainHome;
using Syncfusion.XForms.ComboBox;
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using TORTATEC.CustomerApp.View.MainHome.Home.Notification;
using System.ComponentModel.DataAnnotations;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms.Internals;

namespace TORTATEC.CustomerApp.View.MainHome
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeView : ContentView
    {
        /// <summary>
        /// Starts false; OrderVisibleHandler sets it true and IdleStateHandler sets it false.
        /// BusRent_Tapped reads it to choose between resuming the current service and opening a new
        /// rental.
        /// </summary>
        bool isHaveOrder;
        public HomeView()
        {
            InitializeComponent();

            // The label for the active culture gets full opacity (1) and the other is dimmed to
            // 0.15. With culture "vi", vieTxt is 1 and engTxt is 0.15; any other culture gives the
            // reverse.
            CultureInfo cultureVI = System.Globalization.CultureInfo.GetCultureInfo("vi");
                       
            if (AppResource.Culture.Equals(cultureVI))
            {
                vieTxt.Opacity = 1;
                engTxt.Opacity = 0.15;
            }
            else
            {
                vieTxt.Opacity = 0.15;
                engTxt.Opacity = 1;
            }

            // Repeats the constructor's highlight check whenever "LanguageUpdated" arrives.
            // ButtonVN_Clicked and ButtonEN_Clicked send that message after changing the culture,
            // so the labels follow the new language.
            Xamarin.Forms.MessagingCenter.Instance.Subscribe<string>(this, "LanguageUpdated",message =>
            {
                if (AppResource.Culture.Equals(System.Globalization.CultureInfo.GetCultureInfo("vi")))
                {
                    vieTxt.Opacity = 1;
                    engTxt.Opacity = 0.15;
                }                   
                else
                {
                    vieTxt.Opacity = 0.15;
                    engTxt.Opacity = 1;
                }
                   
            });

            // "HasOrder" shows and fills the order panel, and "IdleState" hides it. The SignalR
            // connection state event recolours the indicator through the view model.
            Xamarin.Forms.MessagingCenter.Instance.Subscribe<string>(this, "HasOrder",OrderVisibleHandler);
            Xamarin.Forms.MessagingCenter.Instance.Subscribe<string>(this, "IdleState",IdleStateHandler);
            MainPage.SignalRStateChanged += ChangeStateIndicator;
        }

        /// <summary>
        /// Only shows a fixed notification text; this tile opens no page.
        /// </summary>
        private void CarService_Tapped(object sender, EventArgs e)
        {
            GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, "Sắp ra mắt!");

        }

        private async void BusRent_Tapped(object sender, EventArgs e)
        {
            // DirectToCurrentService pushes its own loading popup and clears every popup before it
            // returns. Only the new-rental branch pushes a popup here.
            if (isHaveOrder)
            {
                await DirectToCurrentService();
            }
            else
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
                await Application.Current.MainPage.Navigation.PushAsync(new RentBusPage());
            }
            // The count check skips PopAsync when the stack is already empty, as it is after
            // DirectToCurrentService has run PopAllAsync.
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Opens BusRoutesPage with a StationModel. The model holds the nearest station and its
        /// routes only when the stored position is (0,0) and the location and station lookups
        /// succeed. Otherwise an empty StationModel is passed.
        /// </summary>
        private async void BusRoutes_Tapped(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);

            var station = new StationModel();
            try
            {
                // A stored position of exactly (0,0) is the only case that triggers a device
                // location request. Any other stored position skips the lookup, and the station
                // stays empty.
                if (GlobalParameter.Instance.UserProfile.CurrentPosition == new Position(0, 0))
                {
                    //Get station
                    var locationResult = await GlobalParameter.Instance.LocalServices.GetCurrentLocation();
                    if (locationResult.Error == ErrorCode.NoError)
                    {
                        Xamarin.Essentials.Location location = locationResult.DataSample as Xamarin.Essentials.Location;

                        var stationResult = await GlobalParameter.Instance.RestServices.GetNearbyStations(location.Latitude, location.Longitude);
                        // An unauthorized response closes the loading popup, asks the user to log
                        // in, and returns without opening any page.
                        if (stationResult.Error == ErrorCode.UnauthorizedError)
                        {
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                            GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.PleaseLogInToContinue);
                            return;
                        }
                        else if (stationResult.Error == ErrorCode.NoError)
                        {
                            var stations = (stationResult.DataSample as NearlyStationModelListApiResultModel).Data;
                            if (stations != null && stations.Count > 0)
                            {
                                // Picks the station with the smallest Distance. With distances
                                // 1.2, 0.4 and 3.0, the 0.4 station is chosen.
                                var nearestStation = stations.OrderBy(x => x.Distance).FirstOrDefault();
                                if (nearestStation != null)
                                {
                                    station.Oid = nearestStation.LocationOid;
                                    station.StationName = nearestStation.LocationName;
                                    station.Address = nearestStation.Address;
                                    station.Distance = nearestStation.Distance;
                                    station.Position = new Position(nearestStation.Position.Lat, nearestStation.Position.Lng);

                                    foreach (var route in nearestStation.Routes)
                                    {
                                        // PickOnTime keeps only its first two colon-separated
                                        // parts, so "07:30:00" becomes "07:30". A value without a
                                        // ':' throws on index [1], and the catch below turns that
                                        // into the loading-error message.
                                        var model = new RouteInforModel
                                        {
                                            RouteName = route.RouteName,
                                            PickOnTime = route.PickOnTime.Split(':')[0] + ":" + route.PickOnTime.Split(':')[1],
                                            StationName = station.StationName,
                                            EmptySeat = route.NumOfEmptySeat,
                                            Price = route.Price,
                                        };
                                        station.Routes.Add(model);
                                    }
                                }
                            }
                        }
                    }
                }
                var busRoutesPage = new BusRoutesPage(station);
                await Application.Current.MainPage.Navigation.PushAsync(busRoutesPage);
            }
            catch (Exception ex)
            {
                // Any exception is sent to App Center and an error box is shown. If the exception
                // happens before the push, no page is opened.
                Crashes.TrackError(ex);
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, AppResource.ErrorLoadingData);
            }

            // Reached on every path except the unauthorized return, which has already popped its
            // popup.
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Shows the loading popup while LoginPage is pushed, then removes it.
        /// </summary>
        private async void LogIn_Clicked(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
            var loginPage = new LoginPage();
            await Application.Current.MainPage.Navigation.PushAsync(loginPage);
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Same popup-around-navigation pattern as LogIn_Clicked, for NotificationPage.
        /// </summary>
        private async void Noti_Clicked(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
            var notificationPage = new NotificationPage();
            await Application.Current.MainPage.Navigation.PushAsync(notificationPage);
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        private async void FrameAvatar_Tapped(object sender, EventArgs e)
        {            
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
            // A logged-in user goes to PersonalPage; anyone else goes to LoginPage.
            if(GlobalParameter.Instance.IsLogin)
            {
                var profilePage = new PersonalPage();
                await Application.Current.MainPage.Navigation.PushAsync(profilePage);
            }
            else
            {
                var loginPage = new LoginPage();
                await Application.Current.MainPage.Navigation.PushAsync(loginPage);
            }            
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Shows the order panel and fills its service and status labels from
        /// GlobalParameter.Instance.CurrentService. The work runs through
        /// Device.BeginInvokeOnMainThread because it changes UI elements.
        /// </summary>
        private void OrderVisibleHandler(string msg)
        {
            Device.BeginInvokeOnMainThread(()=> 
            {
                isHaveOrder = true;
                orderPanel.IsVisible = true;
                // GridSpan 1 narrows the tile layout while the order panel is visible;
                // IdleStateHandler puts it back to 2.
                viewModel.GridSpan = 1;
                // One TranslateExtension is reused. Its Text key is set before each
                // ProvideValue(null), and the returned binding makes the label follow later
                // culture changes. A null binding leaves the label unchanged.
                var translate = new Utilities.TranslateExtension();
                BindingBase serviceBinding;
                switch (GlobalParameter.Instance.CurrentService.ServiceType)
                {
                    case ServiceType.None:
                        translate.Text = "Service";
                        serviceBinding = translate.ProvideValue(null);
                        if (serviceBinding != null)
                            serviceLabel.SetBinding(Label.TextProperty, serviceBinding);
                        break;
                    case ServiceType.RentBusForTime:
                        translate.Text = "ECarServiceRentByTime";
                        serviceBinding = translate.ProvideValue(null);
                        if (serviceBinding != null)
                            serviceLabel.SetBinding(Label.TextProperty, serviceBinding);
                        break;
                    case ServiceType.RentBusForStopPoint:
                        translate.Text = "ECarServiceRentByStopPoint";
                        serviceBinding = translate.ProvideValue(null);
                        if (serviceBinding != null)
                            serviceLabel.SetBinding(Label.TextProperty, serviceBinding);
                        break;
                    default:
                        // An unlisted service type shows the raw message text instead of a
                        // translated key.
                        serviceLabel.Text = msg;
                        break;
                }
                BindingBase statusBinding;
                // WaitForDriver starts the find-driver timer, and DriverFound through
                // ReachStopPoint stop it. None clears the status text. Paid leaves both the label
                // and the timer untouched.
                switch (GlobalParameter.Instance.CurrentService.ServiceState)
                {
                    case ServiceState.None:
                        statusLabel.Text = "";
                        break;
                    case ServiceState.WaitForDriver:
                        translate.Text = "FindingDriver";
                        statusBinding = translate.ProvideValue(null);
                        if (statusBinding != null)
                            statusLabel.SetBinding(Label.TextProperty, statusBinding);
                        //Start finding driver timer
                        GlobalParameter.Instance.LocalServices.StartFindDriverTimer();
                        break;
                    case ServiceState.DriverFound:
                        translate.Text = "DriverFound";
                        statusBinding = translate.ProvideValue(null);
                        if (statusBinding != null)
                            statusLabel.SetBinding(Label.TextProperty, statusBinding);
                        GlobalParameter.Instance.LocalServices.StopFindDriverTimer();
                        break;
                    case ServiceState.DriverArrived:
                        translate.Text = "TheDriverArrivedPickupPoint";
                        statusBinding = translate.ProvideValue(null);
                        if (statusBinding != null)
                            statusLabel.SetBinding(Label.TextProperty, statusBinding);
                        GlobalParameter.Instance.LocalServices.StopFindDriverTimer();
                        break;
                    case ServiceState.OnTrip:
                        translate.Text = "Moving";
                        statusBinding = translate.ProvideValue(null);
                        if (statusBinding != null)
                            statusLabel.SetBinding(Label.TextProperty, statusBinding);
                        GlobalParameter.Instance.LocalServices.StopFindDriverTimer();
                        break;
                    case ServiceState.Success:
                        translate.Text = "TripEnd";
                        statusBinding = translate.ProvideValue(null);
                        if (statusBinding != null)
                            statusLabel.SetBinding(Label.TextProperty, statusBinding);
                        GlobalParameter.Instance.LocalServices.StopFindDriverTimer();
                        break;
                    case ServiceState.Reject:
                        translate.Text = "TripReject";
                        statusBinding = translate.ProvideValue(null);
                        if (statusBinding != null)
                            statusLabel.SetBinding(Label.TextProperty, statusBinding);
                        GlobalParameter.Instance.LocalServices.StopFindDriverTimer();
                        break;
                    case ServiceState.ReachStopPoint:
                        translate.Text = "ReachStopPoint";
                        statusBinding = translate.ProvideValue(null);
                        if (statusBinding != null)
                            statusLabel.SetBinding(Label.TextProperty, statusBinding);
                        GlobalParameter.Instance.LocalServices.StopFindDriverTimer();
                        break;
                    case ServiceState.Paid:
                        break;
                }
            });
            
            

        }

        /// <summary>
        /// Reverses OrderVisibleHandler: it hides the panel, stops the find-driver timer and
        /// restores a grid span of 2. Unlike OrderVisibleHandler, it runs on the caller's thread.
        /// </summary>
        private void IdleStateHandler(string msg)
        {
            isHaveOrder = false;
            orderPanel.IsVisible = false;
            GlobalParameter.Instance.LocalServices.StopFindDriverTimer();
            viewModel.GridSpan = 2;
        }

        private void CurrentService_Tapped(object sender, EventArgs e)
        {
            // The returned Task is not awaited. DirectToCurrentService catches its own exceptions
            // and clears its popups itself.
            DirectToCurrentService();
        }

        /// <summary>
        /// Opens the page that matches the current service state. WaitForDriver opens FindBusPage,
        /// Success opens a payment page, Reject opens a new rental, and any other state opens the
        /// shared BookingPage.
        /// </summary>
        private async System.Threading.Tasks.Task DirectToCurrentService()
        {
            try
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
                if (GlobalParameter.Instance.CurrentService.ServiceState == ServiceState.WaitForDriver)
                {
                    // This branch pushes through this view's own Navigation; the other branches
                    // use Application.Current.MainPage.Navigation.
                    await Navigation.PushAsync(new FindBusPage());
                }
                else if (GlobalParameter.Instance.CurrentService.ServiceState == ServiceState.Success)
                {
                    //lay thông tin payment
                    if (GlobalParameter.Instance.CurrentService.TripBilling == null)
                    {
                        // Billing is requested only while TripBilling is null. The result is then
                        // kept on CurrentService, so later taps go straight to the payment page.
                        var result = await GlobalParameter.Instance.RestServices.GetTripBilling(GlobalParameter.Instance.CurrentService.ServiceOid);
                        // An unauthorized response and any other error each pop the loading popup,
                        // show a message and return without opening a page.
                        if (result.Error == ErrorCode.UnauthorizedError)
                        {
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                            GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.PleaseLogInToContinue);
                            return;
                        }
                        else if (result.Error == ErrorCode.NoError)
                        {
                            // The response's DataSample is turned into a string and deserialized
                            // as JSON. A null result is handled the same way as a failed request.
                            var info = JsonConvert.DeserializeObject<BillingInfoSalesOrderModelApiResultModel>(result.DataSample.ToString());
                            if (info != null)
                            {
                                // Estimate joins hours, minutes and seconds with localized units,
                                // so 1 h 5 m 30 s reads "1 <hour> 5 <minute> 30 <second>". Area is
                                // always the District text followed by 1. BillingDate is the local
                                // time when the bill was fetched.
                                GlobalParameter.Instance.CurrentService.TripBilling = new TripBillingInfor
                                {
                                    CustomerName = GlobalParameter.Instance.CurrentService.Data.CustomerName,
                                    CustomerPhone = GlobalParameter.Instance.CurrentService.Data.CustomerPhone,

                                    Estimate = $"{info.Data.Estimate.Hours} " + AppResource.hour + $" {info.Data.Estimate.Minutes} " + AppResource.minute + $" {info.Data.Estimate.Seconds} " + AppResource.second,
                                    Area = $"{AppResource.District} 1",
                                    ServiceType = info.Data.ServiceType,
                                    Data = info.Data,
                                    Total = info.Data.Total,
                                    BillingDate = DateTime.Now
                                };
                            }
                            else
                            {
                                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, $"{AppResource.ThereWasAnErrorLoadingYourBill}. {AppResource.PleaseTryAgainLater}");
                                return;
                            }
                        }
                        else
                        {
                            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                            GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, $"{AppResource.ThereWasAnErrorLoadingYourBill}. {AppResource.PleaseTryAgainLater}");
                            return;
                        }
                    }
                    // The page comes from the billing data's ServiceType. Any type other than
                    // TaxiByHour or TaxiByPickupPoint opens nothing, but the popups are still
                    // cleared at the end.
                    switch (GlobalParameter.Instance.CurrentService.TripBilling.Data.ServiceType)
                    {
                        case OperationalSalesOrderServiceType.TaxiByHour:
                            await Application.Current.MainPage.Navigation.PushAsync(new PaymentForHourPage());
                            break;
                        case OperationalSalesOrderServiceType.TaxiByPickupPoint:
                            await Application.Current.MainPage.Navigation.PushAsync(new PaymentForStationPage());
                            break;
                        default:
                            break;
                    }
                }
                else if (GlobalParameter.Instance.CurrentService.ServiceState == ServiceState.Reject)
                {
                    // A rejected trip clears the user's service before a new RentBusPage opens.
                    // This branch then pops a single popup and returns early, which skips the
                    // final PopAllAsync.
                    GlobalParameter.Instance.LocalServices.ResetUserService();
                    await Application.Current.MainPage.Navigation.PushAsync(new RentBusPage());

                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    return;
                }
                else
                {
                    // Only OnTrip refreshes the route geometry. Other states such as DriverFound
                    // or DriverArrived reuse whatever GeometryEncode already holds.
                    if (GlobalParameter.Instance.CurrentService.ServiceState == ServiceState.OnTrip)
                    {
                        Position origin = new Position(GlobalParameter.Instance.CurrentService.Data.OriginPlace.Latitude, GlobalParameter.Instance.CurrentService.Data.OriginPlace.Longitude);
                        Position destination = new Position(GlobalParameter.Instance.CurrentService.Data.DestinationPlace.Latitude, GlobalParameter.Instance.CurrentService.Data.DestinationPlace.Longitude);

                        // If either destination coordinate is 0, the destination counts as missing
                        // and no route is requested.
                        if (destination.Latitude != 0 && destination.Longitude != 0)
                        {
                            var routeResult = await GlobalParameter.Instance.RestServices.GetVietMapRouteDirection(origin, destination);
                            if (routeResult.DataSample != null)
                            {
                                // The route result is stored only when DataSample is non-null; a
                                // null DataSample keeps the previous geometry.
                                GlobalParameter.Instance.CurrentService.Data.GeometryEncode = routeResult.DataSample.ToString();
                            }
                        }
                    }

                    // BookingPage is a single shared instance held by GlobalParameter, not a new
                    // page for each tap.
                    await Application.Current.MainPage.Navigation.PushAsync(GlobalParameter.Instance.BookingPage);
                }
            }
            catch (Exception ex)
            {
                // Errors are sent to App Center and every popup is removed. No message is shown to
                // the user.
                Crashes.TrackError(ex);
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
                return;
            }

            // PopAllAsync also removes popups pushed by callers such as BusRent_Tapped, which is
            // why their own pop is guarded by a count check.
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
        }

        //change state indicator/signalr
        private async void ChangeStateIndicator(object state, EventArgs e)
        {
            // The sender is read as a string; any non-string becomes null and takes the default
            // branch. Connected and Reconnected give green, Reconnecting and unknown states give
            // yellow, and Closed gives red.
            switch (state as string)
            {
                case "Connected":
                case "Reconnected":
                    viewModel.IndicatorColor = Color.Green;
                    break;
                case "Reconnecting":
                    viewModel.IndicatorColor = Color.Yellow;
                    break;
                case "Closed":
                    viewModel.IndicatorColor = Color.Red;
                    break;
                default:
                    viewModel.IndicatorColor = Color.Yellow;
                    break;
            }

        }

        /// <summary>
        /// Each news handler passes its fixed index (0 to 3) to NewsDetailsPage, with the usual
        /// loading popup around the push.
        /// </summary>
        private async void News0_Clicked(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
            await Application.Current.MainPage.Navigation.PushAsync(new NewsDetailsPage(0));
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        private async void News1_Clicked(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
            await Application.Current.MainPage.Navigation.PushAsync(new NewsDetailsPage(1));
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        private async void News2_Clicked(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
            await Application.Current.MainPage.Navigation.PushAsync(new NewsDetailsPage(2));
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        private async void News3_Clicked(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
            await Application.Current.MainPage.Navigation.PushAsync(new NewsDetailsPage(3));
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        private void TourTrip_Tapped(object sender, EventArgs e)
        {
            GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, "Sắp ra mắt");
        }

        /// <summary>
        /// The culture is set before the message is sent, so the "LanguageUpdated" subscriber in
        /// the constructor reads the new culture when it rehighlights the labels.
        /// </summary>
        private void ButtonVN_Clicked(object sender, EventArgs e)
        {
            var cultureVI = System.Globalization.CultureInfo.GetCultureInfo("vi");

            GlobalParameter.Instance.LocalizationManager.SetCulture(cultureVI);
            Xamarin.Forms.MessagingCenter.Instance.Send<string>(string.Empty, "LanguageUpdated");
        }

        /// <summary>
        /// English counterpart of ButtonVN_Clicked; the same order of culture change first and
        /// broadcast second applies.
        /// </summary>
        private void ButtonEN_Clicked(object sender, EventArgs e)
        {
            var cultureEN = System.Globalization.CultureInfo.GetCultureInfo("en");
            GlobalParameter.Instance.LocalizationManager.SetCulture(cultureEN);
            Xamarin.Forms.MessagingCenter.Instance.Send<string>(string.Empty, "LanguageUpdated");
        }
    }
}
