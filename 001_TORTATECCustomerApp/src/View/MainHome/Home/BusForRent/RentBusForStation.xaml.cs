/*
 * Code-behind for a bus-rental booking page with one pickup point and a list of stops. It fills
 * the hour and minute pickers for an optional appointment time, lets the user step the date back
 * and forth, and opens map or search pages to set the pickup point and each stop. Location results
 * return through the view model's events and a "Pickup" message, and the view model holds all
 * booking state. The price is rebuilt from the station pricing policies in GlobalParameter
 * whenever the bound label's context changes. The submit handler validates the form, sends the
 * booking, and on success records the trip in GlobalParameter.Instance.CurrentService before
 * opening the bus-finding page.
 */
using Microsoft.AppCenter.Crashes;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Model.Enum;
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.View.MainHome.Map;
using TORTATEC.CustomerApp.ViewModel.MainHome.Home.BusForRent;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.BusForRent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RentBusForStation : ContentPage
    {
        /// <summary>
        /// Date the appointment is built on: it starts at now, the arrow buttons move it one day at
        /// a time, and at booking it is replaced by its date part plus the chosen hour and minute.
        /// </summary>
        DateTime todate;
        /// <summary>
        /// Starts true and is set false once the pickup search page is opened.
        /// </summary>
        private bool isBegining = true;

        public RentBusForStation()
        {
            InitializeComponent();
            // Set after InitializeComponent because named XAML elements such as listview are only
            // assigned when the XAML loads.
            listview.ItemTemplate = CreateAddressItemTemplate();
            InitSetting();
            todate = DateTime.Now;
            // The label shows the day label, a comma, then the date as dd/MM/yyyy.
            timeLabel.Text = string.Format($"{GetDayOfWeekAbbr(todate.DayOfWeek)}, { todate.ToString("dd/MM/yyyy")}");
            hourList.Clear();
            // Offered hours run from the later of 7 and the current hour up to 22, and after half
            // past the current hour is skipped. For example, at 14:45 the list is 15 to 22, at
            // 09:10 it is 9 to 22, and from 22:31 on it is empty.
            int currentHour = 7;
            if (DateTime.Now.Hour > 7)
            {
                currentHour = DateTime.Now.Hour;
            }
            if (DateTime.Now.Minute > 30)
            {
                for (var i = currentHour + 1; i < 23; i++)
                {
                    hourList.Add(i.ToString());
                }
            }
            else
            {
                for (var i = currentHour; i < 23; i++)
                {
                    hourList.Add(i.ToString());
                }
            }
            // The handlers expect the stop's PlaceModel as sender and are detached in the
            // finalizer.
            viewModel.OpenMapPageEvent += OpenMapPage;
            viewModel.OpenSearchLocationPageEvent += OpenSearchLocationPage;

        }

        #region INIT

        private void InitSetting()
        {
            try
            {
                // Any string sent under the "Pickup" message becomes the pickup address, and this
                // page instance is the subscriber.
                MessagingCenter.Instance.Subscribe<string>(this, "Pickup",
                     (sender) =>
                     {
                         viewModel.PickupLocation = sender;
                     });
            }
            catch (Exception e)
            {
                // A failed subscription is only reported to crash tracking, and the page still
                // opens.
                Crashes.TrackError(e);
            }
        }

        private void SelectedHour_Changed(object sender, EventArgs e)
        {
            // The minute list is rebuilt on every hour change, so minutes from an earlier hour
            // never carry over.
            MinuteComboBox.IsEnabled = true;
            minuteList.Clear();
            // The check uses only the clock hour, and todate plays no part. When the chosen hour
            // is the current one, minutes start 15 past now: at 14:20 the list is 35 to 59, and
            // from 14:45 on it is empty.
            if (HourComboBox.SelectedItem?.ToString() == DateTime.Now.Hour.ToString())
            {
                for (var i = DateTime.Now.Minute + 15; i < 60; i++)
                {
                    minuteList.Add(i.ToString());
                }
            }
            else
            {
                for (var i = 0; i < 60; i++)
                {
                    minuteList.Add(i.ToString());
                }
            }
        }

        #region HANDLE VIEWMODEL EVENT

        /// <summary>
        /// Handles a stop's map request: it finds a position for the stop, records which stop is
        /// being edited, then opens MapPage with the stop's address and position.
        /// </summary>
        private async void OpenMapPage(object sender, EventArgs e)
        {
            PlaceModel place = sender as PlaceModel;
            try
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup.LoadingPopup(), true);

                // The stop's stored coordinates are the first guess, and a successful geocode of
                // its address overrides them. A null geocode result leaves them as they are.
                viewModel.StopPosition = new LatLngModel(place.Latitude, place.Longitude);
                if (!string.IsNullOrEmpty(place.PlaceAddress))
                {
                    Model.API.OSRMAPI.ApiVietMapAutoCompleteClass SearchLocationResult = await GlobalParameter.Instance.RestServices.VietMapGeocodePlace(place.PlaceAddress);
                    if (SearchLocationResult != null)
                    {
                        viewModel.StopPosition = new LatLngModel(SearchLocationResult.lat, SearchLocationResult.lng);
                    }
                }
                else
                {
                    // With no address, the device's current location is used. On failure the popup
                    // is closed, the message is shown, and no map opens.
                    OperationResult locationResult = await GlobalParameter.Instance.LocalServices.GetCurrentLocation();
                    if (locationResult.Error != ErrorCode.NoError)
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                        GlobalParameter.Instance.LocalServices.DisplayMessageBox(TORTATEC.CustomerApp.Resources.AppResource.Notification, locationResult.Message);
                        return;
                    }
                    else
                    {
                        if (locationResult.DataSample is Xamarin.Essentials.Location currentLocation)
                        {
                            viewModel.StopPosition = new LatLngModel(currentLocation.Latitude, currentLocation.Longitude);
                        }
                        else
                        {
                            // If the location result carries no Location, the position falls back
                            // to 0,0.
                            viewModel.StopPosition = new LatLngModel(0, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions during the lookup are only logged, and the map page still opens with
                // whatever StopPosition holds.
                Crashes.TrackError(ex);
            }
            // The stop's index within StopList is kept in the view model next to StopPosition.
            viewModel.Stop_Station_Numb = viewModel.StopList.IndexOf(place);
            await Application.Current.MainPage.Navigation.PushAsync(new MapPage(place.PlaceAddress, viewModel.StopPosition, true));
            // MapPage may have closed every popup already
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Records the stop's index in StopList and opens the search page for it, but only when the
        /// sender is a PlaceModel.
        /// </summary>
        private async void OpenSearchLocationPage(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup.LoadingPopup(), true);

            PlaceModel place = sender as PlaceModel;
            if (place != null)
            {
                viewModel.Stop_Station_Numb = viewModel.StopList.IndexOf(place);
                // The search page gets 1 here, while the pickup search passes -1.
                await Application.Current.MainPage.Navigation.PushAsync(new SearchLocationPage(1));
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
        }
        #endregion

        #endregion

        #region COMMAND

        /// <summary>
        /// Refreshes three pricing policy lists before leaving the page. Each request has its own
        /// try block, so one failing request does not stop the others, and a list is replaced only
        /// when its request reports NoError.
        /// </summary>
        private async void BackButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                OperationResult result = await viewModel.GetPricePolicyByTime();
                if (result.Error == ErrorCode.NoError)
                {
                    var tempListPolicy = new List<ResponseItemPricePolicyItemByTimeModel>();
                    // Both the by-time and the stop-station requests cast their payload to the
                    // by-time response model.
                    tempListPolicy.AddRange((result.DataSample as ResponsePricePolicyByTimeModel).ItemPricePolicy);
                    if (tempListPolicy != null)
                    {
                        GlobalParameter.Instance.ListPolicyByTime = tempListPolicy;
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            try
            {
                OperationResult result = await viewModel.GetPricePolicyByStopStation();
                if (result.Error == ErrorCode.NoError)
                {
                    var tempListPolicy = new List<ResponseItemPricePolicyItemByTimeModel>();
                    tempListPolicy.AddRange((result.DataSample as ResponsePricePolicyByTimeModel).ItemPricePolicy);
                    if (tempListPolicy != null)
                    {
                        GlobalParameter.Instance.ListPolicyByStation = tempListPolicy;
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            try
            {
                OperationResult result = await viewModel.GetPricePolicyByMultipleRegions();
                if (result.Error == ErrorCode.NoError)
                {
                    var tempListPolicy = new List<ResponseItemPricePolicyItemByMultipleRegionModel>();
                    tempListPolicy.AddRange((result.DataSample as ResponsePricePolicyByMultipleRegionModel).ItemPricePolicy);
                    if (tempListPolicy != null)
                    {
                        GlobalParameter.Instance.ListPolicyByMultipleRegions = tempListPolicy;
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            // The station list is broadcast under "Reload" after all three requests finish,
            // whether or not they succeeded, and only then is the page popped.
            MessagingCenter.Send(GlobalParameter.Instance.ListPolicyByStation, "Reload");

            await Application.Current.MainPage.Navigation.PopAsync();
        }

        /// <summary>
        /// Validates the form in a fixed order and shows only the first problem found, then builds
        /// and submits the booking.
        /// </summary>
        private async void RentBus_Clicked(object sender, EventArgs e)
        {
            // Each validation failure below pops this popup before showing its message.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup.LoadingPopup(), true);

            #region Check valid

            if (string.IsNullOrEmpty(viewModel.CustomerName))
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(TORTATEC.CustomerApp.Resources.AppResource.Notification, TORTATEC.CustomerApp.Resources.AppResource.FullNameCannotBeEmpty);
                return;
            }

            // Check valid phone number
            if (string.IsNullOrEmpty(viewModel.CustomerPhone))
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(TORTATEC.CustomerApp.Resources.AppResource.Notification, TORTATEC.CustomerApp.Resources.AppResource.PhoneNumberCannotBeEmpty);
                return;
            }

            // Phone format is judged by the phone field's border colour, and red counts as
            // invalid.
            if (PhoneNumber.Border.Color == Color.Red)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(TORTATEC.CustomerApp.Resources.AppResource.Notification, TORTATEC.CustomerApp.Resources.AppResource.PhoneNumberIsInWrongFormat);
                return;
            }

            if (string.IsNullOrEmpty(viewModel.PickupLocation))
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(TORTATEC.CustomerApp.Resources.AppResource.Notification, TORTATEC.CustomerApp.Resources.AppResource.YouHaveNotEnteredAPickupLocation);
                return;
            }

            // Stops with an empty address are dropped, and only the remaining ones are sent and
            // checked.
            var realStopList = viewModel.StopList.Where(x => !string.IsNullOrEmpty(x.PlaceAddress)).ToList();

            if (realStopList.Count == 0)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(TORTATEC.CustomerApp.Resources.AppResource.Notification, TORTATEC.CustomerApp.Resources.AppResource.PleaseEnterAtLeastOneStop);
                return;
            }

            // Booking is refused when the view model reports that no pricing policy applies.
            if (!viewModel.IsExistInPolicy)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(TORTATEC.CustomerApp.Resources.AppResource.Notification, TORTATEC.CustomerApp.Resources.AppResource.DoesNotHaveAPricingPolicyConfigured);
                return;
            }

            // Hour and minute are required only when the appointment checkbox is ticked, and a
            // null IsChecked counts as unticked.
            if (sfcheckbox.IsChecked.GetValueOrDefault() && (HourComboBox.SelectedItem == null || MinuteComboBox.SelectedItem == null))
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(TORTATEC.CustomerApp.Resources.AppResource.Notification, TORTATEC.CustomerApp.Resources.AppResource.YouHaveNotSelectedAnEstimatedTime);
                return;
            }
            #endregion

            try
            {
                // The Locations list starts with the pickup point, and the stops are appended
                // after it in StopList order.
                var model = new ApiBookingTripModel
                {
                    ServiceType = ApiServiceType.BusForRentStopStation,
                    PassengerInfo = new ApiPassengerModel
                    {
                        PassengerOid = GlobalParameter.Instance.UserProfile.Oid,
                        UserName = viewModel.CustomerName,
                        ContactPhone = viewModel.CustomerPhone
                    },
                    Locations = new List<LocationApiModel>
                    {
                        new LocationApiModel
                        {
                            Address = viewModel.PickupLocation,
                            AddressLat = viewModel.PickupPosition.Lat,
                            AddressLng = viewModel.PickupPosition.Lng,
                            RegionOid = viewModel.PickupPositionRegionOid,
                        }
                    },
                    Timer = false,
                    Price = viewModel.Amount,
                    Promotion = "",
                    CustomerNote = viewModel.CustomerNote,
                };
                // The appointment time is the date part of todate plus the picked hour and minute,
                // so hour 14 and minute 35 give that day at 14:35. A value that fails to parse
                // counts as 0. todate itself is overwritten, so a retry keeps the same day.
                if (sfcheckbox.IsChecked.GetValueOrDefault())
                {
                    int.TryParse(HourComboBox.SelectedItem.ToString(), out int hourSelect);
                    int.TryParse(MinuteComboBox.SelectedItem.ToString(), out int minuteSelect);
                    todate = todate.Date.AddHours(hourSelect).AddMinutes(minuteSelect);
                    model.AppointmentTime = todate;
                }
                // Every stop gets the same StopPositionRegionOid.
                foreach (var item in realStopList)
                {
                    model.Locations.Add(new LocationApiModel
                    {
                        Address = item.PlaceAddress,
                        AddressLat = item.Latitude,
                        AddressLng = item.Longitude,
                        RegionOid = viewModel.StopPositionRegionOid,
                    });
                }
                // The four outcomes are handled separately: unauthorized, success, unfinished
                // trip, and any other error, which shows the server message.
                OperationResult result = await GlobalParameter.Instance.RestServices.BookingTrip(model);
                if (result.Error == ErrorCode.UnauthorizedError)
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(TORTATEC.CustomerApp.Resources.AppResource.Notification, TORTATEC.CustomerApp.Resources.AppResource.PleaseLogInToContinue);
                }
                else if (result.Error == ErrorCode.NoError)
                {
                    // The returned data is parsed as the new service's Guid.
                    Guid.TryParse(result.DataSample.ToString(), out Guid serviceOid);
                    // The type and state are set first, then the origin, destination and stations,
                    // so CurrentService is fully filled before HasOrder is sent.
                    GlobalParameter.Instance.CurrentService.ServiceType = ServiceType.RentBusForStopPoint;
                    GlobalParameter.Instance.CurrentService.ServiceState = ServiceState.WaitForDriver;
                    GlobalParameter.Instance.CurrentService.ServiceOid = serviceOid.ToString();

                    GlobalParameter.Instance.CurrentService.Data.OriginPlace.Latitude = viewModel.PickupPosition.Lat;
                    GlobalParameter.Instance.CurrentService.Data.OriginPlace.Longitude = viewModel.PickupPosition.Lng;
                    // The destination is the first non-empty stop, while ListStation copies the
                    // whole StopList, empty entries included.
                    GlobalParameter.Instance.CurrentService.Data.DestinationPlace.Latitude = realStopList[0].Latitude;
                    GlobalParameter.Instance.CurrentService.Data.DestinationPlace.Longitude = realStopList[0].Longitude;
                    GlobalParameter.Instance.CurrentService.Data.ListStation = new List<PlaceModel>(viewModel.StopList);
                    MessagingCenter.Instance.Send(string.Empty, "HasOrder");

                    FindBusPage findBusPage = new FindBusPage();
                    // The popup is popped only after FindBusPage has been pushed.
                    await Application.Current.MainPage.Navigation.PushAsync(findBusPage);
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    return;
                }
                else if (result.Error == GlobalError.Trip_Not_Complete)
                {
                    // For an unfinished trip, the popup is popped and the error shown only if a
                    // popup is still open. The SignalR service's new-passenger-caller event is
                    // raised either way.
                    if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                        GlobalParameter.Instance.LocalServices.DisplayMessageBox(TORTATEC.CustomerApp.Resources.AppResource.Error, result.Message);
                    }
                    GlobalParameter.Instance.SignalRServices.RaiseNewPassengerCallerEvent();
                }
                else
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(TORTATEC.CustomerApp.Resources.AppResource.Error, result.Message);
                }
            }
            catch (Exception ex)
            {
                // The popup is popped and a generic error shown only when one is still open, and
                // the exception is always logged.
                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(TORTATEC.CustomerApp.Resources.AppResource.Error, TORTATEC.CustomerApp.Resources.AppResource.Unknown);
                }
                Crashes.TrackError(ex);
            }
        }
        #endregion

        #region HANDLE EVENT

        /// <summary>
        /// Maps each DayOfWeek to the short label shown before the date, and an undefined enum
        /// value gives an empty string.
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
        /// The date arrows move todate by whole days with no bound in either direction and refresh
        /// the label. The hour list is not rebuilt.
        /// </summary>
        private void PreviousDate_Clicked(object sender, EventArgs e)
        {
            todate = todate.AddDays(-1);
            timeLabel.Text = string.Format($"{GetDayOfWeekAbbr(todate.DayOfWeek)}, { todate.ToString("dd/MM/yyyy")}");
        }

        private void ForwardDate_Clicked(object sender, EventArgs e)
        {
            todate = todate.AddDays(1);
            timeLabel.Text = string.Format($"{GetDayOfWeekAbbr(todate.DayOfWeek)}, { todate.ToString("dd/MM/yyyy")}");
        }

        /// <summary>
        /// Applies the flat 30000 deduction at most once, and only when IsPickPromo is false and
        /// Amount, truncated to an int, is at least 98000. The pickup address is checked first, and
        /// the stops are searched only if it did not match. For example, Amount 120000 with a
        /// matching stop becomes 90000 and IsPickPromo turns true.
        /// </summary>
        private void PromotionSelection_Clicked(object sender, EventArgs e)
        {
            if (!viewModel.IsPickPromo && (int)viewModel.Amount >= 98000)
            {
                // An address matches when it contains both "121" and "Example Street" anywhere,
                // compared case-sensitively.
                if (!string.IsNullOrEmpty(viewModel.PickupLocation)
                    && viewModel.PickupLocation.Contains("121")
                    && viewModel.PickupLocation.Contains("Example Street"))
                {
                    viewModel.IsSetTimer = true;
                    viewModel.Amount = viewModel.Amount - 30000;
                    viewModel.IsPickPromo = true;
                }
                // The IsPickPromo check stops the stop search from applying a second deduction
                // after the pickup address already matched.
                if (!viewModel.IsPickPromo && viewModel.StopList != null && viewModel.StopList.Count() > 0)
                {
                    bool hasPromoAddress = false;
                    for (int i = 0; i < viewModel.StopList.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(viewModel.StopList[i].PlaceAddress)
                            && viewModel.StopList[i].PlaceAddress.Contains("121")
                            && viewModel.StopList[i].PlaceAddress.Contains("Example Street"))
                        {
                            hasPromoAddress = true;
                            break;
                        }
                    }
                    if (hasPromoAddress)
                    {
                        viewModel.IsSetTimer = true;
                        viewModel.Amount = viewModel.Amount - 30000;
                        viewModel.IsPickPromo = true;
                    }
                }
            }
        }

        /// <summary>
        /// Does the same lookup as OpenMapPage but for the pickup: it geocodes the typed address,
        /// or else uses the device location with a 0,0 fallback, then opens MapPage with the pickup
        /// address and position.
        /// </summary>
        private async void PickupArrowButton_Clicked(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup.LoadingPopup(), true);
            try
            {
                if (!string.IsNullOrEmpty(viewModel.PickupLocation))
                {
                    // A null geocode result leaves PickupPosition unchanged.
                    Model.API.OSRMAPI.ApiVietMapAutoCompleteClass SearchLocationResult = await GlobalParameter.Instance.RestServices.VietMapGeocodePlace(viewModel.PickupLocation);
                    if (SearchLocationResult != null)
                    {
                        viewModel.PickupPosition = new LatLngModel(SearchLocationResult.lat, SearchLocationResult.lng);
                    }
                }
                else
                {
                    OperationResult locationResult = await GlobalParameter.Instance.LocalServices.GetCurrentLocation();
                    if (locationResult.Error != ErrorCode.NoError)
                    {
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                        GlobalParameter.Instance.LocalServices.DisplayMessageBox(TORTATEC.CustomerApp.Resources.AppResource.Notification, locationResult.Message);
                        return;
                    }
                    else
                    {
                        if (locationResult.DataSample is Xamarin.Essentials.Location currentLocation)
                        {
                            viewModel.PickupPosition = new LatLngModel(currentLocation.Latitude, currentLocation.Longitude);
                        }
                        else
                        {
                            viewModel.PickupPosition = new LatLngModel(0, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            await Application.Current.MainPage.Navigation.PushAsync(new MapPage(viewModel.PickupLocation, viewModel.PickupPosition));
            // MapPage may have closed every popup already
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// The loading popup is popped only after the search page has been pushed.
        /// </summary>
        private async void PickupAddress_Tapped(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Popup.LoadingPopup(), true);
            isBegining = false;
            SearchLocationPage searchLocationView = new SearchLocationPage(-1);
            await Application.Current.MainPage.Navigation.PushAsync(searchLocationView);
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Recomputes the price whenever this label's binding context changes.
        /// </summary>
        private void Label_BindingContextChanged(object sender, EventArgs e)
        {
            CalculatePrice();
        }

        /// <summary>
        /// The finalizer detaches the view-model event handlers and runs only when the page object
        /// is collected.
        /// </summary>
        ~RentBusForStation()
        {
            viewModel.OpenMapPageEvent -= OpenMapPage;
            viewModel.OpenSearchLocationPageEvent -= OpenSearchLocationPage;
        }

        #endregion

        #region METHOD

        /// <summary>
        /// Rebuilds Amount from zero using the station policy list. The policy whose time window
        /// contains the current time of day is chosen, and when several match, the last one in the
        /// list wins.
        /// </summary>
        private void CalculatePrice()
        {
            try
            {
                viewModel.Amount = 0;
                var realStopList = viewModel.StopList.Where(x => !string.IsNullOrEmpty(x.PlaceAddress)).ToList();

                ResponseItemPricePolicyItemByTimeModel appliedPolicy = null;
                foreach (var policyTime in GlobalParameter.Instance.ListPolicyByStation)
                {
                    TimeSpan policyStartTime = policyTime.StartTime.TimeOfDay;
                    TimeSpan policyEndTime = policyTime.EndTime.TimeOfDay;
                    TimeSpan timeNow = DateTime.Now.TimeOfDay;
                    // An end time of midnight counts as end of day, so a window from 18:00 to
                    // 00:00 covers 18:00 to 24:00. Both bounds are inclusive.
                    if (policyEndTime == new TimeSpan(0, 0, 0))
                    {
                        policyEndTime = new TimeSpan(24, 0, 0);
                    }
                    if (timeNow >= policyStartTime && timeNow <= policyEndTime)
                    {
                        appliedPolicy = policyTime;
                    }
                }
                // With no matching policy, Amount stays 0.
                if (appliedPolicy != null)
                {                    
                    // Policy holds one price per stop in order. With more stops than entries, each
                    // extra stop pays the last entry's price, so prices 100, 80 and 60 with five
                    // stops give 100+80+60 plus 2×60, which is 360. With fewer stops only the
                    // first entries are summed, so two stops give 180.
                    if (appliedPolicy.Policy.Count < realStopList.Count)
                    {
                        int unchangedPolicyNumb = realStopList.Count - appliedPolicy.Policy.Count;
                        double pricePerStation = appliedPolicy.Policy.Last().StandardPrice * unchangedPolicyNumb;
                        for (int i = 0; i < realStopList.Count - unchangedPolicyNumb; i++)
                        {
                            viewModel.Amount += appliedPolicy.Policy[i].StandardPrice;
                        }
                        viewModel.Amount += pricePerStation;
                    }
                    else if (appliedPolicy.Policy.Count > realStopList.Count)
                    {
                        for (int i = 0; i < realStopList.Count; i++)
                        {
                            viewModel.Amount += appliedPolicy.Policy[i].StandardPrice;
                        }
                    }
                    else if (appliedPolicy.Policy.Count == realStopList.Count)
                    {
                        foreach (var policyStation in appliedPolicy.Policy)
                        {
                            viewModel.Amount += policyStation.StandardPrice;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error leaves Amount at whatever had been summed so far and is only logged.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Normalises the number to a form starting with 0 and accepts it only when it has exactly
        /// ten digits and its second digit is not 0, 1, 2 or 4.
        /// </summary>
        public bool ValidateVNPhoneNumber(string phoneNumber)
        {

            //Clean spaces, dashes, dots and parentheses
            phoneNumber = Regex.Replace(phoneNumber, "[^0-9+]", "");

            // Input that is empty after cleaning, such as one made only of punctuation, is
            // rejected.
            if (phoneNumber.Length == 0)
            {
                return false;
            }

            // A leading + passes only when followed by 84, which is replaced by a leading 0. For
            // example, "+84 912 345 678" cleans to "+84912345678", becomes "0912345678", has ten
            // digits and second digit 9, and so passes.
            if (phoneNumber.ElementAt(0) == '+')
            {
                //Remove +84 and if 0 is not present, add 0.
                if (phoneNumber.Length >= 3 && (phoneNumber.ElementAt(1) == '8' && phoneNumber.ElementAt(2) == '4'))
                {
                    phoneNumber = phoneNumber.Remove(0, 3);
                    // A 0 already after 84 is kept rather than doubled, so "+840912345678" also
                    // gives "0912345678".
                    if (phoneNumber.Length == 0 || phoneNumber.ElementAt(0) != '0')
                    {
                        phoneNumber = phoneNumber.Insert(0, "0");
                    }
                    if (phoneNumber.Length == 10 && (phoneNumber.ElementAt(1) != '0') && (phoneNumber.ElementAt(1) != '1') && (phoneNumber.ElementAt(1) != '2') && (phoneNumber.ElementAt(1) != '4'))
                    {
                        return true;
                    }
                    return false;

                }
                return false;
            }

            else if (phoneNumber.ElementAt(0) == '0')
            {
                // Numbers starting with 0 must be exactly ten digits, and any other first
                // character fails.
                if (phoneNumber.Length == 10)
                {
                    //Mobile
                    if ((phoneNumber.ElementAt(1) != '0') && (phoneNumber.ElementAt(1) != '1') && (phoneNumber.ElementAt(1) != '2') && (phoneNumber.ElementAt(1) != '4'))
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }
        #endregion
    }
}
