/*
 * Holds the helpers pages reach through GlobalParameter.Instance.LocalServices. Popups are pushed
 * on the UI thread. Location and score results come back through OperationResult or
 * MessagingCenter rather than exceptions. Order helpers rewrite the shared CurrentService. The
 * driver-search timer uses a generation counter: each start or stop bumps it, and a pending timer
 * warns only if nothing bumped it since.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Rg.Plugins.Popup.Services;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Model.Enum;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Services;
using TORTATEC.CustomerApp.View.Popup;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace TORTATEC.CustomerApp.Utilities
{
    // Helpers shared by the pages: messages, the phone's position, the current order, the score.
    public class LocalServices
    {
        /// <summary>
        /// Generation number of the latest start or stop of the driver search. Each timer compares
        /// its captured copy with this value to tell whether it is stale.
        /// </summary>
        private int findDriverTimer;

        public void DisplayMessageBox(string title, string message)
        {
            // Popups must be pushed on the UI thread, so callers on background threads can use
            // this as well. A failure is logged to App Center and otherwise swallowed.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var popup = new SingleNotificationPopup();
                    popup.DisplayMessage(title, message);
                    await PopupNavigation.Instance.PushAsync(popup);
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            });
        }

        // Error 0 and DataSample = the Location, or a GlobalError code with the message to show.
        public async Task<OperationResult> GetCurrentLocation()
        {
            OperationResult result = new OperationResult();
            try
            {
                // With no platform implementation registered, gps is null and the check is
                // skipped, not treated as off.
                IGpsService gps = DependencyService.Get<IGpsService>();
                if (gps != null && !gps.CheckingGps())
                {
                    result.Error = GlobalError.GPS_Not_Turn_On;
                    result.Message = AppResource.ThisDeviceHasNotTurnedOnThePosition;
                    return result;
                }
                // The cached fix answers fastest. Only when none exists is a fresh medium-accuracy
                // fix requested, waiting at most 10 seconds.
                Location location = await Geolocation.GetLastKnownLocationAsync();
                if (location == null)
                {
                    location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10)));
                }
                if (location == null)
                {
                    result.Error = GlobalError.Dont_Have_Location;
                    result.Message = AppResource.TheApplicationHasNoPositionAccess;
                }
                else
                {
                    result.DataSample = location;
                }
            }
            catch (FeatureNotSupportedException)
            {
                // Each Xamarin.Essentials failure maps to its GlobalError code and a localised
                // text, so callers can show Message directly.
                result.Error = GlobalError.Dont_Support_Location;
                result.Message = AppResource.TheDeviceDoesNotSupportLocationRetrieval;
            }
            catch (FeatureNotEnabledException)
            {
                result.Error = GlobalError.GPS_Not_Turn_On;
                result.Message = AppResource.ThisDeviceHasNotTurnedOnThePosition;
            }
            catch (PermissionException)
            {
                result.Error = GlobalError.Dont_Have_Location;
                result.Message = AppResource.TheApplicationHasNoPositionAccess;
            }
            catch (Exception ex)
            {
                // Anything else is logged and reported as Unknown with the raw exception text.
                Crashes.TrackError(ex);
                result.Error = GlobalError.Unknown;
                result.Message = ex.Message;
            }
            return result;
        }

        // The server's current trip becomes GlobalParameter.Instance.CurrentService.
        public void ParseToLocalService(ApiCurrentTripInfor trip)
        {
            // A fresh object is filled and assigned at the end, so the shared value changes in one
            // step rather than field by field.
            CurrentUserService service = new CurrentUserService();
            service.ServiceOid = trip.SalesOrderOid;
            switch (trip.ServiceType)
            {
                case OperationalSalesOrderServiceType.TaxiByHour:
                    service.ServiceType = ServiceType.RentBusForTime;
                    break;
                case OperationalSalesOrderServiceType.TaxiByPickupPoint:
                    service.ServiceType = ServiceType.RentBusForStopPoint;
                    break;
            }
            // Obsolete, and any status without a case, leaves ServiceState at the new object's
            // default.
            switch (trip.Status)
            {
                case SalesOrderStatusEnum.New:
                    service.ServiceState = ServiceState.WaitForDriver;
                    break;
                case SalesOrderStatusEnum.Accepted:
                    service.ServiceState = ServiceState.DriverFound;
                    break;
                case SalesOrderStatusEnum.DriverArrived:
                    service.ServiceState = ServiceState.DriverArrived;
                    break;
                case SalesOrderStatusEnum.OnTrip:
                    service.ServiceState = ServiceState.OnTrip;
                    break;
                case SalesOrderStatusEnum.AtStopPoint:
                    service.ServiceState = ServiceState.ReachStopPoint;
                    break;
                case SalesOrderStatusEnum.Completed:
                    service.ServiceState = ServiceState.Success;
                    break;
                case SalesOrderStatusEnum.Paid:
                    service.ServiceState = ServiceState.Paid;
                    break;
                case SalesOrderStatusEnum.Rejected:
                    service.ServiceState = ServiceState.Reject;
                    break;
            }
            if (trip.PassengerInfo != null)
            {
                service.Data.CustomerName = trip.PassengerInfo.UserName;
                service.Data.CustomerPhone = trip.PassengerInfo.ContactPhone;
            }
            service.Data.EstimateTime = trip.Estimate;
            service.Data.DriverOid = trip.DriverOid;
            service.Data.DriverName = trip.DriverName;
            service.Data.DriverContactPhone = trip.DriverPhone;
            service.Data.DriverAvatarUrl = trip.DriverAvatarUrl;
            service.Data.VehiclePlateNumber = trip.LicensePlateNumber;
            // Stops are sorted by Order. The first becomes the origin and the last the
            // destination. For stops A, B, C, ListStation holds B and C, since only the first is
            // skipped. With a single stop, origin and destination are the same place and
            // ListStation is empty.
            if (trip.Locations != null && trip.Locations.Count > 0)
            {
                List<PlaceModel> places = trip.Locations.OrderBy(l => l.Order).Select(l => new PlaceModel
                {
                    PlaceName = l.LocationName,
                    PlaceAddress = l.Address,
                    Latitude = l.AddressLat,
                    Longitude = l.AddressLng,
                    ListRegionOid = l.ListRegionOid
                }).ToList();
                service.Data.OriginPlace = places[0];
                service.Data.DestinationPlace = places[places.Count - 1];
                service.Data.ListStation = places.Skip(1).ToList();
            }
            GlobalParameter.Instance.CurrentService = service;
        }

        public void ResetUserService()
        {
            // Also broadcasts "IdleState" with an empty string as sender, so subscribers
            // registered with a string sender hear it.
            GlobalParameter.Instance.CurrentService = new CurrentUserService();
            MessagingCenter.Instance.Send(string.Empty, "IdleState");
        }

        // Sends "ScoreUpdated" with the server's score, or -9999 when it could not be read.
        public async void UpdateUserScore()
        {
            int score = -9999;
            try
            {
                var result = await GlobalParameter.Instance.RestServices.MyScore();
                if (result.Error == ErrorCode.NoError && result.DataSample != null)
                {
                    // Int32.Parse throws on non-numeric data; the catch logs it and the -9999
                    // marker is sent.
                    score = Int32.Parse(result.DataSample.ToString());
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            // Sent on every path. Because the method is async void, callers cannot await it and
            // learn the score only through this message.
            MessagingCenter.Send<string, int>(string.Empty, "ScoreUpdated", score);
        }

        // Tells the customer the drivers are busy when no driver took the order in time.
        public void StartFindDriverTimer()
        {
            // Example: a start takes generation 1. A stop then makes it 2, so the timer holding 1
            // stays silent. A second start before the first fires also makes the first stale.
            int timer = ++findDriverTimer;
            // Device.StartTimer runs the callback on the UI thread. Returning false below makes it
            // fire only once, after five minutes.
            Device.StartTimer(TimeSpan.FromMinutes(5), () =>
            {
                // Warns only if this is still the latest start and the shared order is still
                // waiting for a driver.
                if (timer == findDriverTimer && GlobalParameter.Instance.CurrentService.ServiceState == ServiceState.WaitForDriver)
                {
                    DisplayMessageBox(AppResource.Notification, AppResource.DriversAreBusy);
                }
                return false;
            });
        }

        public void StopFindDriverTimer()
        {
            // Nothing is cancelled here: bumping the generation makes the pending timer find its
            // number out of date.
            findDriverTimer++;
        }

        // Decodes an encoded polyline (Google / VietMap format).
        public List<Position> FnDecodePolylinePoints(string encoded)
        {
            // Each point is a pair of signed deltas, latitude then longitude, added to running
            // totals kept in units of 1e-5 degrees, so a total of 3850000 becomes 38.5. An empty
            // string gives an empty list and null throws. A string cut off in the middle of a
            // value throws IndexOutOfRangeException when NextValue reads past its end.
            List<Position> points = new List<Position>();
            int index = 0, lat = 0, lng = 0;
            while (index < encoded.Length)
            {
                lat += NextValue(encoded, ref index);
                lng += NextValue(encoded, ref index);
                points.Add(new Position(lat / 1E5, lng / 1E5));
            }
            return points;
        }

        private static int NextValue(string encoded, ref int index)
        {
            int result = 0, shift = 0, b;
            do
            {
                // Each character carries 5 bits once 63 is subtracted. The 0x20 bit, when set,
                // says another chunk follows; the lowest bits come first.
                b = encoded[index++] - 63;
                result |= (b & 0x1f) << shift;
                shift += 5;
            } while (b >= 0x20);
            // The lowest bit holds the sign. Result 5 (binary 101) gives ~2 = -3, while result 4
            // gives 2.
            return (result & 1) != 0 ? ~(result >> 1) : result >> 1;
        }
    }
}
