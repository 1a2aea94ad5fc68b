/*
 * Searches places for the typed text, keeps only those whose geocoded point lies inside one of the
 * shared area polygons, and lets the user pick one to send to other pages. Typing runs a search at
 * once and then restarts a one-shot one-second timer that repeats the search on whatever text is
 * current when it fires. The search button runs the same search behind a loading popup. Each
 * search fetches autocomplete places, fills the shared polygon list in GlobalParameter if it is
 * empty, geocodes every place and tests its point with IsPointInPolygon. Selecting a row closes
 * the page, then sends the place and the ids of every polygon containing it through
 * MessagingCenter.
 */
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Model.Enum;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.View.Popup;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Timers;

namespace TORTATEC.CustomerApp.View.MainHome.Map
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchLocationPage : ContentPage
    {
        /// <summary>
        /// Collection the list view shows; each search clears it and refills it with the display
        /// text of places found inside some polygon.
        /// </summary>
        private ObservableCollection<string> result = new ObservableCollection<string>();
        private Timer inputTimer;
        /// <summary>
        /// Holds the constructor's index; -1 makes a selection go out as "PlaceSelected", any other
        /// value as "StopLocationSelected".
        /// </summary>
        private int state;
        /// <summary>
        /// Reused for each selection: cleared, then filled with the Oid of every polygon that
        /// contains the selected point.
        /// </summary>
        private List<string> listRegionOid = new List<string>();

        public SearchLocationPage(int index = -1)
        {
            InitializeComponent();
            state = index;
            // Not awaited, so the constructor goes on while the geocode request runs.
            Check_Address();
            sfListView.ItemsSource = result;

            // Paired with Entry_TextChanged, which stops it on each keystroke and starts it again
            // when its own search ends.
            inputTimer = new Timer();

            inputTimer.Interval = 1000;

            // just run once
            inputTimer.AutoReset = false;

            // Elapsed comes on a worker thread: the search reads the entry and fills the list on the UI thread
            inputTimer.Elapsed += (s, e) => Device.BeginInvokeOnMainThread(() => InputTimer_Elapsed(s, e));
        }

        /// <summary>
        /// Geocodes one fixed address and checks it against the polygons already in the shared
        /// list, without loading them, so an empty list leaves the field untouched. If the point is
        /// inside any polygon, the field is pointed at a new three-entry collection.
        /// </summary>
        private async void Check_Address()
        {
            var vietMapModel = await GlobalParameter.Instance.RestServices.VietMapGeocodePlace("12 Sample Street, Example Ward, District 3, Example City");

            for (int i = 0; i < GlobalParameter.Instance.ListMultiplePolygon.Count; i++)
            {
                if (IsPointInPolygon(vietMapModel.lat, vietMapModel.lng, GlobalParameter.Instance.ListMultiplePolygon[i].Data).Error == ErrorCode.NoError)
                {
                    result = new ObservableCollection<string>()
                    {
                        "12 Sample Street, Example Ward, District 3, Example City",
                        "12 Sample Street, Example Ward, District 3, Example City",
                        "12 Sample Street, Example Ward, District 3, Example City"
                    };
                    break;
                }
            }
        }


        private async void BackButton_Clicked(object sender, EventArgs e)
        {
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
        }

        /// <summary>
        /// A search is started for every keystroke. After each await, the entry's current text is
        /// compared with the text this call started with, so an older, slower call returns before
        /// it can overwrite results from a newer one. Such an early return also skips restarting
        /// the timer, because the newer call restarts it.
        /// </summary>
        private async void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            inputTimer.Stop();

            if (!string.IsNullOrEmpty(searchEntry.Text))
            {
                var places = await GlobalParameter.Instance.RestServices.VietMapAutoCompletePlaces(searchEntry.Text);
                // A newer text has its own search: this one leaves the list to it
                if (searchEntry.Text != e.NewTextValue)
                {
                    return;
                }
                if (places != null && places.Count > 0)
                {
                    result.Clear();
                    // The polygon list is fetched at most once while it stays empty; if the fetch
                    // or DataSample is null, the list stays empty, no place passes the test below
                    // and the list view stays cleared.
                    if (GlobalParameter.Instance.ListMultiplePolygon.Count == 0)
                    {
                        var resultMultPoly = await GlobalParameter.Instance.RestServices.GetMultiplePolygonArea();
                        if (resultMultPoly != null && resultMultPoly.DataSample != null)
                        {
                            GlobalParameter.Instance.ListMultiplePolygon = JsonConvert.DeserializeObject<List<PolygonAreaModel>>(resultMultPoly.DataSample.ToString());
                        }
                    }
                    foreach (var place in places)
                    {
                        var vietMapModel = await GlobalParameter.Instance.RestServices.VietMapGeocodePlace(place.address);
                        if (searchEntry.Text != e.NewTextValue)
                        {
                            return;
                        }

                        // Stops at the first containing polygon, so a place inside several
                        // polygons is added only once.
                        for (int i = 0; i < GlobalParameter.Instance.ListMultiplePolygon.Count; i++)
                        {
                            if (IsPointInPolygon(vietMapModel.lat, vietMapModel.lng, GlobalParameter.Instance.ListMultiplePolygon[i].Data).Error == ErrorCode.NoError)
                            {
                                result.Add(place.display);
                                break;
                            }
                        }
                    }
                    sfListView.ItemsSource = result;
                }
            }
            inputTimer.Start();
        }



        /// <summary>
        /// Runs on the UI thread through the constructor's handler, one second after the last
        /// keystroke's search ends. The text is read first so the staleness checks after each await
        /// compare against it; empty text does nothing.
        /// </summary>
        private async void InputTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            string text = searchEntry.Text;
            if (!string.IsNullOrEmpty(searchEntry.Text))
            {
                var places = await GlobalParameter.Instance.RestServices.VietMapAutoCompletePlaces(searchEntry.Text);
                // A newer text has its own search: this one leaves the list to it
                if (searchEntry.Text != text)
                {
                    return;
                }
                if (places != null && places.Count > 0)
                {
                    result.Clear();
                    if (GlobalParameter.Instance.ListMultiplePolygon.Count == 0)
                    {
                        var resultMultPoly = await GlobalParameter.Instance.RestServices.GetMultiplePolygonArea();
                        if (resultMultPoly != null && resultMultPoly.DataSample != null)
                        {
                            GlobalParameter.Instance.ListMultiplePolygon = JsonConvert.DeserializeObject<List<PolygonAreaModel>>(resultMultPoly.DataSample.ToString());
                        }
                    }
                    foreach (var place in places)
                    {
                        var vietMapModel = await GlobalParameter.Instance.RestServices.VietMapGeocodePlace(place.address);
                        if (searchEntry.Text != text)
                        {
                            return;
                        }

                        for (int i = 0; i < GlobalParameter.Instance.ListMultiplePolygon.Count; i++)
                        {
                            if (IsPointInPolygon(vietMapModel.lat, vietMapModel.lng, GlobalParameter.Instance.ListMultiplePolygon[i].Data).Error == ErrorCode.NoError)
                            {
                                result.Add(place.display);
                                break;
                            }
                        }
                    }
                    sfListView.ItemsSource = result;
                }
            }


        }


        /// <summary>
        /// Even-odd ray casting with Lat as x and Lng as y: each edge the test point's ray crosses
        /// flips isInside, and an odd count means inside. Fewer than three vertices gives error
        /// 202; a null polygon or element throws, which is reported and returned as
        /// GlobalError.Unknown. Callers treat only ErrorCode.NoError as inside.
        /// </summary>
        public OperationResult IsPointInPolygon(double testLat, double testLon, List<LatLngModel> polygon)
        {
            var result = new OperationResult();

            try
            {
                // Check if the polygon has at least 3 vertices
                int numberOfVertices = polygon.Count;
                if (numberOfVertices < 3)
                {
                    result.Error = 202;
                    return result;
                }

                bool isInside = false;

                // Iterate through each edge of the polygon
                for (int i = 0, j = numberOfVertices - 1; i < numberOfVertices; j = i++)
                {
                    double xi = polygon[i].Lat;
                    double yi = polygon[i].Lng;
                    double xj = polygon[j].Lat;
                    double yj = polygon[j].Lng;

                    // Check if the test point is inside the edge
                    if ((xi > testLat != xj > testLat) &&
                        (testLon < (((yj - yi) * (testLat - xi)) / (xj - xi)) + yi))
                    {
                        isInside = !isInside;
                    }
                }
                result.Error = isInside == true ? GlobalError.NO_ERROR : GlobalError.Not_Inside_Polygon;
            }
            catch (Exception e)
            {

                Crashes.TrackError(e);
                result.Error = GlobalError.Unknown;
            }

            return result;

        }


        /// <summary>
        /// The page is popped before any work runs, so the lookups and messages happen after it has
        /// closed. The selected text is geocoded again, and unlike the searches, every containing
        /// polygon is recorded rather than only the first.
        /// </summary>
        private async void sfListView_SelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
            try
            {
                listRegionOid.Clear();
                var vietMapModel = await GlobalParameter.Instance.RestServices.VietMapGeocodePlace(sfListView.SelectedItem.ToString());
                if (GlobalParameter.Instance.ListMultiplePolygon.Count == 0)
                {
                    var resultMultPoly = await GlobalParameter.Instance.RestServices.GetMultiplePolygonArea();
                    if (resultMultPoly != null && resultMultPoly.DataSample != null)
                    {
                        GlobalParameter.Instance.ListMultiplePolygon = JsonConvert.DeserializeObject<List<PolygonAreaModel>>(resultMultPoly.DataSample.ToString());
                    }
                }
                for (int i = 0; i < GlobalParameter.Instance.ListMultiplePolygon.Count; i++)
                {
                    if (IsPointInPolygon(vietMapModel.lat, vietMapModel.lng, GlobalParameter.Instance.ListMultiplePolygon[i].Data).Error == ErrorCode.NoError)
                    {
                        listRegionOid.Add(GlobalParameter.Instance.ListMultiplePolygon[i].Oid);
                    }
                }
                // Place messages go out only when the geocode returned a display value; the
                // "SearchAddress" text message below goes out either way, unless an exception was
                // thrown first.
                if (!string.IsNullOrEmpty(vietMapModel.display))
                {
                    if (state != -1)
                    {
                        MessagingCenter.Send(new PlaceModel()
                        {
                            PlaceAddress = sfListView.SelectedItem.ToString(),
                            ListRegionOid = listRegionOid,
                            Latitude = vietMapModel.lat,
                            Longitude = vietMapModel.lng
                        }, "StopLocationSelected");
                    }
                    else
                    {
                        MessagingCenter.Send(new PlaceModel()
                        {
                            PlaceAddress = sfListView.SelectedItem.ToString(),
                            ListRegionOid = listRegionOid,
                            Latitude = vietMapModel.lat,
                            Longitude = vietMapModel.lng
                        }, "PlaceSelected");
                    }
                }
                MessagingCenter.Instance.Send(sfListView.SelectedItem.ToString(), "SearchAddress");
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);

                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.UnknownError);
            }
        }



        /// <summary>
        /// The loading popup is pushed before the search and popped on both branches at the end.
        /// This search has no staleness check, so it always finishes and overwrites the list.
        /// </summary>
        private async void SearchButton_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPopup(), true);

            if (!string.IsNullOrEmpty(searchEntry.Text))
            {
                var places = await GlobalParameter.Instance.RestServices.VietMapAutoCompletePlaces(searchEntry.Text);
                if (places != null && places.Count > 0)
                {
                    result.Clear();
                    if (GlobalParameter.Instance.ListMultiplePolygon.Count == 0)
                    {
                        var resultMultPoly = await GlobalParameter.Instance.RestServices.GetMultiplePolygonArea();
                        if (resultMultPoly != null && resultMultPoly.DataSample != null)
                        {
                            GlobalParameter.Instance.ListMultiplePolygon = JsonConvert.DeserializeObject<List<PolygonAreaModel>>(resultMultPoly.DataSample.ToString());
                        }
                    }
                    foreach (var place in places)
                    {
                        var vietMapModel = await GlobalParameter.Instance.RestServices.VietMapGeocodePlace(place.address);
                        for (int i = 0; i < GlobalParameter.Instance.ListMultiplePolygon.Count; i++)
                        {
                            if (IsPointInPolygon(vietMapModel.lat, vietMapModel.lng, GlobalParameter.Instance.ListMultiplePolygon[i].Data).Error == ErrorCode.NoError)
                            {
                                result.Add(place.display);
                                break;
                            }
                        }
                    }
                    sfListView.ItemsSource = result;
                }
            }

            // With empty text, or when autocomplete finds nothing, the list is not cleared and
            // keeps earlier entries, so the out-of-area message shows only when the list ends up
            // empty.
            if (result.Count <= 0)
            {
                await PopupNavigation.Instance.PopAsync(true);
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.TheAddressYouSelectedIsOutsideBuggyOperatingArea);
            }
            else
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
        }
    }
}
