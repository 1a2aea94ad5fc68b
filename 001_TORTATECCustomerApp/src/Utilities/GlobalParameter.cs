/*
 * Holds one process-wide instance that owns the app's services and the session state the pages
 * share: login flag and token, profile, current order, region polygons and price-policy lists.
 * Most services are built together with the instance. SignalRService and the booking page are
 * built on first read and then reused, so every caller shares the same objects. Setting a property
 * replaces the value for every page at once.
 */
using System;
using System.Collections.Generic;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Services;
using TORTATEC.CustomerApp.View.MainHome.Map;

namespace TORTATEC.CustomerApp.Utilities
{
    // The app-wide state and services, read everywhere as GlobalParameter.Instance.
    public class GlobalParameter
    {
        /// <summary>
        /// The static initialiser runs the member initialisers below before Instance is assigned. A
        /// service constructor that reads Instance at that point would get null.
        /// </summary>
        public static GlobalParameter Instance { get; } = new GlobalParameter();

        private SignalRService signalRServices;
        private BookCarPage bookingPage;

        public ApiRoute ApiRoute { get; } = new ApiRoute();
        public RestService RestServices { get; } = new RestService();
        // SignalRService reads Instance.ApiRoute while it is built, so it is made on first use.
        public SignalRService SignalRServices => signalRServices ?? (signalRServices = new SignalRService());
        public LocalServices LocalServices { get; } = new LocalServices();
        public DbService DbService { get; } = new DbService();
        public LocalizationManager LocalizationManager { get; } = new LocalizationManager();

        public UserProfileModel UserProfile { get; set; } = new UserProfileModel();
        public CurrentUserService CurrentService { get; set; } = new CurrentUserService();
        public bool IsLogin { get; set; }
        public string Token { get; set; }
        /// <summary>
        /// Built on first read and kept afterwards, so every caller gets the same booking page.
        /// </summary>
        public BookCarPage BookingPage => bookingPage ?? (bookingPage = new BookCarPage());

        /// <summary>
        /// These lists start empty rather than null, so they can be enumerated before any data has
        /// been loaded into them.
        /// </summary>
        public List<PolygonAreaModel> ListMultiplePolygon { get; set; } = new List<PolygonAreaModel>();
        public List<ResponseItemPricePolicyItemByTimeModel> ListPolicyByTime { get; set; } = new List<ResponseItemPricePolicyItemByTimeModel>();
        public List<ResponseItemPricePolicyItemByTimeModel> ListPolicyByStation { get; set; } = new List<ResponseItemPricePolicyItemByTimeModel>();
        public List<ResponseItemPricePolicyItemByMultipleRegionModel> ListPolicyByMultipleRegions { get; set; } = new List<ResponseItemPricePolicyItemByMultipleRegionModel>();

        public bool IsFirstLoadMapPage { get; set; } = true;
        // Syncfusion licence key from the machine's settings; empty unless one is set there.
        public string SyncfusionLicences { get; } = Environment.GetEnvironmentVariable("TORTATEC_SYNCFUSION_LICENCE") ?? string.Empty;
    }
}
