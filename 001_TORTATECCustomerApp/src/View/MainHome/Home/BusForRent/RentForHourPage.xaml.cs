/*
 * Runs a screen for booking a bus rented by the hour. The customer enters a name, a phone number,
 * a pickup point and an optional destination, then picks an estimated duration in the hour and
 * minute pickers and sees a price worked out from time-of-day price policies. Each picker change
 * calls CalculateTripCost, which finds the policy window holding the current time and prices the
 * duration block by block into viewModel.Amount. The phone entry's TextChanged handler turns the
 * entry border red on bad input, and RentBus_Clicked reads that colour as its phone check before
 * it sends the booking and moves on to FindBusPage. The address taps open search or map pages, and
 * the back button reloads the shared price policies in GlobalParameter before it pops the page.
 */
using Microsoft.AppCenter.Crashes;
using Rg.Plugins.Popup.Services;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Model.API.OSRMAPI;
using TORTATEC.CustomerApp.Model.Enum;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.View.MainHome.Map;
using TORTATEC.CustomerApp.View.Popup;
using TORTATEC.CustomerApp.ViewModel.MainHome.Home.BusForRent;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.BusForRent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RentForHourPage : ContentPage
    {
        /// <summary>
        /// The date the page is on. It starts at construction time and moves one day at a time with
        /// the previous and forward buttons.
        /// </summary>
        DateTime todate;
        /// <summary>
        /// Starts true and is set to false by both address-tap handlers before they push the search
        /// page.
        /// </summary>
        bool isBegining = true;
        /// <summary>
        /// The policy list passed in is stored on the view model, where Combox_Changed_temp reads
        /// it to price the chosen duration.
        /// </summary>
        public RentForHourPage(List<ResponseItemPricePolicyItemByTimeModel> listPolicyByTime)
        {
            InitializeComponent();
            viewModel.ListPolicyByTime = listPolicyByTime;
            todate = DateTime.Now;
        }

        /// <summary>
        /// Maps a day to a two-letter label: Sunday gives "CN", and Monday through Saturday give
        /// "T2" through "T7". The default branch returns an empty string and is only reached by a
        /// DayOfWeek value outside the seven named ones.
        /// </summary>
        private string GetDayOfWeekAbbr(DayOfWeek dayOfWeek)
        {
            switch (dayOfWeek)
            {
                case DayOfWeek.Sunday:
                    return "CN";
                case DayOfWeek.Monday:
                    return "T2";
                case DayOfWeek.Tuesday:
                    return "T3";
                case DayOfWeek.Wednesday:
                    return "T4";
                case DayOfWeek.Thursday:
                    return "T5";
                case DayOfWeek.Friday:
                    return "T6";
                case DayOfWeek.Saturday:
                    return "T7";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Moves todate back one day. AddDays handles month and year boundaries.
        /// </summary>
        private void PreviousDate_Clicked(object sender, EventArgs e)
        {
            todate = todate.AddDays(-1);
        }

        private void ForwardDate_Clicked(object sender, EventArgs e)
        {
            todate = todate.AddDays(1);
        }

        /// <summary>
        /// Before the page closes, reloads three price policy sets into GlobalParameter. Each fetch
        /// sits in its own try block, so a failed fetch is logged and the other fetches still run.
        /// </summary>
        private async void BackButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // On a NoError result the time-based policies replace
                // GlobalParameter.Instance.ListPolicyByTime. Any other error code leaves the
                // shared list as it was.
                OperationResult postResult = await viewModel.GetPricePolicyByTime();
                if (postResult.Error == ErrorCode.NoError)
                {
                    List<ResponseItemPricePolicyItemByTimeModel> lstTime = new List<ResponseItemPricePolicyItemByTimeModel>();
                    // If DataSample is not of the expected type, the `as` cast gives null and
                    // AddRange throws. The catch below logs the error and the global list keeps
                    // its old value.
                    lstTime.AddRange((postResult.DataSample as ResponsePricePolicyByTimeModel).ItemPricePolicy);
                    if (lstTime != null)
                    {
                        GlobalParameter.Instance.ListPolicyByTime = lstTime;
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            try
            {
                OperationResult postResult = await viewModel.GetPricePolicyByStopStation();
                if (postResult.Error == ErrorCode.NoError)
                {
                    List<ResponseItemPricePolicyItemByTimeModel> lstByStop = new List<ResponseItemPricePolicyItemByTimeModel>();
                    // The stop-station result is read as a ResponsePricePolicyByTimeModel, the
                    // same response shape as the time-based policies.
                    lstByStop.AddRange((postResult.DataSample as ResponsePricePolicyByTimeModel).ItemPricePolicy);
                    if (lstByStop != null)
                    {
                        GlobalParameter.Instance.ListPolicyByStation = lstByStop;
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            try
            {
                OperationResult postResult = await viewModel.GetPricePolicyByMultipleRegions();
                if (postResult.Error == ErrorCode.NoError)
                {
                    List<ResponseItemPricePolicyItemByMultipleRegionModel> listRegion = new List<ResponseItemPricePolicyItemByMultipleRegionModel>();
                    listRegion.AddRange((postResult.DataSample as ResponsePricePolicyByMultipleRegionModel).ItemPricePolicy);
                    if (listRegion != null)
                    {
                        GlobalParameter.Instance.ListPolicyByMultipleRegions = listRegion;
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            // The "Reload" message goes out after all three fetches, successful or not, and
            // carries the station policy list as its sender.
            MessagingCenter.Send(GlobalParameter.Instance.ListPolicyByStation, "Reload");
            try
            {
                // A navigation failure is only logged, so the handler never throws back into the
                // UI event.
                await Application.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void Discount_Clicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows a loading popup and then checks the form in a fixed order: name, phone presence,
        /// phone format, pickup address, then duration. The first failure closes the popup before
        /// its message box, so no loading overlay stays on screen.
        /// </summary>
        private async void RentBus_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopup());
            if (String.IsNullOrEmpty(viewModel.CustomerName))
            {
                await PopupNavigation.Instance.PopAsync();
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.FullNameCannotBeEmpty);
                return;
            }
            if (String.IsNullOrEmpty(viewModel.CustomerPhone))
            {
                await PopupNavigation.Instance.PopAsync();
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.PhoneNumberCannotBeEmpty);
                return;
            }
            // The phone format check reads the border colour that ColorEntry_TextChanged_Phone
            // sets, not the phone text itself. The check therefore depends on that handler having
            // run for the current value.
            if (PhoneNumber.Border.Color == Color.Red)
            {
                await PopupNavigation.Instance.PopAsync();
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.PhoneNumberIsInWrongFormat);
                return;
            }
            if (String.IsNullOrEmpty(viewModel.PickupLocation))
            {
                await PopupNavigation.Instance.PopAsync();
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.YouHaveNotEnteredAPickupLocation);
                return;
            }
            // Passes if either picker has a selection. The check below then rejects the case where
            // both values come out as "0".
            if (pickerHour.SelectedItem == null && pickerMinute.SelectedItem == null)
            {
                await PopupNavigation.Instance.PopAsync();
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.YouHaveNotSelectedAnEstimatedTime);
                return;
            }
            // An empty picker counts as "0". Selecting only 3 in the hour picker gives Hour "3"
            // and Minute "0", which is an estimate of 3 hours.
            String Hour = "0";
            String Minute = "0";
            if (pickerHour.SelectedItem != null)
            {
                Hour = pickerHour.SelectedItem.ToString();
            }
            if (pickerMinute.SelectedItem != null)
            {
                Minute = pickerMinute.SelectedItem.ToString();
            }
            if (Hour == "0" && Minute == "0")
            {
                await PopupNavigation.Instance.PopAsync();
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.YouHaveNotSelectedAnEstimatedTime);
                return;
            }
            try
            {
                ApiBookingTripModel bookingRequestModel = new ApiBookingTripModel
                {
                    ServiceType = (int)OperationalSalesOrderServiceType.TaxiByHour,
                    PassengerInfo = new ApiPassengerModel
                    {
                        PassengerOid = GlobalParameter.Instance.UserProfile.Oid,
                        UserName = viewModel.CustomerName,
                        ContactPhone = viewModel.CustomerPhone,

                    },
                    Locations = new List<LocationApiModel>
                    {
                        new LocationApiModel
                        {
                            // The pickup location is always the first entry in Locations, and its
                            // region is the first element of PickupPositionRegionOid.
                            Address = viewModel.PickupLocation,
                            AddressLat = viewModel.PickupPosition.Lat,
                            AddressLng = viewModel.PickupPosition.Lng,
                            RegionOid = viewModel.PickupPositionRegionOid[0],
                        }
                    },
                    Timer = false,
                    Price = viewModel.Amount,
                    CustomerNote = viewModel.CustomerNote,

                };
                // A destination is added only when its address text is not empty. Its coordinates
                // and region are copied only when both latitude and longitude are above zero, so a
                // (0,0) position from the map helpers is sent as an address only.
                if (!string.IsNullOrEmpty(viewModel.DestAddress))
                {
                    LocationApiModel destLocation = new LocationApiModel();
                    destLocation.Address = viewModel.DestAddress;
                    if (viewModel.DestPosition.Lat > 0 && viewModel.DestPosition.Lng > 0)
                    {
                        destLocation.AddressLat = viewModel.DestPosition.Lat;
                        destLocation.AddressLng = viewModel.DestPosition.Lng;
                        destLocation.RegionOid = viewModel.DestPositionRegionOid[0];
                    }
                    bookingRequestModel.Locations.Add(destLocation);
                }

                // If a picker value does not parse, TryParse leaves the count at 0. Hour "2" and
                // Minute "30" give an Estimate of 02:30:00.
                int.TryParse(Hour, out int countHour);
                int.TryParse(Minute, out int countMinute);
                bookingRequestModel.Estimate = new TimeSpan(countHour, countMinute, 0);
                OperationResult result = await GlobalParameter.Instance.RestServices.BookingTrip(bookingRequestModel);
                if (result.Error == ErrorCode.UnauthorizedError)
                {
                    await PopupNavigation.Instance.PopAsync();
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.PleaseLogInToContinue);
                }
                else if (result.Error == ErrorCode.NoError)
                {
                    // The service id is parsed from the response text. If parsing fails, id is
                    // Guid.Empty and that empty value is still stored as ServiceOid.
                    Guid.TryParse(result.DataSample.ToString(), out Guid id);
                    // The shared CurrentService is updated before FindBusPage is pushed, so that
                    // page and any "HasOrder" subscriber see the new order in the WaitForDriver
                    // state.
                    GlobalParameter.Instance.CurrentService.ServiceType = ServiceType.RentBusForTime;
                    GlobalParameter.Instance.CurrentService.ServiceState = ServiceState.WaitForDriver;
                    GlobalParameter.Instance.CurrentService.ServiceOid = id.ToString();
                    GlobalParameter.Instance.CurrentService.Data.OriginPlace.Latitude = viewModel.PickupPosition.Lat;
                    GlobalParameter.Instance.CurrentService.Data.OriginPlace.Longitude = viewModel.PickupPosition.Lng;
                    if (viewModel.DestPosition != null)
                    {
                        GlobalParameter.Instance.CurrentService.Data.DestinationPlace.Latitude = viewModel.DestPosition.Lat;
                        GlobalParameter.Instance.CurrentService.Data.DestinationPlace.Longitude = viewModel.DestPosition.Lng;
                    }
                    MessagingCenter.Instance.Send(string.Empty, "HasOrder");
                    FindBusPage sendingRequestPage = new FindBusPage();
                    await Application.Current.MainPage.Navigation.PushAsync(sendingRequestPage);
                    // The loading popup is closed only after FindBusPage has been pushed.
                    await PopupNavigation.Instance.PopAsync();
                }
                else if (result.Error == GlobalError.Trip_Not_Complete)
                {
                    // The popup count is checked before popping here, and the SignalR caller event
                    // is raised whether or not a message was shown.
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAsync();
                        GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, result.Message);
                    }
                    GlobalParameter.Instance.SignalRServices.RaiseNewPassengerCallerEvent();
                }
                else
                {
                    await PopupNavigation.Instance.PopAsync();
                    if (result.Error == ErrorCode.ConnectionError)
                    {
                        // For a connection error the server message follows a generic connection
                        // text on a new line. Other errors show only the server message.
                        GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, AppResource.ThereWasAnErrorTryingToConnectToTheServer + "\n" + result.Message);
                    }
                    else
                    {
                        GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, result.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Pops only when a popup is still open, because the exception may come after the
                // success branch has already closed it.
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAsync();
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, AppResource.UnknownError);
                }
                Crashes.TrackError(ex);
            }

        }
        private void SelectedHour_Changed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Finds a position for the pickup before the map opens. With address text it geocodes that
        /// text; without it, it uses the device location, falling back to (0,0) when no Location
        /// comes back.
        /// </summary>
        private async void ArrowButton_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopup());
            try
            {
                if (!string.IsNullOrEmpty(viewModel.PickupLocation))
                {
                    ApiVietMapAutoCompleteClass searchPlace = await GlobalParameter.Instance.RestServices.VietMapGeocodePlace(viewModel.PickupLocation);
                    if (searchPlace != null)
                    {
                        viewModel.PickupPosition = new LatLngModel(searchPlace.lat, searchPlace.lng);
                    }
                }
                else
                {
                    // When getting the device location fails, the popup is closed and the handler
                    // returns, so the map page is not opened.
                    OperationResult result = await GlobalParameter.Instance.LocalServices.GetCurrentLocation();
                    if (result.Error != ErrorCode.NoError)
                    {
                        await PopupNavigation.Instance.PopAsync();
                        GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, result.Message);
                        return;
                    }
                    Location location = result.DataSample as Location;
                    if (location != null)
                    {
                        viewModel.PickupPosition = new LatLngModel(location.Latitude, location.Longitude);
                    }
                    else
                    {
                        viewModel.PickupPosition = new LatLngModel(0.0, 0.0);
                    }
                }
            }
            catch (Exception ex)
            {
                // Other exceptions are only logged, and the map still opens with whatever
                // PickupPosition holds.
                Crashes.TrackError(ex);
            }
            await Application.Current.MainPage.Navigation.PushAsync(new MapPage(viewModel.PickupLocation, viewModel.PickupPosition));
            // MapPage may have closed every popup already
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// Works like ArrowButton_Clicked for the destination, and passes true as MapPage's third
        /// argument. Here the loading popup is pushed inside the try block.
        /// </summary>
        private async void PickupDest_Tapped(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.Instance.PushAsync(new LoadingPopup());
                if (!string.IsNullOrEmpty(viewModel.DestAddress))
                {
                    ApiVietMapAutoCompleteClass searchPlace = await GlobalParameter.Instance.RestServices.VietMapGeocodePlace(viewModel.DestAddress);
                    if (searchPlace != null)
                    {
                        viewModel.DestPosition = new LatLngModel(searchPlace.lat, searchPlace.lng);
                    }
                }
                else
                {
                    OperationResult result = await GlobalParameter.Instance.LocalServices.GetCurrentLocation();
                    if (result.Error != ErrorCode.NoError)
                    {
                        await PopupNavigation.Instance.PopAsync();
                        GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, result.Message);
                        return;
                    }
                    Location location = result.DataSample as Location;
                    if (location != null)
                    {
                        viewModel.DestPosition = new LatLngModel(location.Latitude, location.Longitude);
                    }
                    else
                    {
                        viewModel.DestPosition = new LatLngModel(0.0, 0.0);
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            // The map opens with the destination text and position even after a caught exception,
            // as long as no early return happened.
            await Application.Current.MainPage.Navigation.PushAsync(new MapPage(viewModel.DestAddress, viewModel.DestPosition, true));
            // MapPage may have closed every popup already
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAsync();


        }

        /// <summary>
        /// Charges a sequence of fixed-length blocks until the duration is used up. Every block is
        /// charged in full even when less time is left than its length.
        /// </summary>
        private double CalculatePrice_NoChangePolicy(List<ResponsePricePolicyItemByTimeModel> listPolicy, DateTime start, DateTime end)
        {
            double price = 0;
            try
            {
                TimeSpan time = end - start;
                // Only the Hours, Minutes and Seconds parts of the span are used, so any whole
                // days in it are not counted.
                double minutes = time.Minutes + time.Hours * 60;
                double seconds = time.Seconds + minutes * 60;
                int currentSeconds = 0;
                int i = 0;
                // The cumulative currentSeconds is always at least the current block's length, so
                // i moves on after every block until it reaches the last one, which then repeats.
                // Blocks of 60 min at 100 and 30 min at 50 over 2 h give 100, then 50, then 50
                // again: 200 in total.
                while (seconds > 0)
                {
                    currentSeconds += listPolicy[i].TimeValue.Hour * 60 * 60 + listPolicy[i].TimeValue.Minute * 60 + listPolicy[i].TimeValue.Second;
                    seconds -= (listPolicy[i].TimeValue.Hour * 60 * 60 + listPolicy[i].TimeValue.Minute * 60 + listPolicy[i].TimeValue.Second);
                    price += listPolicy[i].StandardPrice;
                    if (currentSeconds >= listPolicy[i].TimeValue.Hour * 60 * 60 + listPolicy[i].TimeValue.Minute * 60 + listPolicy[i].TimeValue.Second && i < listPolicy.Count - 1)
                    {
                        i++;
                    }
                }

            }
            catch (Exception ex)
            {
                // A null or empty list throws on the first index. The catch logs it and the method
                // returns 0.
                Crashes.TrackError(ex);
            }
            return price;
        }
        /// <summary>
        /// Picks the first window whose time-of-day range holds DateTime.Now, not the start
        /// argument, and prices the whole trip with that window's block list.
        /// </summary>
        private double CalculateTripCost(List<ResponseItemPricePolicyItemByTimeModel> listPolicyByTime, DateTime start, DateTime end)
        {
            List<ResponsePricePolicyItemByTimeModel> currentPolicy = null;
            foreach (var policy in listPolicyByTime)
            {
                TimeSpan startTime = policy.StartTime.TimeOfDay;
                TimeSpan endTime = policy.EndTime.TimeOfDay;
                // An end of midnight means the end of the day. A window of 18:00–00:00 becomes
                // 18:00–24:00, which then takes the plain, non-wrapping branch of IsInRange.
                if (endTime == TimeSpan.Zero)
                {
                    endTime = TimeSpan.FromDays(1);
                }
                if (IsInRange(DateTime.Now.TimeOfDay, startTime, endTime))
                {
                    currentPolicy = policy.Policy;
                    break;
                }
            }
            // If no window matches, currentPolicy stays null and CalculatePrice_NoChangePolicy
            // returns 0.
            return CalculatePrice_NoChangePolicy(currentPolicy, start, end);
        }

        /// <summary>
        /// Prices a trip that may cross several time-of-day windows, choosing each window by the
        /// time reached so far. The first block of a window's list is charged only once for the
        /// whole trip. Later windows start at their second block, the middle blocks are charged
        /// once, and the last block repeats while time is left and the trip is still inside that
        /// window.
        /// </summary>
        private double Calculate_Price(List<ResponseItemPricePolicyItemByTimeModel> listPolicyByTime, DateTime start, DateTime end)
        {
            TimeSpan time = end - start;
            bool firstBlockCharged = false;
            double minutes = time.Minutes + time.Hours * 60;
            double price = 0;
            int minutesPassed = 0;
            while (minutes > 0)
            {
                int minutesBefore = minutesPassed;
                for (int i = 0; i < listPolicyByTime.Count; i++)
                {
                    // minutesPassed grows inside the loop over i, so a later window can be matched
                    // in the same pass once the trip reaches its hours.
                    if (IsInRange(start.AddMinutes(minutesPassed).TimeOfDay, TimeSpan.Parse(listPolicyByTime[i].StartTime.ToString("HH:mm:ss")), TimeSpan.Parse(listPolicyByTime[i].EndTime.ToString("HH:mm:ss"))))
                    {
                        int index = 0;
                        if (firstBlockCharged)
                        {
                            index = 1;
                        }
                        else
                        {
                            firstBlockCharged = true;
                        }
                        for (int j = index; j < listPolicyByTime[i].Policy.Count; j++)
                        {
                            if (minutes > 0 && j != listPolicyByTime[i].Policy.Count - 1)
                            {
                                minutesPassed += listPolicyByTime[i].Policy[j].TimeValue.Hour * 60 + listPolicyByTime[i].Policy[j].TimeValue.Minute;
                                if (j != listPolicyByTime[i].Policy.Count - 1)
                                {
                                    minutes -= (listPolicyByTime[i].Policy[j].TimeValue.Hour * 60 + listPolicyByTime[i].Policy[j].TimeValue.Minute);
                                    price += listPolicyByTime[i].Policy[j].StandardPrice;
                                }
                            }
                            if (j == listPolicyByTime[i].Policy.Count - 1)
                            {
                                // Worked example: a 06:00–22:00 window with blocks of 60 min at
                                // 100, 30 min at 40 and 15 min at 10, for a trip from 08:00
                                // lasting 120 min. The first two blocks leave 30 min and a price
                                // of 140. The last block then runs twice, giving a final price of
                                // 160.
                                while (minutes > 0 && IsInRange(start.AddMinutes(minutesPassed).TimeOfDay, TimeSpan.Parse(listPolicyByTime[i].StartTime.ToString("HH:mm:ss")), TimeSpan.Parse(listPolicyByTime[i].EndTime.ToString("HH:mm:ss"))))
                                {
                                    minutesPassed += listPolicyByTime[i].Policy[j].TimeValue.Hour * 60 + listPolicyByTime[i].Policy[j].TimeValue.Minute;
                                    minutes -= (listPolicyByTime[i].Policy[j].TimeValue.Hour * 60 + listPolicyByTime[i].Policy[j].TimeValue.Minute);
                                    price += listPolicyByTime[i].Policy[j].StandardPrice;
                                }
                            }
                        }
                    }
                }
                // No window priced this pass: none ever will
                if (minutesPassed == minutesBefore)
                {
                    // This stops the outer loop when a whole pass adds no minutes, for example
                    // when no window covers the time reached.
                    break;
                }
            }
            return price;

        }
        /// <summary>
        /// When start is not after end, the range is half-open [start, end), so start equal to end
        /// matches nothing. Otherwise the range wraps past midnight: 22:00–06:00 holds 23:30 and
        /// 05:59 but not 06:00.
        /// </summary>
        private bool IsInRange(TimeSpan time, TimeSpan start, TimeSpan end)
        {
            if (start <= end)
            {
                if (time >= start && time < end)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            // The upper edge of the wrapped range is 23:59:59 inclusive, so a time-of-day with
            // fractional seconds past that moment falls outside both checks.
            TimeSpan timeMax = new TimeSpan(23, 59, 59);
            TimeSpan timeMin = new TimeSpan(0, 0, 0);
            if (time >= start && time <= timeMax)
            {
                return true;
            }
            else if (time >= timeMin && time < end)
            {
                return true;
            }
            return false;

        }
        /// <summary>
        /// Runs when a picker changes. It prices the span from now to now plus the chosen hours and
        /// minutes, and stamps the time of that calculation into TimeNow.
        /// </summary>
        private void Combox_Changed_temp(object sender, EventArgs e)
        {
            try
            {
                DateTime PickupTime = DateTime.Now;
                string returnHourValue = "0";
                string returnMinuteValue = "0";
                if (pickerHour.SelectedItem != null)
                {
                    returnHourValue = pickerHour.SelectedItem.ToString();
                }
                if (pickerMinute.SelectedItem != null)
                {
                    returnMinuteValue = pickerMinute.SelectedItem.ToString();
                }
                // Unselected or unparsable picker values count as 0, so a 0 h 0 min span prices to
                // 0.
                int.TryParse(returnMinuteValue, out int minutes);
                int.TryParse(returnHourValue, out int hour);
                viewModel.Amount = CalculateTripCost(viewModel.ListPolicyByTime, PickupTime, PickupTime.AddMinutes(minutes).AddHours(hour));
                viewModel.TimeNow = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Opens the location search page for the pickup, passing -1. DestAddress_Tapped does the
        /// same with 1, and that argument is the only difference between the two handlers.
        /// </summary>
        private async void PickupAddress_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopup());
            isBegining = false;
            SearchLocationPage searchLocationPage = new SearchLocationPage(-1);
            await Application.Current.MainPage.Navigation.PushAsync(searchLocationPage);
            await PopupNavigation.Instance.PopAsync();
        }

        private async void DestAddress_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopup());
            isBegining = false;
            SearchLocationPage searchLocationPage = new SearchLocationPage(1);
            await Application.Current.MainPage.Navigation.PushAsync(searchLocationPage);
            await PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// Keeps only digits and '+', then accepts two forms: a "+84" prefix, or a leading '0' with
        /// exactly 10 digits. Null input makes Regex.Replace throw, and the only caller in this
        /// class checks for empty first.
        /// </summary>
        public bool ValidateVNPhoneNumber(string phoneNumber)
        {
            phoneNumber = Regex.Replace(phoneNumber, @"[^0-9+]", "");

            // Inputs shorter than three characters are rejected here, which keeps the
            // three-character "+84" check and Remove below from running past the end of the
            // string.
            if (phoneNumber.Length < 3)
            {
                return false;
            }

            if (phoneNumber.ElementAt(0) == '+')
            {
                // +84 case
                if (phoneNumber.ElementAt(1) == '8' && phoneNumber.ElementAt(2) == '4')
                {
                    // "+84912345678" becomes "912345678" and then "0912345678", which passes.
                    // "+840912345678" already starts with '0' after the removal, so no second zero
                    // is added.
                    phoneNumber = phoneNumber.Remove(0, 3);

                    if (phoneNumber.Length == 0 || phoneNumber.ElementAt(0) != '0')
                    {
                        phoneNumber = phoneNumber.Insert(0, "0");
                    }

                    // After normalising, the number needs 10 digits and a second digit other than
                    // 0, 1, 2 or 4. This is the same rule as the leading-'0' branch below.
                    if (phoneNumber.Length == 10 && phoneNumber.ElementAt(1) != '0' && phoneNumber.ElementAt(1) != '1' && phoneNumber.ElementAt(1) != '2' && phoneNumber.ElementAt(1) != '4')
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else if (phoneNumber.ElementAt(0) == '0')
            {
                if (phoneNumber.Length == 10)
                {
                    // VN phone number cannot be 0123456789
                    if (phoneNumber.ElementAt(1) == '0' || phoneNumber.ElementAt(1) == '1' || phoneNumber.ElementAt(1) == '2' || phoneNumber.ElementAt(1) == '4')
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Keeps PhoneNotice and the entry border in step with the phone value. An empty value
        /// shows the required notice and an invalid one shows the wrong-format notice, both in red.
        /// A valid value hides the notice and resets the border to gray, the state RentBus_Clicked
        /// requires.
        /// </summary>
        private void ColorEntry_TextChanged_Phone(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(viewModel.CustomerPhone))
            {
                PhoneNotice.IsVisible = true;
                PhoneNotice.Text = AppResource.Required;
                PhoneNotice.TextColor = Color.Red;
                PhoneNumber.Border.Color = Color.Red;
                return;
            }
            if (!ValidateVNPhoneNumber(viewModel.CustomerPhone))
            {
                PhoneNotice.IsVisible = true;
                PhoneNotice.Text = AppResource.WrongFormat;
                PhoneNotice.TextColor = Color.Red;
                PhoneNumber.Border.Color = Color.Red;
                return;
            }
            PhoneNotice.IsVisible = false;
            PhoneNumber.Border.Color = Color.Gray;
        }
    }
}
