/*
 * Starts the customer app and keeps its root page matched to connectivity and to any active trip.
 * The constructor loads a saved user into the shared GlobalParameter singleton and starts a
 * polygon download. It then registers the Syncfusion licence and picks the first page: the
 * language picker, the main page inside a NavigationPage, or an offline page. A connectivity
 * handler swaps to the offline page when access drops. When internet returns it rebuilds the main
 * page, first reloading the current trip for a logged-in user. OnResume reconnects SignalR and
 * either returns the map-booking pages to the root or reloads the trip state, with a loading popup
 * shown meanwhile.
 */
using Plugin.FirebasePushNotification;
using Rg.Plugins.Popup.Services;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Model.Enum;
using TORTATEC.CustomerApp.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.Licensing;
using Rg.Plugins.Popup.Pages;
using TORTATEC.CustomerApp.View;
using TORTATEC.CustomerApp.View.Popup;
using Xamarin.Forms;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Xamarin.Essentials;
using TORTATEC.CustomerApp.View.BusForRent;

namespace TORTATEC.CustomerApp
{
    public partial class App : Application
    {
        /// <summary>
        /// Static so other code can reach the main page; it is replaced each time the root is
        /// rebuilt, and isFirstTime is set to true on each new instance.
        /// </summary>
        public static MainPage RootPage;
        public App()
        {
            // Because DownloadData is async void, it runs only up to its first await here, so the
            // polygon list is filled in later, after the constructor has returned.
            DownloadData();
            // CheckUserLogin contains no await, so it finishes before the first page is chosen and
            // IsLogin is already set when the connectivity handler reads it.
            CheckUserLogin();
            InitializeComponent();
            SyncfusionLicenseProvider.RegisterLicense(GlobalParameter.Instance.SyncfusionLicences);
            // Sets MainPage and subscribes to connectivity changes, so later drops or reconnects
            // swap the root page.
            CheckInternetConnection();
            GlobalParameter.Instance.BookingPage.iswaitforDriver = true;
            CrossFirebasePushNotification.Current.OnTokenRefresh += Current_OnTokenRefresh;
        }

        private void Current_OnTokenRefresh(object source, FirebasePushNotificationTokenEventArgs e)
        {

        }

        async void CheckUserLogin()
        {
            // With no stored user, IsLogin and the profile keep their current values and the app
            // behaves as logged out.
            var user = GlobalParameter.Instance.DbService.GetDbUserInfo();
            if (user != null)
            {
                GlobalParameter.Instance.UserProfile.Oid = user.UID;
                GlobalParameter.Instance.UserProfile.Code = user.Code;
                GlobalParameter.Instance.UserProfile.FullName = user.FullName;
                GlobalParameter.Instance.UserProfile.Gender = user.Gender;
                GlobalParameter.Instance.UserProfile.BirthDay = user.BirthDay;
                GlobalParameter.Instance.UserProfile.ContactPhoneNumber = user.ContactPhoneNumber;
                GlobalParameter.Instance.UserProfile.ContactEmail = user.ContactEmail;
                GlobalParameter.Instance.UserProfile.ContactAddress = user.ContactAddress;
                GlobalParameter.Instance.UserProfile.AvatarURL = user.Avatar;
                GlobalParameter.Instance.IsLogin = true;
            }
        }


        async void DownloadData()
        {
            var result = await GlobalParameter.Instance.RestServices.GetMultiplePolygonArea();
            // A null response or null payload leaves ListMultiplePolygon as it was.
            if (result != null && result.DataSample != null)
            {
                // The payload is turned back into JSON text and parsed again as a typed list.
                GlobalParameter.Instance.ListMultiplePolygon = JsonConvert.DeserializeObject<List<PolygonAreaModel>>(result.DataSample.ToString());
            }


        }






        protected override void OnStart()
        {
            AppCenter.Start("android={your-android-app-secret};ios={your-ios-app-secret};", typeof(Analytics), typeof(Crashes));
        }

        protected override void OnSleep()
        {
        }



