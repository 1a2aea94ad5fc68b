// Every address RestService, SignalRService and MapPage use, built from one base address:
// the back end, its SignalR hub and the map services (VietMap, Google, OSRM) all sit under it.
using System;

namespace TORTATEC.CustomerApp.Utilities
{
    /// <summary>
    /// Every address is fixed once in the constructor; the private setters keep them read-only for
    /// the rest of the app.
    /// </summary>
    public class ApiRoute
    {
        /// <summary>
        /// Always ends with "/", because the constructor appends one when it is missing; every
        /// other address is this value plus a relative path.
        /// </summary>
        public string BaseAddress { get; private set; }
        public string HubAddress { get; private set; }

        public string LoginApi { get; private set; }
        public string RegisterApi { get; private set; }
        public string ConfirmRegisterOTPApi { get; private set; }
        public string ForgotPasswordApi { get; private set; }
        public string ConfirmForgotPasswordOTPApi { get; private set; }
        public string CreatePasswordApi { get; private set; }
        public string ChangePasswordWithoutOTPApi { get; private set; }
        public string DeleteMeApi { get; private set; }
        public string ProfileApi { get; private set; }
        public string UpdateProfileApi { get; private set; }
        public string UploadAvatarProfileApi { get; private set; }
        public string MyScoreApi { get; private set; }
        public string UpdateConnectionID { get; private set; }

        public string BookingTripApi { get; private set; }
        public string GetCurrentTripInforApi { get; private set; }
        public string GetTripInforApi { get; private set; }
        public string CancelCurrentTrip { get; private set; }
        public string GetBillInfor { get; private set; }
        public string HistorySalesOrders { get; private set; }

        public string FindAllTripInDate { get; private set; }
        public string GetRouteInforByOid { get; private set; }
        public string FindNearbyStations { get; private set; }

        public string GetPolygonArea { get; private set; }
        public string GetMultiplePolygonArea { get; private set; }
        public string GetPricePolicyByTime { get; private set; }
        public string GetPricePolicyByStopStation { get; private set; }
        public string GetPricePolicyByMultipleRegions { get; private set; }
        public string GetSettingInfo { get; private set; }
        public string GetAppCustomerVersion { get; private set; }
        public string GetServerCurrentDateTime { get; private set; }

        /// <summary>
        /// Read from the environment and never null: an unset variable gives an empty string, which
        /// then goes into the {0} slot of each VietMap template below.
        /// </summary>
        public string VietMapApiKey { get; private set; }
        public string VietMapAutoCompleteApi { get; private set; }
        public string VietMapGeocodeApi { get; private set; }
        public string VietMapPlaceApi { get; private set; }
        public string VietMapReverseApi { get; private set; }
        public string VietMapRouteDirectionApi { get; private set; }

        public string GoogleApiKey { get; private set; }
        public string DirectionApi { get; private set; }
        public string GeocodeFromPositionApi { get; private set; }
        public string GeocodeFromAddressApi { get; private set; }
        public string AutocompletePlacesApi { get; private set; }
        public string OSRMDirectionApi { get; private set; }

