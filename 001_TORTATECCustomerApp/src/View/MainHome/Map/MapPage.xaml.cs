/*
 * Lets the user pick a place on a map hosted in a web view, checks that it lies inside one of the
 * operating-area polygons cached in GlobalParameter, and sends it back to the calling page. A
 * place can come from a tap on the map (reverse geocoded in PointOnMap), from an address published
 * on "SearchAddress" after SearchLocationPage (geocoded in GetPossitionFromAddress), or from the
 * device position. Taps and searches update the shared mapPosition and mapPlaces fields that the
 * pin button later reads. Confirming runs a ray-casting test against the polygons and publishes a
 * PlaceModel on "PlaceSelected" or "StopLocationSelected", then pops the page. OnAppearing starts
 * the map script and places the initial marker only while isBegining is true.
 */
using System;
using System.Collections.Generic;
using Rg.Plugins.Popup.Services;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Model.API.OSRMAPI;
using TORTATEC.CustomerApp.Model.Enum;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Utilities;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Map
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapPage : ContentPage
    {
        #region -- Private Attibutes --
        /// <summary>
        /// Currently selected coordinates; updated by map taps and address searches and read by the
        /// pin button. A value of (0,0) is treated as "no position" in OnAppearing.
        /// </summary>
        private LatLngModel mapPosition;
        /// <summary>
        /// Address text shown for mapPosition; sent as PlaceAddress when the pin is confirmed.
        /// </summary>
        private string mapPlaces;
        /// <summary>
        /// Chooses which MessagingCenter topic the selection is published on:
        /// "StopLocationSelected" when true, "PlaceSelected" otherwise.
        /// </summary>
        private bool isStopLocation;
        /// <summary>
        /// While true, OnAppearing runs the map script's init and places the start marker;
        /// SearchButton_Tapped clears it so that returning from the search page skips that step.
        /// </summary>
        private bool isBegining = true;
        /// <summary>
        /// Oids of every polygon that contains the confirmed point; cleared at the start of each
        /// confirm and sent inside the PlaceModel.
        /// </summary>
        private List<string> listRegionOid = new List<string>();

        #endregion
        
        #region -- Constructor --

        /// <summary>
        /// Opens the map at a known place and address; the result is published as "PlaceSelected"
        /// because isStopLocation stays false.
        /// </summary>
        public MapPage(string place, LatLngModel position)
        {
            // InitializeComponent creates webView from the XAML, so it must run before InitSetting
            // registers the web view callback.
            InitializeComponent();

            InitSetting();

            mapPlaces = place;

            mapPosition = position;
        }

        /// <summary>
        /// Same as the two-argument constructor, but isPickStopLocation decides whether the result
        /// is published as a stop location.
        /// </summary>
        public MapPage(string place, LatLngModel position, bool isPickStopLocation)
        {
            InitializeComponent();

            InitSetting();

            mapPlaces = place;

            mapPosition = position;

            isStopLocation = isPickStopLocation;
        }

        #endregion

        #region -- OVERRIDE --

        /// <summary>
        /// Hooks the page to its two input sources: the "SearchAddress" message from the search
        /// page and the tap callback from the map script. Failures are sent to App Center instead
        /// of stopping construction.
        /// </summary>
        private void InitSetting()
        {
            try
            {
                // SubScribe MessageCenter
                MessagingCenter.Instance.Subscribe<string>(this, "SearchAddress", GetPossitionFromAddress);

                // The map script reports a tap as a "lat,lng" string; the first two
                // comma-separated parts are taken as latitude and longitude.
                webView.RegisterAction(data => 
                {
                    // PointOnMap changes labelAddress and shows popups, so the callback is moved
                    // to the main thread before it runs.
                    Device.BeginInvokeOnMainThread(() => 
                    {
                        string lat = data.Split(',')[0];
                        string lng = data.Split(',')[1];

                        PointOnMap(lat, lng);
                    });
                }); 
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Handles a map tap. It reverse geocodes the tapped point, stores the returned coordinates
        /// and address as the current selection, and redraws the single marker. A null geocoder
        /// result counts as outside the operating area. No polygon test runs here; that check
        /// happens when the pin is confirmed.
        /// </summary>
        private async void PointOnMap(string lat, string lng)
        {
            try
            {
                await PopupNavigation.Instance.PushAsync(new View.Popup.LoadingPopup());

                // The loading popup pushed just before stays up until one of the branches below
                // pops all popups.
                ApiVietMapAutoCompleteClass ApiVietMapModel = await GlobalParameter.Instance.RestServices.VietMapReverse(lat, lng);
                
                if (ApiVietMapModel != null)
                {
                    // mapPosition takes the geocoder's coordinates, while the marker below is
                    // drawn at the raw tapped strings, so the two can differ slightly.
                    mapPosition = new LatLngModel(ApiVietMapModel.lat, ApiVietMapModel.lng);

                    labelAddress.Text = ApiVietMapModel.display;

                    mapPlaces = labelAddress.Text;
                    
                    await webView.EvaluateJavaScriptAsync("delMarker()");
                    // Replace(',', '.') makes sure the script receives a decimal point even if the
                    // number was written with a decimal comma. The marker is removed first so that
                    // only one marker is on the map.
                    await webView.EvaluateJavaScriptAsync("newMarker(\"" + lat.ToString().Replace(',', '.') + "\",\"" + lng.ToString().Replace(',', '.') + "\", \"marker\")");
                    await webView.EvaluateJavaScriptAsync("centerMap(\"" + lat.ToString().Replace(',', '.') + "\",\"" + lng.ToString().Replace(',', '.') + "\")");
                    await webView.EvaluateJavaScriptAsync("show()");

                    // Only pops when something is on the stack, so the call is skipped if the
                    // loading popup is already gone.
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAllAsync(true);
                    }
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAllAsync(true);
                    }

                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.TheLocationYouSelectedIsOutsideTheOperatingArea);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);

                if (PopupNavigation.Instance.PopupStack.Count != 0)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                }
            }
        }

        /// <summary>
        /// Drops the "SearchAddress" subscription when the garbage collector finalises the page,
        /// not when the page is popped.
        /// </summary>
        ~MapPage()
        {
            MessagingCenter.Instance.Unsubscribe<string>(this, "SearchAddress");
        }

        /// <summary>
        /// Prepares the map each time the page is shown. The first time, it waits for the map page
        /// to settle. While isBegining is set, it initialises the script and, if a start position
        /// exists, tests that position against the cached polygons and either places the marker or
        /// shows an out-of-area message. Exceptions only close the popups.
        /// </summary>
        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                var isMapClick = true;

                await PopupNavigation.Instance.PushAsync(new View.Popup.LoadingPopup());

                // The flag lives in GlobalParameter, so the 3-second wait happens once per app
                // session rather than once per page.
                if (GlobalParameter.Instance.IsFirstLoadMapPage)
                {
                    GlobalParameter.Instance.IsFirstLoadMapPage = false;

                    await System.Threading.Tasks.Task.Delay(3000);
                }

                // SearchButton_Tapped sets this to false, so coming back from the search page
                // skips the block and only closes the loading popup.
                if (isBegining)
                {
                    // isMapClick.ToString() sends "True". The base address, token and SignalR
                    // connection id are passed in as quoted strings.
                    await webView.EvaluateJavaScriptAsync("init(\"" + GlobalParameter.Instance.ApiRoute.BaseAddress + "\", \"" + GlobalParameter.Instance.Token + "\", \"" + GlobalParameter.Instance.SignalRServices.ConnectionHub.ConnectionId + "\", \"" + isMapClick.ToString() + "\")");
                    
                    // A position of exactly (0,0) is treated the same as no position: the popups
                    // close and the map is not centred.
                    if (mapPosition != null && (mapPosition.Lat != 0 || mapPosition.Lng != 0))
                    {
                        var isInPolygon = false;

                        // Check in polygon
                        var isDistanceCoordinates = false;

                        // The loop stops at the first polygon that contains the position. An empty
                        // polygon list leaves both flags false, which leads to the "not in the
                        // active area" message.
                        for (int i = 0; i < GlobalParameter.Instance.ListMultiplePolygon.Count; i++)
                        {
                            OperationResult opResult = IsPointInPolygon(mapPosition.Lat, mapPosition.Lng, GlobalParameter.Instance.ListMultiplePolygon[i].Data);
                            // isDistanceCoordinates becomes true once any polygon checked so far
                            // has its centroid within 50 km, and then stays true.
                            if (!isDistanceCoordinates && !DistanceCoordinates(new LatLngModel(mapPosition.Lat,mapPosition.Lng), GlobalParameter.Instance.ListMultiplePolygon[i].Data))
                            {
                                isDistanceCoordinates = false;
                            }
                            else
                            {
                                isDistanceCoordinates = true;
                            }
                            // On a hit, the position is reverse geocoded for display. If the
                            // geocoder returns null, the stored mapPosition and mapPlaces are used
                            // instead.
                            if (opResult.Error == ErrorCode.NoError)
                            {
                                ApiVietMapAutoCompleteClass Place = await GlobalParameter.Instance.RestServices.VietMapReverse(mapPosition.Lat.ToString(),mapPosition.Lng.ToString()) ?? new ApiVietMapAutoCompleteClass() { lat = mapPosition.Lat, lng = mapPosition.Lng, display = mapPlaces };
                                
                                await webView.EvaluateJavaScriptAsync("delMarker()");
                                await webView.EvaluateJavaScriptAsync("newMarker(\"" + Place.lat.ToString().Replace(',', '.') + "\",\"" + Place.lng.ToString().Replace(',', '.') + "\", \"marker\")");
                                await webView.EvaluateJavaScriptAsync("centerMap(\"" + Place.lat.ToString().Replace(',', '.') + "\",\"" + Place.lng.ToString().Replace(',', '.') + "\")");
                                await webView.EvaluateJavaScriptAsync("show()");

                                labelAddress.Text = Place.display;
                                mapPlaces = Place.display;

                                if (PopupNavigation.Instance.PopupStack.Count > 0)
                                {
                                    await PopupNavigation.Instance.PopAllAsync(true);
                                }

                                isInPolygon = true;
                                break;
                            }
                            else
                            {
                                isInPolygon = false;
                            }
                        }

                        // The distance check takes priority: even after a polygon hit, no polygon
                        // centroid within 50 km leads to the "not in the active area" message.
                        if (!isDistanceCoordinates){
                            while(PopupNavigation.Instance.PopupStack.Count > 0)
                            {
                                await PopupNavigation.Instance.PopAsync(true);
                            }
                            GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.YourCurrentLocationIsNotInTheActiveArea);
                            return;
                        }
                        else if (isInPolygon) 
                        {
                            // The inside-polygon branch has already drawn the marker and closed
                            // the popups.
                            return;
                        }else
                        //Else is not in polygon
                        {
                            // Near a polygon but outside every one: the popups are popped one by
                            // one before the out-of-area message is shown.
                            while(PopupNavigation.Instance.PopupStack.Count > 0)
                            {
                                await PopupNavigation.Instance.PopAsync(true);
                            }
                            GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.TheLocationYouSelectedIsOutsideTheOperatingArea);
                        }
                        
                    }
                    else
                    {
                        // No usable start position: only the loading popup is removed and the map
                        // keeps its default view.
                        if (PopupNavigation.Instance.PopupStack.Count > 0)
                        {
                            await PopupNavigation.Instance.PopAllAsync(true);
                        }
                    }
                }
                else
                {
                    if (PopupNavigation.Instance.PopupStack.Count > 0)
                    {
                        await PopupNavigation.Instance.PopAllAsync(true);
                    }
                }
            }
            catch (Exception)
            {
                // Any exception only clears the loading popups; it is not sent to App Center here.
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                }
            }
        }
        
        #endregion

        #region -- Private helper --

        /// <summary>
        /// Confirms the current mapPosition. It loads the polygons if none are cached, then
        /// collects the Oid of every polygon that contains the point. It stops with an error if any
        /// polygon test fails, and shows an out-of-area message if no polygon matches. Otherwise it
        /// publishes the PlaceModel and closes the loading popup and the page, in that order.
        /// </summary>
        private async void GetPinLocation_Clicked(object sender, EventArgs e)
        {
            listRegionOid.Clear();

            // ShowLoading
            await PopupNavigation.Instance.PushAsync(new View.Popup.LoadingPopup());

            // Lazy load of the shared polygon cache. If the request fails or returns no data, the
            // list stays empty and the point is reported as outside the operating area.
            if (GlobalParameter.Instance.ListMultiplePolygon.Count == 0)
            {
                // Get list Multiple Polygon
                OperationResult operationResultMP = await GlobalParameter.Instance.RestServices.GetMultiplePolygonArea();
                if (operationResultMP != null && operationResultMP.DataSample!=null)
                {
                    // DataSample is turned back into a string and parsed as JSON into the list of
                    // polygon areas.
                    GlobalParameter.Instance.ListMultiplePolygon = JsonConvert.DeserializeObject<List<PolygonAreaModel>>(operationResultMP.DataSample.ToString());
                }
            }

            bool isInPolygon = false;

            // The loop has no break, so overlapping regions are all added to listRegionOid.
            for (int i = 0; i < GlobalParameter.Instance.ListMultiplePolygon.Count; i++)
            {
                OperationResult opResult = IsPointInPolygon(mapPosition.Lat, mapPosition.Lng, GlobalParameter.Instance.ListMultiplePolygon[i].Data);
                // A result that is neither "not inside" nor NoError (for example 202 for a polygon
                // with fewer than 3 vertices, or Unknown after an exception) stops the
                // confirmation.
                if (opResult.Error != GlobalError.Not_Inside_Polygon)
                {
                    if (opResult.Error != ErrorCode.NoError)
                    {
                        // Remove loading screen
                        await PopupNavigation.Instance.PopAsync(true);

                        GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.AnErrorOccurredWhileRetrievingYourLocation);

                        return;
                    }
                    else
                    {
                        listRegionOid.Add(GlobalParameter.Instance.ListMultiplePolygon[i].Oid);
                        isInPolygon = true;
                    }
                }
            }

            if (!isInPolygon)
            {
                // Remove loading screen
                await PopupNavigation.Instance.PopAsync(true);

                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.TheLocationYouSelectedIsOutsideTheOperatingArea);

                return;
            }

            //Go back to caller page.
            if (!isStopLocation)
            {
                // The calling page receives the selection through MessagingCenter instead of a
                // return value, then this page pops itself.
                MessagingCenter.Instance.Send(new PlaceModel() { PlaceAddress = mapPlaces, ListRegionOid = listRegionOid, Latitude = mapPosition.Lat, Longitude = mapPosition.Lng }, "PlaceSelected");
            }
            else
            {
                MessagingCenter.Instance.Send(new PlaceModel() { PlaceAddress = mapPlaces, ListRegionOid = listRegionOid, Latitude = mapPosition.Lat, Longitude = mapPosition.Lng }, "StopLocationSelected");
            }

            // Remove loading screen
            await PopupNavigation.Instance.PopAsync(true);
            
            // The single loading popup is popped before leaving, so the previous page is not left
            // under a loading overlay.
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
        }

        /// <summary>
        /// Like GetPinLocation_Clicked, but uses the device's current position and its reverse
        /// geocoded address. Neither is stored in mapPosition or mapPlaces.
        /// </summary>
        private async void GetCurrentLocation_Clicked(object sender, EventArgs e)
        {
            //Show Loading
            await PopupNavigation.Instance.PushAsync(new View.Popup.LoadingPopup());

            if (GlobalParameter.Instance.ListMultiplePolygon.Count == 0)
            {
                // Get list Multiple Polygon
                OperationResult operationResultMP = await GlobalParameter.Instance.RestServices.GetMultiplePolygonArea();
                if (operationResultMP != null && operationResultMP.DataSample != null)
                {
                    GlobalParameter.Instance.ListMultiplePolygon = JsonConvert.DeserializeObject<List<PolygonAreaModel>>(operationResultMP.DataSample.ToString());
                }
            }

            // get current location
            Position currentPossition = new Position();

            // Stays empty if the reverse geocoder returns null, so the PlaceModel can carry an
            // empty address.
            string currentPlace = string.Empty;

            try
            {
                // A failed location lookup shows the service's own Message text instead of a
                // generic resource string.
                OperationResult operationResult = await GlobalParameter.Instance.LocalServices.GetCurrentLocation();
                if (operationResult.Error == ErrorCode.NoError)
                {
                    // On success, DataSample is expected to hold a Xamarin.Essentials Location.
                    var location = operationResult.DataSample as Location;

                    currentPossition = new Position(location.Latitude, location.Longitude);

                    var vietmapResult = await GlobalParameter.Instance.RestServices.VietMapReverse(currentPossition.Latitude.ToString(), currentPossition.Longitude.ToString());
                    
                    if (vietmapResult != null)
                    {
                        currentPlace = vietmapResult.display;
                    }
                    
                }
                else
                {
                    // Remove loading screen
                    await PopupNavigation.Instance.PopAsync(true);

                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, operationResult.Message);

                    return;
                }
            }
            catch (System.Exception ex)
            {
                // Remove loading screen
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAllAsync(true);
                }

                Crashes.TrackError(ex);

                // Exceptions from the location or geocoding calls close all popups, are sent to
                // App Center, and end the method with a generic error message.
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.AnErrorOccurredWhileRetrievingYourLocation);

                return;
            }

            // Check position is in Raadius
            listRegionOid.Clear();

            bool isInPolygon = false;

            // Same region test as the pin button: every polygon containing the device position
            // adds its Oid, and any unexpected error code stops the method.
            for (int i = 0; i < GlobalParameter.Instance.ListMultiplePolygon.Count; i++)
            {
                OperationResult opResult = IsPointInPolygon(currentPossition.Latitude, currentPossition.Longitude, GlobalParameter.Instance.ListMultiplePolygon[i].Data);
                if (opResult.Error != GlobalError.Not_Inside_Polygon)
                {
                    if (opResult.Error != ErrorCode.NoError)
                    {
                        // Remove loading screen
                        await PopupNavigation.Instance.PopAsync(true);

                        GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.AnErrorOccurredWhileRetrievingYourLocation);

                        return;
                    }
                    else
                    {
                        listRegionOid.Add(GlobalParameter.Instance.ListMultiplePolygon[i].Oid);
                        isInPolygon = true;
                    }
                }
            }

            // No polygon contains the device position, or none are loaded.
            if (!isInPolygon)
            {
                // Remove loading screen
                await PopupNavigation.Instance.PopAsync(true);

                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.TheLocationYouSelectedIsOutsideTheOperatingArea);

                return;
            }

            //Go back to caller page.
            if (!isStopLocation)
            {
                // The topic is chosen by isStopLocation as in GetPinLocation_Clicked, but the
                // payload carries the device coordinates.
                MessagingCenter.Instance.Send(new PlaceModel() { PlaceAddress = currentPlace, ListRegionOid = listRegionOid, Latitude = currentPossition.Latitude, Longitude = currentPossition.Longitude }, "PlaceSelected");
            }
            else
            {
                MessagingCenter.Instance.Send(new PlaceModel() { PlaceAddress = currentPlace, ListRegionOid = listRegionOid, Latitude = currentPossition.Latitude, Longitude = currentPossition.Longitude }, "StopLocationSelected");
            }

            // Remove loading screen
            while (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                // Every popup is popped one by one, not just the single loading popup, before the
                // page is closed.
                await PopupNavigation.Instance.PopAsync(true);
            }

            await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
        }

        /// <summary>
        /// Opens SearchLocationPage. The chosen address comes back through the "SearchAddress"
        /// message, which GetPossitionFromAddress handles.
        /// </summary>
        async void SearchButton_Tapped(object sender, EventArgs e)
        {
            //Show Loading
            await PopupNavigation.Instance.PushAsync(new View.Popup.LoadingPopup());

            // Clearing the flag makes the OnAppearing that runs after the search page closes skip
            // the init and start-marker logic.
            isBegining = false;

            SearchLocationPage page = new SearchLocationPage(-1);

            await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(page);

            // The loading popup is popped once the push has finished, while the search page is on
            // top.
            await PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Handles the "SearchAddress" message. It geocodes the address and, for the first cached
        /// polygon that contains the result, stores the coordinates, redraws the marker and shows
        /// the address text. If no polygon matches, it closes the popups and warns. A null geocoder
        /// result does nothing.
        /// </summary>
        private async void GetPossitionFromAddress(string address)
        {
            try
            {
                // Vietmap
                ApiVietMapAutoCompleteClass vietMapModel = await GlobalParameter.Instance.RestServices.VietMapGeocodePlace(address);

                // This relies on ListMultiplePolygon being loaded already; if the list is empty,
                // every address is reported as outside the operating area.
                if (vietMapModel != null)
                {
                    bool isInPolygon = false;
                    //Check Position in multiple polygon area
                    for (int i = 0; i < GlobalParameter.Instance.ListMultiplePolygon.Count; i++)
                    {
                        if (IsPointInPolygon(vietMapModel.lat, vietMapModel.lng, GlobalParameter.Instance.ListMultiplePolygon[i].Data).Error == ErrorCode.NoError)
                        {
                            // The label shows the address string as it was searched, not the
                            // geocoder's display text.
                            mapPlaces = address;

                            mapPosition = new LatLngModel(vietMapModel.lat, vietMapModel.lng);

                            await webView.EvaluateJavaScriptAsync("delMarker()");
                            await webView.EvaluateJavaScriptAsync("newMarker(\"" + vietMapModel.lat.ToString().Replace(',', '.') + "\",\"" + vietMapModel.lng.ToString().Replace(',', '.') + "\", \"marker\")");
                            await webView.EvaluateJavaScriptAsync("centerMap(\"" + vietMapModel.lat.ToString().Replace(',', '.') + "\",\"" + vietMapModel.lng.ToString().Replace(',', '.') + "\")");
                            await webView.EvaluateJavaScriptAsync("show()");

                            labelAddress.Text = mapPlaces;
                            isInPolygon = true;
                            break;
                        }
                        else
                        {
                            isInPolygon = false;
                        }
                    }

                    if (!isInPolygon)
                    {
                        // Remove loading screen
                        if (PopupNavigation.Instance.PopupStack.Count > 0)
                        {
                            await PopupNavigation.Instance.PopAllAsync(true);
                        }

                        // The warning is shown only after the popup stack has been emptied.
                        if (PopupNavigation.Instance.PopupStack.Count == 0)
                        {
                            GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.TheLocationYouSelectedIsOutsideTheOperatingArea);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Mean latitude of the three vertices, i.e. the triangle's centroid latitude.
        /// </summary>
        private double TriangleCentroidLat(LatLngModel AA, LatLngModel BB, LatLngModel CC)
        {
            return (AA.Lat + BB.Lat + CC.Lat) / 3;
        }

        private double TriangleCentroidLng(LatLngModel AA, LatLngModel BB, LatLngModel CC)
        {
            return (AA.Lng + BB.Lng + CC.Lng) / 3;
        }

        /// <summary>
        /// Shoelace formula with Lat as one axis and Lng as the other, in squared degrees. Example:
        /// (0,0),(0,2),(2,0) gives |0 − 4 + 0| / 2 = 2.
        /// </summary>
        private double TriangleArea(LatLngModel AA, LatLngModel BB, LatLngModel CC)
        {
            return Math.Abs((AA.Lat - BB.Lat) * (AA.Lng + BB.Lng) + (BB.Lat - CC.Lat) * (BB.Lng + CC.Lng) + (CC.Lat - AA.Lat) * (CC.Lng + AA.Lng)) / 2;
        }

        /// <summary>
        /// Splits the polygon into a fan of triangles from vertex 0 and averages their centroids,
        /// weighted by area. For the square (0,0),(0,2),(2,2),(2,0) the triangles have centroids
        /// (2/3,4/3) and (4/3,2/3), each with area 2, so the result is (4/4, 4/4) = (1,1).
        /// </summary>
        private LatLngModel PolygonCentroid(List<LatLngModel> list)
        {
            double cx = 0, cy = 0, all_area = 0;
            // With fewer than 3 vertices the loop does not run, all_area stays 0, and (0,0) is
            // returned.
            for (int i = 1; i < list.Count - 1; i++)
            {
                double centroidLat = TriangleCentroidLat(list[0], list[i], list[i + 1]);
                double centroidLng = TriangleCentroidLng(list[0], list[i], list[i + 1]);
                double area = TriangleArea(list[0], list[i], list[i + 1]);

                cx = cx + centroidLat * area;
                cy = cy + centroidLng * area;

                all_area = all_area + area;
            }
            if (all_area != 0)
            {
                return new LatLngModel(cx / all_area, cy / all_area);
            }
            // else
            return new LatLngModel(0, 0);
        }

        /// <summary>
        /// Returns true when the current point is within 50 km of the polygon's centroid. Distance
        /// is measured with Location.CalculateDistance in kilometres.
        /// </summary>
        private bool DistanceCoordinates(LatLngModel current, List<LatLngModel> list)
        {
            var center = PolygonCentroid(list);
            Location startLocation = new Location(center.Lat, center.Lng);
            if(Location.CalculateDistance(current.Lat, current.Lng, startLocation, DistanceUnits.Kilometers) > 50){
                return false;
            }
            return true;
        }

        /// <summary>
        /// check in polygon
        /// </summary>
        /// <param name="testLat"></param>
        /// <param name="testLon"></param>
        /// <param name="polygon"></param>
        /// <returns></returns>
        public OperationResult IsPointInPolygon(double testLat, double testLon, List<LatLngModel> polygon)
        {
            // The result starts with no error code set. Every path below assigns Error before
            // returning.
            OperationResult opResult = new OperationResult();

            try
            {
                int sides = polygon.Count;

                // this is the # of sides of the polygon

                if (sides < 3)
                {
                    // Code 202 is returned without any test when the polygon has fewer than 3
                    // vertices.
                    opResult.Error = 202;
                    return opResult;
                }

                bool isInside = false;

                // Even-odd ray casting: j trails i, so each pass looks at the edge from vertex j
                // to vertex i, starting with the closing edge from the last vertex to the first.
                for (int i = 0, j = sides - 1; i < sides; j = i++)
                {
                    double vertAlt = polygon[i].Lat;

                    double vertOrd = polygon[i].Lng;

                    double verJlt = polygon[j].Lat;

                    double verJrd = polygon[j].Lng;

                    // The edge counts when its end latitudes lie on different sides of testLat and
                    // the crossing longitude is east of testLon. Because of the && short-circuit,
                    // the division only runs for a straddling edge, so verJlt − vertAlt is never
                    // zero there. For the square above with test point (1,1), only edge
                    // (2,0)→(2,2) is crossed, at longitude 2, so the point is inside.
                    if (vertAlt > testLat != verJlt > testLat && testLon < (verJrd - vertOrd) * (testLat - vertAlt) / (verJlt - vertAlt) + vertOrd)
                    {
                        isInside = !isInside;
                    }
                }

                // An odd number of crossings means the point is inside.
                opResult.Error = isInside ? GlobalError.NO_ERROR : GlobalError.Not_Inside_Polygon;
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex);

                // Any exception is sent to App Center and reported as GlobalError.Unknown, which
                // the callers treat as a retrieval error.
                opResult.Error = GlobalError.Unknown;
            }

            return opResult;
        }

        #endregion
        /// <summary>
        /// Pops the page without awaiting and without publishing any selection.
        /// </summary>
        void BackButton_Clicked(object sender, EventArgs e)
        {
            Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
        }

        /// <summary>
        /// Passes a new SignalR connection id to the map script, which was given the earlier id in
        /// init.
        /// </summary>
        public async void UpdateConnectionID(string connectionID)
        {
            await webView.EvaluateJavaScriptAsync("UpdateSignalRConnectionId(\"" + connectionID + "\")");
        }
    }
}
