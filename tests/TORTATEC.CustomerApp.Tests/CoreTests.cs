/*
 * Checks the app's core logic directly, with no screens or server: polyline decoding, mapping a
 * trip from the API into `GlobalParameter.CurrentService`, the culture switch and its bindings,
 * and the saved-user table. Each test runs against the shared `GlobalParameter` singleton. The
 * constructor and `Dispose` set and restore `TORTATEC_DATA_DIR` and call `Phone.Reset`, so
 * whatever the app stores lands in a per-instance temp folder. The collection attribute keeps
 * these tests from running alongside the other app tests.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TORTATEC.CustomerApp.Droid.DependencyServices;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Model.Data;
using TORTATEC.CustomerApp.Model.Enum;
using TORTATEC.CustomerApp.Services;
using TORTATEC.CustomerApp.Utilities;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace TORTATEC.CustomerApp.Tests
{
    // The rules the app's core carries: polyline decoding, the trip → CurrentService mapping,
    // the language switch, the saved user. Each test gets its own data folder.
    [Collection("app")]
    public class CoreTests : IDisposable
    {
        /// <summary>
        /// Read in a field initializer, so it runs before the constructor overwrites the variable;
        /// `Dispose` puts this value back, and a null here removes the variable again.
        /// </summary>
        readonly string savedDataDir = Environment.GetEnvironmentVariable("TORTATEC_DATA_DIR");
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh folder name; the
        /// `N` format gives 32 hex digits with no dashes.
        /// </summary>
        readonly string dataDir = Path.Combine(Path.GetTempPath(), "tortatec-core-" + Guid.NewGuid().ToString("N"));

        public CoreTests()
        {
            Environment.SetEnvironmentVariable("TORTATEC_DATA_DIR", dataDir);
            // `Phone.Reset` is called here and again in `Dispose`, so each test starts and ends
            // with the same `Phone` state.
            Phone.Reset();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TORTATEC_DATA_DIR", savedDataDir);
            Phone.Reset();
            // The folder is only created if the code under test writes something, so the delete is
            // guarded; `true` removes it with all its contents.
            if (Directory.Exists(dataDir))
            {
                Directory.Delete(dataDir, true);
            }
        }

        /// <summary>
        /// Short alias for the singleton, so each test reads and changes the same instance.
        /// </summary>
        static GlobalParameter GP => GlobalParameter.Instance;

        [Fact]
        public void PolylineDecodesToPositions()
        {
            // The encoded string is expected to yield exactly three points, and each coordinate is
            // compared exactly as a tuple.
            var points = GP.LocalServices.FnDecodePolylinePoints("_p~iF~ps|U_ulLnnqC_mqNvxq`@");

            Assert.Equal(3, points.Count);
            Assert.Equal((38.5, -120.2), (points[0].Latitude, points[0].Longitude));
            Assert.Equal((40.7, -120.95), (points[1].Latitude, points[1].Longitude));
            Assert.Equal((43.252, -126.453), (points[2].Latitude, points[2].Longitude));
        }

        /// <summary>
        /// Each row pairs the raw API codes with the enums they should become: `ServiceType` 70
        /// maps to `RentBusForTime` and 71 to `RentBusForStopPoint`; `Status` 0, 1, 3, 4 and 5 map
        /// to `WaitForDriver`, `DriverFound`, `OnTrip`, `ReachStopPoint` and `Success`.
        /// </summary>
        [Theory]
        [InlineData(70, 0, ServiceType.RentBusForTime, ServiceState.WaitForDriver)]
        [InlineData(71, 1, ServiceType.RentBusForStopPoint, ServiceState.DriverFound)]
        [InlineData(71, 3, ServiceType.RentBusForStopPoint, ServiceState.OnTrip)]
        [InlineData(71, 4, ServiceType.RentBusForStopPoint, ServiceState.ReachStopPoint)]
        [InlineData(70, 5, ServiceType.RentBusForTime, ServiceState.Success)]
        public void CurrentTripBecomesCurrentService(int serviceType, int status, ServiceType type, ServiceState state)
        {
            // Two locations with `Order` 0 and 1; the assertions below expect the first to become
            // `OriginPlace` and the second `DestinationPlace`. `Estimate` "01:30:00" should parse
            // to 90 minutes, and `Possition` keeps the API's own spelling.
            string json = "{\"SalesOrderOid\":\"5b1f\",\"ServiceType\":" + serviceType + ",\"PassengerInfo\":{\"PassengerOid\":\"u1\",\"UserName\":\"An\",\"ContactPhone\":\"0901234567\"},"
                + "\"Locations\":[{\"LocationOid\":\"00000000-0000-0000-0000-000000000000\",\"LocationName\":null,\"Order\":0,\"Address\":\"1 Le Loi\",\"AddressLat\":10.77,\"AddressLng\":106.70,\"ListRegionOid\":[\"r1\"]},"
                + "{\"LocationOid\":\"00000000-0000-0000-0000-000000000000\",\"Order\":1,\"Address\":\"2 Hai Ba Trung\",\"AddressLat\":10.78,\"AddressLng\":106.71,\"ListRegionOid\":[\"r2\"]}],"
                + "\"Estimate\":\"01:30:00\",\"Price\":98000,\"Status\":" + status + ",\"IsPassengerReceived\":false,\"DriverOid\":\"d1\",\"DriverName\":\"Binh\","
                + "\"DriverPhone\":\"0907654321\",\"DriverAvatarUrl\":null,\"VehicleOid\":\"v1\",\"LicensePlateNumber\":\"51B-12345\",\"Possition\":{\"Lat\":10.77,\"Lng\":106.7}}";

            // `ParseToLocalService` returns nothing checked here; its effect is read back through
            // `GP.CurrentService`.
            GP.LocalServices.ParseToLocalService(JsonConvert.DeserializeObject<ApiCurrentTripInfor>(json));

            var service = GP.CurrentService;
            Assert.Equal(("5b1f", type, state), (service.ServiceOid, service.ServiceType, service.ServiceState));
            Assert.Equal(("An", "0901234567", TimeSpan.FromMinutes(90)), (service.Data.CustomerName, service.Data.CustomerPhone, service.Data.EstimateTime));
            Assert.Equal(("d1", "Binh", "0907654321", "51B-12345"), (service.Data.DriverOid, service.Data.DriverName, service.Data.DriverContactPhone, service.Data.VehiclePlateNumber));
            Assert.Equal(("1 Le Loi", 10.77, 106.70, "r1"), (service.Data.OriginPlace.PlaceAddress, service.Data.OriginPlace.Latitude, service.Data.OriginPlace.Longitude, service.Data.OriginPlace.ListRegionOid[0]));
            Assert.Equal(("2 Hai Ba Trung", 10.78, 106.71), (service.Data.DestinationPlace.PlaceAddress, service.Data.DestinationPlace.Latitude, service.Data.DestinationPlace.Longitude));
            // The two locations are expected to produce exactly one entry in `ListStation`.
            Assert.Single(service.Data.ListStation);

            // After the reset, both type and state must go back to `None`, so the next mapping
            // starts clean.
            GP.LocalServices.ResetUserService();
            Assert.Equal((ServiceType.None, ServiceState.None), (GP.CurrentService.ServiceType, GP.CurrentService.ServiceState));
        }

        [Fact]
        public async Task LanguageSwitchReachesResourcesAndTranslateBindings()
        {
            // `GetCurrentLocation` below resolves `IGpsService` through Xamarin's
            // `DependencyService`, so it is registered first.
            DependencyService.Register<IGpsService, GpsService>();
            var label = new Label();
            // The binding comes from `TranslateExtension.ProvideValue`, so the label must follow
            // later culture changes without being bound again.
            label.SetBinding(Label.TextProperty, new TranslateExtension { Text = "Notification" }.ProvideValue(null));

            GP.LocalizationManager.SetCulture(CultureInfo.GetCultureInfo("en"));
            Assert.Equal("Notification", label.Text);

            GP.LocalizationManager.SetCulture(CultureInfo.GetCultureInfo("vi"));
            Assert.Equal("Thông báo", label.Text);
            Assert.Equal("vi", GP.LocalizationManager.CurrentCulture.TwoLetterISOLanguageName);
            // The chosen culture is persisted under `LanguageKey`; the default "none" would show
            // if `SetCulture` had not written it.
            Assert.Equal("vi", Preferences.Get("LanguageKey", "none"));

            // GPS off: the message comes from AppResource in the chosen language.
            var result = await GP.LocalServices.GetCurrentLocation();
            // No `Phone.Location` has been set at this point, which counts as GPS being off and
            // yields `GPS_Not_Turn_On`.
            Assert.Equal((GlobalError.GPS_Not_Turn_On, "Thiết bị chưa bật định vị"), (result.Error, result.Message));

            // Giving the phone a fix turns the next call into a success: `Error` 0, with the
            // `Location` carried in `DataSample`.
            Phone.Location = new Location(10.77, 106.70);
            result = await GP.LocalServices.GetCurrentLocation();
            Assert.Equal((0, 10.77), (result.Error, ((Location)result.DataSample).Latitude));
        }

        [Fact]
        public void SavedUserRoundTripRestoresToken()
        {
            var user = new DataPersonalInfor
            {
                UID = "u1", Token = "tok-123", Code = "C01", FullName = "Nguyen Van An", Gender = 1,
                BirthDay = new DateTime(1990, 5, 6), ContactPhoneNumber = "0901234567", ContactEmail = "an@example.com", Avatar = "a.png"
            };

            GP.DbService.InsertUserTable(user);
            var saved = GP.DbService.GetDbUserInfo();

            // Comparing the JSON of both objects checks every serialized field at once, `BirthDay`
            // included, without needing an equality override.
            Assert.Equal(JsonConvert.SerializeObject(user), JsonConvert.SerializeObject(saved));
            // Saving or reading the user is expected to set `GP.Token` from the stored user.
            Assert.Equal("tok-123", GP.Token);
            Assert.Equal(0, GP.DbService.DropUserTable());
            // Once the table is dropped, no saved user is found and the read gives null.
            Assert.Null(GP.DbService.GetDbUserInfo());
        }
    }
}