        protected async override void OnResume()
        {
            try
            {
                // The popup stays up for the whole block, and every exit path pops all popups: the
                // normal path if any remain, and the catch path always.
                await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);
                GlobalParameter.Instance.SignalRServices.CheckSignalRConnection();
                // On the bus search or car booking page, the app only returns to the root with
                // isFirstTime set and skips the trip reload.
                if (MainPage.Navigation.NavigationStack.Last() is FindBusPage || MainPage.Navigation.NavigationStack.Last() is View.MainHome.Map.BookCarPage)
                {
                    RootPage.isFirstTime = true;
                    await MainPage.Navigation.PopToRootAsync(true);
                }
                else if (GlobalParameter.Instance.IsLogin)
                {
                    var responseJson = await GlobalParameter.Instance.RestServices.GetCurrentTripInfor();
                    // NoError means a trip exists. It is parsed into local service state, and if a
                    // service type is set, a "HasOrder" message with an empty sender goes out to
                    // subscribers.
                    if (responseJson.Error == ErrorCode.NoError)
                    {
                        var tripInfor = JsonConvert.DeserializeObject<ApiCurrentTripInfor>(responseJson.DataSample.ToString());
                        GlobalParameter.Instance.LocalServices.ParseToLocalService(tripInfor);
                        if (GlobalParameter.Instance.CurrentService.ServiceType != ServiceType.None)
                        {
                            MessagingCenter.Instance.Send(string.Empty, "HasOrder");
                        }
                    }
                    else if (responseJson.Error == GlobalError.Dont_Have_Trip)
                    {
                        // The server reports no trip, so the local service state is cleared to
                        // match.
                        GlobalParameter.Instance.LocalServices.ResetUserService();
                    }
                    // Runs after any result of the trip request, including errors other than the
                    // two handled above.
                    GlobalParameter.Instance.LocalServices.UpdateUserScore();
                }

                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                }
            }
            catch (Exception ex)
            {
                await PopupNavigation.Instance.PopAllAsync(true);
                // Failures during resume are reported to App Center and not rethrown.
                Crashes.TrackError(ex);
            }

        }

        void CheckInternetConnection()
        {
            try
            {
                Connectivity.ConnectivityChanged += InternetConnectionStateChanged;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // "none" is the fallback when no language key has been saved, so a first
                    // launch goes to language selection.
                    if (Preferences.Get("LanguageKey", "none") == "none")
                    {
                        MainPage = new SelectLanguagePage();
                    }
                    else
                    {
                        // Loads the saved culture before any page is built, so the new pages pick
                        // it up.
                        GlobalParameter.Instance.LocalizationManager.GetSaveCulture();
                        RootPage = new MainPage();
                        RootPage.isFirstTime = true;
                        MainPage = new NavigationPage(RootPage);
                    }


                }
                else
                {
                    GlobalParameter.Instance.LocalizationManager.GetSaveCulture();
                    MainPage = new NavigationPage(new View.MainHome.Home.OfflinePage());
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }


        }

        async void InternetConnectionStateChanged(object _sender, ConnectivityChangedEventArgs connectionState)
        {
            // Other NetworkAccess values, such as local-only access, leave the current page in
            // place.
            if (connectionState.NetworkAccess == NetworkAccess.None)
            {
                MainPage = new NavigationPage(new View.MainHome.Home.OfflinePage());
            }
            else if (connectionState.NetworkAccess == NetworkAccess.Internet && MainPage.Navigation.NavigationStack.FirstOrDefault()?.GetType() == typeof(View.MainHome.Home.OfflinePage))
            {
                // Reached only when the root page is the offline page, so a reconnect while
                // already online does not rebuild the app.
                if (GlobalParameter.Instance.IsLogin)
                {
                    var responseJson = await GlobalParameter.Instance.RestServices.GetCurrentTripInfor();
                    if (responseJson.Error == ErrorCode.NoError)
                    {
                        var tripInfor = JsonConvert.DeserializeObject<ApiCurrentTripInfor>(responseJson.DataSample.ToString());
                        GlobalParameter.Instance.LocalServices.ParseToLocalService(tripInfor);
                        if (GlobalParameter.Instance.CurrentService.ServiceType != ServiceType.None)
                        {
                            MessagingCenter.Instance.Send(string.Empty, "HasOrder");
                        }
                    }
                    else if (responseJson.Error == GlobalError.Dont_Have_Trip)
                    {
                        GlobalParameter.Instance.LocalServices.ResetUserService();
                    }
                }
                // The main page is rebuilt even when the user is logged out or the trip request
                // failed.
                RootPage = new MainPage();
                RootPage.isFirstTime = true;
                MainPage = new NavigationPage(RootPage);
            }

        }

    }
}
