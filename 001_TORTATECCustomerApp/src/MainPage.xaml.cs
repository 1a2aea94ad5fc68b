/*
 * The root customer page hosts three tab views inside gridMain, switches among them through the
 * menu bar, and reacts to trip events pushed over the SignalR connection. The constructor attaches
 * handlers to the shared SignalR service and starts a version check. On first appearance, for a
 * logged-in user, it starts the connection, registers its id with the server and reloads the
 * current trip, logging the user out on an unauthorized response. Most handlers set
 * CurrentService.ServiceState on the shared GlobalParameter instance, broadcast "HasOrder" or
 * "IdleState" through MessagingCenter, show a message and may navigate, with UI work run on the
 * main thread. Back presses ask the user to log out before letting the system handle them.
 */
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Services;
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.View.Popup;
using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using Position = Xamarin.Forms.GoogleMaps.Position;
using System.Globalization;
using Xamarin.Essentials;

namespace TORTATEC.CustomerApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Called without a null check once the user confirms the logout prompt, so it has to be
        /// assigned before that prompt can be accepted.
        /// </summary>
        public static Action EmulateBackPressed;
        /// <summary>
        /// Raised with a null sender after a move-on event has set the state back to OnTrip.
        /// </summary>
        public static EventHandler MoveOnEvent;
        /// <summary>
        /// Raised after the customer boards, once GeometryEncode has been refreshed, or straight
        /// away when the trip has no destination, so listeners can redraw the route.
        /// </summary>
        public static EventHandler UpdatePolylineEvent;
        /// <summary>
        /// Raised when the driver arrives at pickup or reaches the destination, after the new state
        /// is set, so listeners read the updated state.
        /// </summary>
        public static EventHandler MessageDescriptionEvent;
        /// <summary>
        /// Raised with the string "Connected" as sender, and only when the server accepts the new
        /// connection id without error.
        /// </summary>
        public static EventHandler SignalRStateChanged;
        /// <summary>
        /// Makes OnAppearing do its connection and trip reload once per page instance instead of on
        /// every return to this page.
        /// </summary>
        public bool isFirstTime = true;
        /// <summary>
        /// Set only after the user confirms the prompt, so the next back press is passed to the
        /// system instead of prompting again.
        /// </summary>
        private bool AcceptBack;
        /// <summary>
        /// Handlers are attached here, before OnAppearing starts the connection, so events from the
        /// first connection already reach them.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();

            GlobalParameter.Instance.SignalRServices.ProcessWaitForDriver += SignalRServices_ProcessWaitForDriver;
            GlobalParameter.Instance.SignalRServices.ProcessDriverArrived += SignalRServices_ProcessDriverArrived;
            GlobalParameter.Instance.SignalRServices.ProcessCustomerOnboard += SignalRServices_ProcessOntheTrip;
            GlobalParameter.Instance.SignalRServices.ProcessReachDestination += SignalRServices_ProcessReachDestination;
            GlobalParameter.Instance.SignalRServices.ProcessPaymentResult += SignalRServices_ProcessPaymentResult;
            GlobalParameter.Instance.SignalRServices.ProcessOrderRejected += SignalRServices_ProcessOrderRejected;
            GlobalParameter.Instance.SignalRServices.ProcessOrderCompleted += SignalRServices_ProcessOrderCompleted;
            GlobalParameter.Instance.SignalRServices.ProcessReachStopPoint += SignalRServices_ProcessReachStopPoint;
            GlobalParameter.Instance.SignalRServices.ProcessMoveOn += SignalRServices_ProcessMoveOn;
            GlobalParameter.Instance.SignalRServices.ProcessNewPassengerCaller += SignalRServices_ProcessNewPassengercaller;
            // UpdateAppVersion is async void, so this catch only sees exceptions raised before its
            // first await; failures after that are caught inside the method itself.
            try
            {
                UpdateAppVersion();
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Activates the selected tab when the switch tab event is triggered.
        /// </summary>
        public void SwitchView(string menuText)
        {
            // Every child of gridMain is hidden first, so at most one tab is visible afterwards; a
            // text matching none of the three leaves them all hidden.
            for (int i = 0; i < gridMain.Children.Count; i++)
            {
                gridMain.Children[i].IsVisible = false;
            }

            // Matching is against the localized resource strings, so the caller must pass exactly
            // the text shown on the menu item.
            if (menuText == AppResource.HomePage)
            {
                home.IsVisible = true;
            }
            else if (menuText == AppResource.Contact)
            {
                contact.IsVisible = true;
            }
            else if (menuText == AppResource.Account)
            {
                personal.IsVisible = true;

            }
        }
        /// <summary>
        /// Selects a tab by index without a real tap: it builds a throwaway SfButton whose content
        /// copies a menu item's layout (image, then label) and hands it to menuBar.Button_Clicked,
        /// then shows the tab with the same text.
        /// </summary>
        public void ChangeTabView(int index)
        {
            SfButton clickedButton = new SfButton();
            Label menuText = new Label();

            StackLayout stackLayout = new StackLayout();

            // Example: index 1 gives the Contact text and shows the contact view; an index outside
            // 0 to 2 leaves the label text null, so SwitchView hides every tab.
            switch (index)
            {
                case 0:
                    menuText.Text = AppResource.HomePage;
                    break;
                case 1:
                    menuText.Text = AppResource.Contact;
                    break;
                case 2:
                    menuText.Text = AppResource.Account;
                    break;
            }

            // Add an Image (empty in this example) and Label to the StackLayout
            stackLayout.Children.Add(new Image());
            stackLayout.Children.Add(menuText);

            // Set the StackLayout as the content of clickedButton
            clickedButton.Content = stackLayout;

            // Call the Button_Clicked method
            menuBar.Button_Clicked(clickedButton, null);
            SwitchView(menuText.Text);
        }
        /// <summary>
        /// The menu text is read from the sender; if the sender is not a MenuBar the cast gives
        /// null, and the resulting exception is logged instead of crashing the page.
        /// </summary>
        private void MenuBar_Item_Clicked(object sender, EventArgs e)
        {
            try
            {
                string menuText = (sender as View.MenuBar.MenuBar).ClickedMenuText;
                SwitchView(menuText);
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }

        }
        /// <summary>
        /// On first display a loading popup covers the page while the connection and trip state are
        /// restored; on later appearances nothing runs.
        /// </summary>
        protected override async void OnAppearing()
        {
            if (isFirstTime)
            {
                await PopupNavigation.Instance.PushAsync(new LoadingPopup());
                isFirstTime = false;
                if (GlobalParameter.Instance.IsLogin)
                {
                    //Start SignalR connection and Update SignalR connection ID to the server

                    string connectionId = await GlobalParameter.Instance.SignalRServices.StartConnection();
                    if (!string.IsNullOrEmpty(connectionId))
                    {
                        OperationResult result = await GlobalParameter.Instance.RestServices.UpdateSignalRConnectionID(connectionId);
                        if (result.Error == ErrorCode.UnauthorizedError)
                        {
                            // The loading popup is closed here because the return below skips the
                            // PopAllAsync at the end of the method.
                            await PopupNavigation.Instance.PopAsync(true);
                            // Local session state is cleared only when DropUserTable returns 0;
                            // with any other result only the log-in message is shown.
                            if (GlobalParameter.Instance.DbService.DropUserTable() == 0)
                            {
                                GlobalParameter.Instance.IsLogin = false;
                                GlobalParameter.Instance.LocalServices.ResetUserService();
                                MessagingCenter.Instance.Send(string.Empty, "UserLoggedOut");
                                GlobalParameter.Instance.SignalRServices.StopConection();
                                // Sends the user back to the home tab, index 0, after logging out.
                                App.RootPage.ChangeTabView(0);
                            }
                            GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification,AppResource.PleaseLogInToContinue);
                            return;
                        }
                        // Other error codes fall through to the trip reload without signalling a
                        // connected state.
                        if (result.Error == ErrorCode.NoError)
                        {
                            SignalRStateChanged?.Invoke("Connected", new EventArgs());
                        }
                    }

                    //Re-check user status on the first time screen is displayed
                    OperationResult tripResponse = await GlobalParameter.Instance.RestServices.GetCurrentTripInfor();

                    // check user status  if not active -> logout
                    if (tripResponse.Error == ErrorCode.UnauthorizedError)
                    {

                        await PopupNavigation.Instance.PopAsync(true);
                        if (GlobalParameter.Instance.DbService.DropUserTable() == 0)
                        {
                            GlobalParameter.Instance.IsLogin = false;
                            GlobalParameter.Instance.LocalServices.ResetUserService();
                            MessagingCenter.Instance.Send(string.Empty, "UserLoggedOut");
                            GlobalParameter.Instance.SignalRServices.StopConection();
                            App.RootPage.ChangeTabView(0);
                        }
                        GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification,AppResource.PleaseLogInToContinue);
                        return;
                    }
                    // The payload is copied into the shared current service, which the check below
                    // reads; on other error codes the previous service data stays in place.
                    if (tripResponse.Error == ErrorCode.NoError)
                    {
                        ApiCurrentTripInfor currentTrip = JsonConvert.DeserializeObject<ApiCurrentTripInfor>(tripResponse.DataSample.ToString());
                        GlobalParameter.Instance.LocalServices.ParseToLocalService(currentTrip);
                    }
                    // A service type other than None means a trip exists, so subscribers are told
                    // to show it.
                    if (GlobalParameter.Instance.CurrentService.ServiceType != ServiceType.None)
                    {
                        MessagingCenter.Instance.Send(string.Empty, "HasOrder");
                    }
                    GlobalParameter.Instance.LocalServices.UpdateUserScore();
                }
                // On the normal path this closes the loading popup together with any other popup
                // still open.
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAllAsync();
                }
            }
        }
        /// <summary>
        /// When a driver is found, the current trip is reloaded from the server before the state
        /// becomes DriverFound, and the main thread then broadcasts "HasOrder", shows a message and
        /// opens the booking page.
        /// </summary>
        private async void SignalRServices_ProcessWaitForDriver(object sender, ReturnDriverEventArgs e)
        {
            
            try
            {
                OperationResult tripResponse = await GlobalParameter.Instance.RestServices.GetCurrentTripInfor();
                // On an unauthorized result one popup is closed and the log-in message shown, but
                // the local session is left as it is.
                if (tripResponse.Error == ErrorCode.UnauthorizedError)
                {
                    await PopupNavigation.Instance.PopAsync(true);
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification,AppResource.PleaseLogInToContinue);
                    return;
                }
                else
                {
                    ApiCurrentTripInfor currentTrip = JsonConvert.DeserializeObject<ApiCurrentTripInfor>(tripResponse.DataSample.ToString());
                    GlobalParameter.Instance.LocalServices.ParseToLocalService(currentTrip);
                }
                // This state is set before the main-thread work is queued, so "HasOrder"
                // subscribers see DriverFound.
                GlobalParameter.Instance.CurrentService.ServiceState = ServiceState.DriverFound;
                // Messages and navigation run on the main thread because this handler is invoked
                // from the connection's callback.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        MessagingCenter.Instance.Send(string.Empty, "HasOrder");
                        GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.TheDriverWasFound);
                        // The same BookingPage instance kept on GlobalParameter is pushed each
                        // time, not a new page.
                        await Application.Current.MainPage.Navigation.PushAsync(GlobalParameter.Instance.BookingPage);

                    }
                    catch (Exception ex)
                    {
                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                    }
                });
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// The state is set before "HasOrder" and MessageDescriptionEvent fire, so listeners read
        /// DriverArrived.
        /// </summary>
        private void SignalRServices_ProcessDriverArrived(object sender, ReturnDriverDriverArrivedEventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification,AppResource.TheDriverArrivedPickupPoint);
                    GlobalParameter.Instance.CurrentService.ServiceState = ServiceState.DriverArrived;
                    MessagingCenter.Instance.Send(string.Empty, "HasOrder");
                    MessageDescriptionEvent?.Invoke(null, EventArgs.Empty);
                });
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Once the customer is on board, the route from origin to destination is fetched and
        /// stored as encoded geometry before listeners redraw the polyline.
        /// </summary>
        private void SignalRServices_ProcessOntheTrip(object sender, ReturnCustomerOnboardEventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    GlobalParameter.Instance.CurrentService.ServiceState = ServiceState.OnTrip;
                    MessagingCenter.Instance.Send(string.Empty, "HasOrder");
                    Position originPosition = new Position(GlobalParameter.Instance.CurrentService.Data.OriginPlace.Latitude, GlobalParameter.Instance.CurrentService.Data.OriginPlace.Longitude);
                    Position destinationPosition = new Position(GlobalParameter.Instance.CurrentService.Data.DestinationPlace.Latitude, GlobalParameter.Instance.CurrentService.Data.DestinationPlace.Longitude);
                    // A destination of exactly 0,0 is treated as no destination: the route request
                    // is skipped and listeners redraw with the geometry already stored.
                    if (destinationPosition.Latitude == 0 && destinationPosition.Longitude == 0)
                    {
                        UpdatePolylineEvent?.Invoke(null, EventArgs.Empty);
                        GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification,AppResource.OnTheJourney);
                        return;
                    }

                    // The route is requested between the two trip places; the result string
                    // becomes the encoded polyline read by UpdatePolylineEvent listeners.
                    OperationResult response = await GlobalParameter.Instance.RestServices.GetVietMapRouteDirection(originPosition, destinationPosition);
                    if (response.Error == ErrorCode.UnauthorizedError)
                    {
                        await PopupNavigation.Instance.PopAsync(true);
                        GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification,AppResource.PleaseLogInToContinue);
                    }
                    else
                    {
                        // A null payload is stored as an empty string so listeners never receive
                        // null geometry; any error other than unauthorized also lands here.
                        GlobalParameter.Instance.CurrentService.Data.GeometryEncode = response.DataSample != null ? response.DataSample.ToString() : string.Empty;
                    }
                    // Raised whatever the route result was, so the map always refreshes after
                    // boarding.
                    UpdatePolylineEvent?.Invoke(null, EventArgs.Empty);
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification,AppResource.OnTheJourney);
                }


                catch (Exception ex)
                {
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                }
            });
        }
        /// <summary>
        /// At the destination the state becomes Success, the user is asked to pay, and the trip
        /// bill is fetched to open the payment page that matches the service type.
        /// </summary>
        private void SignalRServices_ProcessReachDestination(object sender, ReturnDriverReachDestinationEventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    GlobalParameter.Instance.CurrentService.ServiceState = ServiceState.Success;
                    MessagingCenter.Instance.Send(string.Empty, "HasOrder");
                    MessageDescriptionEvent?.Invoke(null, EventArgs.Empty);
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.Arrived + ", " + AppResource.PleasePayTheDriver);
                    // get Trip Billing from WebAPI
                    try
                    {
                        // The bill is looked up by the current service's ServiceOid, so the trip
                        // data must already be loaded.
                        OperationResult res = await GlobalParameter.Instance.RestServices.GetTripBilling(GlobalParameter.Instance.CurrentService.ServiceOid);
                        if (res.Error == ErrorCode.UnauthorizedError)
                        {
                            await PopupNavigation.Instance.PopAsync(true);
                            GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification,AppResource.PleaseLogInToContinue);
                        }
                        else if (res.Error == ErrorCode.NoError && res.DataSample != null)
                        {
                            // The bill is stored on the current service for the payment pages to
                            // read. Estimate is built from localized words; for example 1 hour, 5
                            // minutes, 0 seconds gives "1 hour 5 minute 0 second" in the current
                            // language.
                            BillingInfoSalesOrderModelApiResultModel billingInfo = JsonConvert.DeserializeObject<BillingInfoSalesOrderModelApiResultModel>(res.DataSample.ToString());
                            GlobalParameter.Instance.CurrentService.TripBilling = new TripBillingInfor
                            {
                                CustomerName = GlobalParameter.Instance.CurrentService.Data.CustomerName,
                                CustomerPhone = GlobalParameter.Instance.CurrentService.Data.CustomerPhone,
                                Estimate = $"{billingInfo.Data.Estimate.Hours} " + AppResource.hour + $" {billingInfo.Data.Estimate.Minutes} " + AppResource.minute + $" {billingInfo.Data.Estimate.Seconds} " + AppResource.second,
                                Area = AppResource.District + " 1",
                                ServiceType = billingInfo.Data.ServiceType,
                                Data = billingInfo.Data,
                                Total = billingInfo.Data.Total,
                                BillingDate = DateTime.Now,
                            };
                            // Only the by-hour and by-pickup-point services open a payment page;
                            // any other type stays on the current page after the message.
                            switch (billingInfo.Data.ServiceType)
                            {
                                case OperationalSalesOrderServiceType.TaxiByHour:
                                    await Application.Current.MainPage.Navigation.PushAsync(new View.MainHome.Home.Payment.PaymentForHourPage());
                                    break;
                                case OperationalSalesOrderServiceType.TaxiByPickupPoint:
                                    await Application.Current.MainPage.Navigation.PushAsync(new View.MainHome.Home.Payment.PaymentForStationPage());
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, AppResource.ThereWasAnErrorTryingToConnectToTheServer);
                        }

                    }
                    catch
                    {
                        GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, AppResource.ThereWasAnErrorTryingToConnectToTheServer);
                    }

                });
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// After a payment result the trip is over: state goes to None, "IdleState" is broadcast,
        /// and navigation returns to the root page.
        /// </summary>
        private void SignalRServices_ProcessPaymentResult(object sender, ReturnPaymentResultEventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    GlobalParameter.Instance.CurrentService.ServiceState = ServiceState.None;
                    MessagingCenter.Instance.Send(string.Empty, "IdleState");

                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.ConfirmTheSuccessfulPayment);
                    await Application.Current.MainPage.Navigation.PopToRootAsync();
                });
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// On rejection all popups are closed first, because PopToRootAsync pops only the
        /// navigation stack and not the popup stack.
        /// </summary>
        private void SignalRServices_ProcessOrderRejected(object sender, ReturnOrderRejectedEventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAllAsync();
                    }
                    // A rejected order broadcasts "HasOrder" with the Reject state, not
                    // "IdleState", so subscribers can display the cancellation.
                    GlobalParameter.Instance.CurrentService.ServiceState = ServiceState.Reject;
                    MessagingCenter.Instance.Send(string.Empty, "HasOrder");
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.YourOrderHasBeenCanceled);
                    await Application.Current.MainPage.Navigation.PopToRootAsync();
                });
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Completion resets the state to None and refreshes the user's score; navigation has its
        /// own catch so a failed pop is logged separately.
        /// </summary>
        private void SignalRServices_ProcessOrderCompleted(object sender, ReturnOrderCompletedEventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    GlobalParameter.Instance.CurrentService.ServiceState = ServiceState.None;
                    MessagingCenter.Instance.Send(string.Empty, "IdleState");
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.ConfirmTheSuccessfulPayment + ".\n" + AppResource.YourOrderHasBeenCompleted + ".");
                    GlobalParameter.Instance.LocalServices.UpdateUserScore();
                    try
                    {
                        await Application.Current.MainPage.Navigation.PopToRootAsync();
                    }
                    catch (Exception ex)
                    {
                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                    }
                });
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }


        }
        /// <summary>
        /// The event data is parsed as JSON and its Message property is shown to the user as text,
        /// after the state becomes ReachStopPoint.
        /// </summary>
        private void SignalRServices_ProcessReachStopPoint(object sender, ReturnReachTheStopPointEventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    JObject payload = JObject.Parse(e.data.ToString());
                    if (payload!= null)
                    {
                        string strMessage = payload["Message"].Value<string>();
                        GlobalParameter.Instance.CurrentService.ServiceState = ServiceState.ReachStopPoint;
                        MessagingCenter.Instance.Send(string.Empty, "HasOrder");
                        GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, strMessage);
                    }
                });
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// Move-on returns the state to OnTrip, then MoveOnEvent lets listeners resume the trip
        /// display.
        /// </summary>
        private void SignalRServices_ProcessMoveOn(object sender, ReturnMoveOnEventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    GlobalParameter.Instance.CurrentService.ServiceState = ServiceState.OnTrip;
                    MessagingCenter.Instance.Send(string.Empty, "HasOrder");
                    MoveOnEvent?.Invoke(null, EventArgs.Empty);
                });
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// A new passenger caller triggers a trip reload; "HasOrder" is broadcast only when the
        /// reloaded service type is not None, and exceptions raised before the queued work are
        /// swallowed.
        /// </summary>
        private void SignalRServices_ProcessNewPassengercaller(object sender, ReturnNewPassengerCallerEventArgs e)
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    OperationResult response = await GlobalParameter.Instance.RestServices.GetCurrentTripInfor();
                    if (response.Error == ErrorCode.NoError)
                    {
                        ApiCurrentTripInfor currentTrip = JsonConvert.DeserializeObject<ApiCurrentTripInfor>(response.DataSample.ToString());
                        GlobalParameter.Instance.LocalServices.ParseToLocalService(currentTrip);
                    }
                    if (GlobalParameter.Instance.CurrentService.ServiceType != ServiceType.None)
                    {
                        MessagingCenter.Instance.Send(string.Empty, "HasOrder");
                    }
                });
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Hides the update banner only until UpdateAppVersion runs again and finds a newer
        /// version.
        /// </summary>
        private void Ignore_Clicked(object sender, EventArgs e)
        {
            gridNewVersion.IsVisible = false;
        }
        /// <summary>
        /// The version check runs again, then the platform's store listing opens; the iOS address
        /// uses the current region name in lower case, and on any other platform the address stays
        /// empty.
        /// </summary>
        private async void Update_Clicked(object sender, EventArgs e)
        {
            try
            {
                UpdateAppVersion();
                string url = string.Empty;
                if (Device.RuntimePlatform == Device.Android)
                {
                    url = "market://details?id=com.contoso.customer";
                }
                else if(Device.RuntimePlatform == Device.iOS)
                {
                    var cultureRegion = RegionInfo.CurrentRegion.Name.ToLower();
                    url = "https://itunes.apple.com/"+ cultureRegion +"/app/contoso/id0000000000?l=vi";
                    
                }
                await Launcher.TryOpenAsync(url);
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }
        /// <summary>
        /// The latest published version is fetched and the update banner shows only when the
        /// installed one is older; Android compares VersionTracking.CurrentVersion with the Android
        /// value, and every other platform compares CurrentBuild with the iOS value.
        /// </summary>
        private async void UpdateAppVersion()
        {
            try
            {
                OperationResult response = await GlobalParameter.Instance.RestServices.GetAppCustomerVersion();
                if (response.Error == ErrorCode.NoError)
                {
                    ApiAppVersion appVersion = JsonConvert.DeserializeObject<ApiAppVersion>(response.DataSample.ToString());
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        if (CompareVersion(VersionTracking.CurrentVersion, appVersion.Android) < 0)
                        {
                            gridNewVersion.IsVisible = true;
                        }
                        else
                        {
                            gridNewVersion.IsVisible = false;
                        }
                    }
                    else//iOS build
                    {
                        if (CompareVersion(VersionTracking.CurrentBuild, appVersion.iOS) < 0)
                        {
                            gridNewVersion.IsVisible = true;
                        }
                        else
                        {
                            gridNewVersion.IsVisible = false;
                        }
                    }

                }
                else
                {
                    // A failed request shows the server's message as an error and leaves the
                    // banner as it was.
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, response.Message);
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }

        }
        /// <summary>
        /// Returns a negative number when current is older than latest, 0 when equal, positive when
        /// newer, trying three parsings in turn.
        /// </summary>
        private static int CompareVersion(string current, string latest)
        {
            // Dotted versions compare part by part: "1.2.10" against "1.2.9" gives a positive
            // result because 10 is greater than 9.
            if (Version.TryParse(current, out Version currentVersion) && Version.TryParse(latest, out Version latestVersion))
            {
                return currentVersion.CompareTo(latestVersion);
            }
            // Single numbers fail Version.TryParse, which needs at least major and minor, so they
            // compare as integers: "9" against "10" gives -1.
            if (int.TryParse(current, out int currentBuild) && int.TryParse(latest, out int latestBuild))
            {
                return currentBuild.CompareTo(latestBuild);
            }
            // The last fallback is a culture-aware string comparison, so "b9" against "b10" comes
            // out positive because '9' sorts after '1'.
            return current.CompareTo(latest);
        }
        /// <summary>
        /// Returning true consumes the back press; false hands it to the system once the user has
        /// confirmed.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (AcceptBack)
            {
                return false;
            }

            PromptForExit();
            return true;
        }

        /// <summary>
        /// A Yes answer sets AcceptBack and replays the back press through EmulateBackPressed; the
        /// flag is never cleared here, so later back presses pass straight through. A No answer
        /// does nothing.
        /// </summary>
        async void PromptForExit()
        {
            bool okay = await DisplayAlert(AppResource.Warning, AppResource.DoYouWantToLogOut+"?", AppResource.Yes, AppResource.No);
            if (okay)
            {
                AcceptBack = true;
                EmulateBackPressed.Invoke();
            }
        }
    }
}
