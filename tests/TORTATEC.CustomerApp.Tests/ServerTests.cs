/*
 * Calls the app's RestService against the test server and checks the values callers read back.
 * NewAccount registers an account, fetches the confirmation code from the server's operator route,
 * confirms it, logs in and registers the token on the shared client, so later calls in the same
 * test act as that account. The account and booking tests chain their calls in order, each step
 * relying on the state the previous one left on the server. The booking test clears the token at
 * its end. The public data test makes no login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Model.Enum;
using TORTATEC.CustomerApp.Services;
using TORTATEC.CustomerApp.Utilities;
using Xamarin.Forms.GoogleMaps;
using Xunit;

namespace TORTATEC.CustomerApp.Tests
{
    // Issue 5: the app's own RestService against the server stand-in; the asserts are on what the callers read.
    [Collection("app")]
    public class ServerTests
    {
        readonly ServerFixture server;

        public ServerTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Every access returns the client held by GlobalParameter.Instance, so the token
        /// registered in NewAccount applies to the calls the test makes next.
        /// </summary>
        static RestService Rest => GlobalParameter.Instance.RestServices;

        // Register, confirm the code the "SMS" carried, log in; the client then carries the token.
        async Task<string> NewAccount(string phone, string password)
        {
            var register = new ApiRequestRegister { FullName = "Tran Thi Hoa", LoginPhoneNumber = phone, ContactEmail = "hoa@example.com", Password = password, ConfirmPassword = password };
            Assert.Equal(0, (await Rest.Register(register)).Error);
            // A wrong code is sent first and must give error 15, which shows that confirmation
            // depends on the code and not just on the request.
            Assert.Equal(15, (await Rest.RequestConfirmRegisterOTP(new ApiRequestConfirmRegisterOTP { LoginPhoneNumber = phone, OTP = "000000x" })).Error);
            // The code is fetched by GET (post: false) from the server's operator route and read
            // from Data.Code of the returned JSON.
            string otp = (string)JObject.Parse(server.Operator("otp?phone=" + phone, post: false))["Data"]["Code"];
            Assert.Equal(0, (await Rest.RequestConfirmRegisterOTP(new ApiRequestConfirmRegisterOTP { LoginPhoneNumber = phone, OTP = otp })).Error);
            var login = await Rest.Login(new ApiLogin { LoginPhoneNumber = phone, Password = password });
            string token = ((ApiLogin)login.DataSample).Token;
            Assert.False(string.IsNullOrEmpty(token));
            // Without this registration the Profile, booking and history calls made afterwards
            // would not carry the account's token.
            Rest.RegisterClientToken(token);
            return token;
        }

        [Fact]
        public async Task AccountFlowRegisterLoginProfilePasswordDelete()
        {
            // Each test uses its own phone number, ending 501 or 502, so the accounts do not clash
            // on the shared server.
            const string phone = "0987000501";
            await NewAccount(phone, "secret1");

            var wrong = await Rest.Login(new ApiLogin { LoginPhoneNumber = phone, Password = "nope00" });
            Assert.Equal((10, "Mật khẩu không đúng"), (wrong.Error, wrong.Message));

            var profile = (ApiProfile)(await Rest.Profile()).DataSample;
            Assert.Equal(("Tran Thi Hoa", phone), (profile.FullName, profile.ContactPhoneNumber));
            Assert.True(Guid.TryParse(profile.Oid, out _));

            // An empty full name must be refused with a non-zero error before a valid name and
            // gender are saved and then read back unchanged.
            profile.FullName = "";
            Assert.NotEqual(0, (await Rest.UpdateProfile(profile)).Error);
            profile.FullName = "Tran Thi Hoa Mai";
            profile.Gender = 2;
            Assert.Equal(0, (await Rest.UpdateProfile(profile)).Error);
            var saved = (ApiProfile)(await Rest.Profile()).DataSample;
            Assert.Equal(("Tran Thi Hoa Mai", 2), (saved.FullName, saved.Gender));

            // The old password is checked: a wrong one gives 10, the same error a wrong login
            // password gives, and after the change only the new password logs in.
            Assert.Equal(10, (await Rest.ChangePasswordWithoutOTP(new ApiPassword { OldPassword = "wrong1", NewPassword = "secret2", ConfirmNewPassword = "secret2" })).Error);
            Assert.Equal(0, (await Rest.ChangePasswordWithoutOTP(new ApiPassword { OldPassword = "secret1", NewPassword = "secret2", ConfirmNewPassword = "secret2" })).Error);
            Assert.Equal(10, (await Rest.Login(new ApiLogin { LoginPhoneNumber = phone, Password = "secret1" })).Error);
            Assert.Equal(0, (await Rest.Login(new ApiLogin { LoginPhoneNumber = phone, Password = "secret2" })).Error);

            // Deletion also needs the current password; afterwards the still-registered token gets
            // 301 from Profile, and logging in gives 11, which differs from the wrong-password
            // error.
            Assert.NotEqual(0, (await Rest.DeleteMe("secret1")).Error);
            Assert.Equal(0, (await Rest.DeleteMe("secret2")).Error);
            Assert.Equal(301, (await Rest.Profile()).Error);
            Assert.Equal(11, (await Rest.Login(new ApiLogin { LoginPhoneNumber = phone, Password = "secret2" })).Error);
        }

        [Fact]
        public async Task BookingFlowBookCurrentCancelHistory()
        {
            await NewAccount("0987000502", "secret1");
            // A new account starts with a score of 0 and no current trip, which is error 30.
            Assert.Equal(0, int.Parse((await Rest.MyScore()).DataSample.ToString()));
            Assert.Equal(30, (await Rest.GetCurrentTripInfor()).Error);

            var booking = new ApiBookingTripModel
            {
                ServiceType = 70, Estimate = new TimeSpan(2, 0, 0), Price = 420000,
                PassengerInfo = new ApiPassengerModel { UserName = "Tran Thi Hoa", ContactPhone = "0987000502" },
                Locations = new List<LocationApiModel> { new LocationApiModel { Address = "Chợ Bến Thành", AddressLat = 10.7725, AddressLng = 106.6980, RegionOid = "4e610000-0000-4000-8000-000000000001" } }
            };
            var booked = await Rest.BookingTrip(booking);
            Assert.Equal(0, booked.Error);
            // The booking returns the new order's Oid as text; it must parse to a non-empty Guid,
            // which the later checks compare against.
            Assert.True(Guid.TryParse(booked.DataSample.ToString(), out Guid oid) && oid != Guid.Empty);
            // An identical second booking while the first is still open is refused with 130.
            Assert.Equal(130, (await Rest.BookingTrip(booking)).Error);

            var current = await Rest.GetCurrentTripInfor();
            // The current trip arrives as JSON text; ServiceType 70 sent in the booking comes back
            // as TaxiByHour, with status New and the two-hour estimate.
            var trip = JsonConvert.DeserializeObject<ApiCurrentTripInfor>(current.DataSample.ToString());
            Assert.Equal((0, oid.ToString()), (current.Error, trip.SalesOrderOid));
            Assert.Equal((OperationalSalesOrderServiceType.TaxiByHour, SalesOrderStatusEnum.New, TimeSpan.FromHours(2)), (trip.ServiceType, trip.Status, trip.Estimate));
            Assert.Equal(("Chợ Bến Thành", "Tran Thi Hoa"), (trip.Locations[0].Address, trip.PassengerInfo.UserName));
            var stops = JsonConvert.DeserializeObject<ResponseTripModel>((string)(await Rest.GetTripInfor(oid.ToString())).DataSample);
            Assert.Single(stops.Locations);

            // After the cancel there is no current trip (30 again), billing for the cancelled
            // order is refused, and history lists it as Obsolete with its first address.
            Assert.Equal(0, (await Rest.CancelTrip(oid, "IChangedMyMind")).Error);
            Assert.Equal(30, (await Rest.GetCurrentTripInfor()).Error);
            Assert.NotEqual(0, (await Rest.GetTripBilling(oid.ToString())).Error);

            var history = await Rest.HistorySalesOrders();
            var orders = JsonConvert.DeserializeObject<List<ResponseHistorySalesOrdersItemModel>>(history.DataSample.ToString());
            Assert.Equal(0, history.Error);
            Assert.Equal((oid.ToString(), SalesOrderStatusEnum.Obsolete, "Chợ Bến Thành"), (orders.Single().SalesOrderOid, orders[0].Status, orders[0].Address));

            // The token is cleared only after the flow, so that each earlier call still carried
            // it; without it, all three routes answer 301.
            Rest.RegisterClientToken(null);
            Assert.Equal(301, (await Rest.GetCurrentTripInfor()).Error);
            Assert.Equal(301, (await Rest.BookingTrip(booking)).Error);
            Assert.Equal(301, (await Rest.HistorySalesOrders()).Error);
        }

        [Fact]
        public async Task PublicDataRoutesStationsPricesAndMaps()
        {
            // No token is registered in this test; it covers the routes the app reads for areas,
            // prices, routes, stations, settings and maps.
            var polygons = JsonConvert.DeserializeObject<List<PolygonAreaModel>>((await Rest.GetMultiplePolygonArea()).DataSample.ToString());
            // Four areas are expected, each with at least three points, so each one can form a
            // polygon.
            Assert.Equal(4, polygons.Count);
            Assert.All(polygons, p => Assert.True(p.Data.Count >= 3));

            var byTime = (ResponsePricePolicyByTimeModel)(await Rest.GetPricePolicyByTime()).DataSample;
            Assert.Equal((300000, TimeSpan.FromHours(1)), (byTime.ItemPricePolicy[0].Policy[0].StandardPrice, byTime.ItemPricePolicy[0].Policy[0].TimeValue.TimeOfDay));
            var byStop = (ResponsePricePolicyByTimeModel)(await Rest.GetPricePolicyByStopStation()).DataSample;
            // The stop price list holds 90000, 60000 and 50000 in that order, and every region
            // price must name a from-region that is one of the areas read above.
            Assert.Equal(new[] { 90000, 60000, 50000 }, byStop.ItemPricePolicy[0].Policy.Select(p => p.StandardPrice));
            var byRegion = (ResponsePricePolicyByMultipleRegionModel)(await Rest.GetPricePolicyByMultipleRegions()).DataSample;
            Assert.All(byRegion.ItemPricePolicy[0].Policy, p => Assert.Contains(polygons, r => r.Oid == p.FromActiveRegionOid));

            var today = (RouteTripApiModel)(await Rest.GetRoutesByDate(DateTime.Now)).DataSample;
            var tomorrow = (RouteTripApiModel)(await Rest.GetRoutesByDate(DateTime.Now.AddDays(1))).DataSample;
            // Today's 24 routes must match Total; the routes asked for tomorrow must start on
            // tomorrow's date.
            Assert.Equal((24, 24), (today.Total, today.Data.Count));
            Assert.Equal(DateTime.Today.AddDays(1), tomorrow.Data[0].StartOn.Date);
            var stop = today.Data[0].Locations[1];
            // Looking up a stop's LocationOid must return the same trip, stop name, address and
            // pick time, while a random Guid gives an error.
            var route = (RouteInforApiModel)(await Rest.GetRouteByOid(stop.LocationOid)).DataSample;
            Assert.Equal((today.Data[0].TripName, stop.LocationName, stop.Address, stop.PickOnTime), (route.TripName, route.RouteName, route.Location.Address, route.Location.PickOnTime));
            Assert.NotEqual(0, (await Rest.GetRouteByOid(Guid.NewGuid())).Error);

            var nearby = (NearlyStationModelListApiResultModel)(await Rest.GetNearbyStations(10.7725, 106.6980)).DataSample;
            var nearest = nearby.Data.OrderBy(s => s.Distance).First();
            // At the queried point the nearest station has distance 0.0, and each route time has
            // at least hours and minutes split by a colon; a point far from the seeded stations
            // gets an empty list.
            Assert.Equal(("Chợ Bến Thành", 0.0), (nearest.LocationName, nearest.Distance));
            Assert.All(nearest.Routes, r => Assert.True(r.PickOnTime.Split(':').Length >= 2));
            Assert.Empty(((NearlyStationModelListApiResultModel)(await Rest.GetNearbyStations(21.03, 105.85)).DataSample).Data);

            Assert.Equal(120, ((ResponseSettingInfo)(await Rest.GetSettingInfo()).DataSample).OTPDuration);
            Assert.Equal("1.0.0", JsonConvert.DeserializeObject<ApiAppVersion>((await Rest.GetAppCustomerVersion()).DataSample.ToString()).Android);

            var found = await Rest.VietMapAutoCompletePlaces("bitexco");
            var place = await Rest.VietMapGeocodePlace(found.Single().display);
            Assert.Equal((10.7716, 106.7044), (place.lat, place.lng));
            // The reverse lookup is given a point about 0.0001 away, written with comma decimals,
            // and must still name the geocoded place; a far point gives null.
            Assert.Equal(place.display, (await Rest.VietMapReverse("10,7717", "106,7045")).display);
            Assert.Null(await Rest.VietMapReverse("21.03", "105.85"));

            var line = await Rest.GetVietMapRouteDirection(new Position(10.7725, 106.6980), new Position(10.7875, 106.7053));
            // The route's polyline is decoded by the app's own FnDecodePolylinePoints; its first
            // latitude must equal the start and its last longitude the end.
            var points = GlobalParameter.Instance.LocalServices.FnDecodePolylinePoints((string)line.DataSample);
            Assert.Equal((0, 10.7725, 106.7053), (line.Error, points[0].Latitude, points[points.Count - 1].Longitude));
            var google = await Rest.GetDirection("10.7725,106.6980", "10.7875,106.7053");
            // The Google direction's overview polyline is decoded the same way and must end at the
            // destination's latitude.
            Assert.Equal(10.7875, GlobalParameter.Instance.LocalServices.FnDecodePolylinePoints(google.routes[0].overview_polyline.points).Last().Latitude);
        }
    }
}