        /// <summary>
        /// Reads the server address from the environment, normalises its trailing slash, then
        /// builds each address by plain concatenation in groups that share a prefix.
        /// </summary>
        public ApiRoute()
        {
            string baseAddress = Environment.GetEnvironmentVariable("TORTATEC_SERVER_URL");
            // An unset or empty variable falls back to the local default, so the routes never
            // start from null.
            if (string.IsNullOrEmpty(baseAddress))
            {
                baseAddress = "http://localhost:5080/";
            }
            if (!baseAddress.EndsWith("/"))
            {
                baseAddress += "/";
            }
            BaseAddress = baseAddress;
            HubAddress = baseAddress + "hubs/customer";

            // Customer account calls share this prefix, e.g. LoginApi becomes base +
            // "api/Customer/Login".
            string customer = baseAddress + "api/Customer/";
            LoginApi = customer + "Login";
            RegisterApi = customer + "Register";
            ConfirmRegisterOTPApi = customer + "ConfirmRegisterOTP";
            ForgotPasswordApi = customer + "ForgotPassword";
            ConfirmForgotPasswordOTPApi = customer + "ConfirmForgotPasswordOTP";
            CreatePasswordApi = customer + "CreatePassword";
            ChangePasswordWithoutOTPApi = customer + "ChangePassword";
            DeleteMeApi = customer + "DeleteMe";
            ProfileApi = customer + "Profile";
            UpdateProfileApi = customer + "UpdateProfile";
            UploadAvatarProfileApi = customer + "UploadAvatar";
            MyScoreApi = customer + "MyScore";
            UpdateConnectionID = customer + "UpdateConnectionID";

            string order = baseAddress + "api/SalesOrder/";
            BookingTripApi = order + "Booking";
            GetCurrentTripInforApi = order + "Current";
            // Holds a {0} slot, so it must be filled with string.Format and one value before it is
            // requested; GetRouteInforByOid below works the same way.
            GetTripInforApi = order + "Trip/{0}";
            CancelCurrentTrip = order + "Cancel";
            GetBillInfor = order + "Bill";
            HistorySalesOrders = order + "History";

            string route = baseAddress + "api/Route/";
            FindAllTripInDate = route + "TripsInDate";
            GetRouteInforByOid = route + "Location/{0}";
            FindNearbyStations = route + "NearbyStations";

            GetPolygonArea = baseAddress + "api/Region/Polygon";
            GetMultiplePolygonArea = baseAddress + "api/Region/Polygons";
            GetPricePolicyByTime = baseAddress + "api/PricePolicy/ByTime";
            GetPricePolicyByStopStation = baseAddress + "api/PricePolicy/ByStopStation";
            GetPricePolicyByMultipleRegions = baseAddress + "api/PricePolicy/ByMultipleRegions";
            GetSettingInfo = baseAddress + "api/System/Setting";
            GetAppCustomerVersion = baseAddress + "api/System/AppCustomerVersion";
            GetServerCurrentDateTime = baseAddress + "api/System/DateTime";

            // Read once here, so a change to the variable after construction is not seen.
            VietMapApiKey = Environment.GetEnvironmentVariable("TORTATEC_VIETMAP_KEY") ?? string.Empty;
            // Slot order for the VietMap templates: {0} is always the key, followed by the query
            // values, here the search text.
            VietMapAutoCompleteApi = baseAddress + "vietmap/autocomplete/v3?apikey={0}&text={1}";
            VietMapGeocodeApi = baseAddress + "vietmap/search/v3?apikey={0}&text={1}";
            VietMapPlaceApi = baseAddress + "vietmap/place/v3?apikey={0}&refid={1}";
            VietMapReverseApi = baseAddress + "vietmap/reverse/v3?apikey={0}&lat={1}&lng={2}";
            // Takes the key and two points in order, {1} for the start and {2} for the end, and
            // fixes the vehicle to car.
            VietMapRouteDirectionApi = baseAddress + "vietmap/route?api-version=1.1&apikey={0}&point={1}&point={2}&vehicle=car";

            // Unlike VietMap, the Google templates put the key in their last slot: {2} in
            // DirectionApi and GeocodeFromPositionApi, {1} in the two address and place templates.
            GoogleApiKey = Environment.GetEnvironmentVariable("TORTATEC_GOOGLE_KEY") ?? string.Empty;
            DirectionApi = baseAddress + "google/directions/json?origin={0}&destination={1}&key={2}";
            // Latitude and longitude fill {0} and {1} and are joined by a comma in the query.
            GeocodeFromPositionApi = baseAddress + "google/geocode/json?latlng={0},{1}&key={2}";
            GeocodeFromAddressApi = baseAddress + "google/geocode/json?address={0}&key={1}";
            AutocompletePlacesApi = baseAddress + "google/place/autocomplete/json?input={0}&key={1}";
            // Takes no key; {0} and {1} are the two end points, separated by a semicolon in the
            // path.
            OSRMDirectionApi = baseAddress + "osrm/route/v1/driving/{0};{1}?overview=full";
        }
    }
}
