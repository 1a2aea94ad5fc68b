/*
 * Lets a logged-in customer choose between renting a bus by the hour or by stop station, toggling
 * which form and description are visible. The constructor starts GenerateGUI, which loads three
 * price policy lists through the view model one after another. Each successful result is cached in
 * the GlobalParameter singleton, and the view model is then reloaded from that cache, so a failed
 * call falls back to whatever an earlier load stored. The rent button checks the device clock
 * against server time under a loading popup, then pushes the chosen rental page.
 */
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.View.BusForRent;
using TORTATEC.CustomerApp.View.Popup;
using TORTATEC.CustomerApp.ViewModel.MainHome.Home.BusForRent;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.BusForRent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RentBusPage : ContentPage
    {
        /// <summary>
        /// False on load and after a stop-station tap, true after an hour tap; RentButton_Clicked
        /// reads it to pick the next page.
        /// </summary>
        private bool isRentForHour;

        public RentBusPage()
        {
            InitializeComponent();
            listPolicyByTime.ItemTemplate = CreateBusItemTemplate();
            // GenerateGUI is async void and is not awaited, so the page appears before the policy
            // lists arrive.
            GenerateGUI();
        }

        private void BackButton_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopAsync();
        }

        private void RentBusForStopStation_Tapped(object sender, EventArgs e)
        {
            // Highlights the tapped option and resets the other one, mirroring
            // RentBusForHour_Tapped.
            rentForStopStation.Border.Color = Color.FromHex("FF0099");
            rentForStopStation.BackgroundColor = Color.FromHex("F4EAE7");

            rentForHour.Border.Color = Color.Black;
            rentForHour.BackgroundColor = Color.White;

            isRentForHour = false;
            rentForHourForm.IsVisible = false;
            rentForHourDescription.IsVisible = false;
            rentForStopStationDescription.IsVisible = true;
            rentForStopStationForm.IsVisible = true;
        }

        private async void GenerateGUI()
        {
            try
            {
                // Each of the three fetches has its own try block, so one failure does not skip
                // the later loads.
                var result = await viewModel.GetPricePolicyByTime();
                if (result.Error == ErrorCode.NoError)
                {
                    isRentForHour = false;
                    rentForHourForm.IsVisible = false;

                    var itemsPolicyByTime = new List<ResponseItemPricePolicyItemByTimeModel>();
                    // If DataSample is not this model type, the member access throws and the empty
                    // catch leaves the cached global list unchanged.
                    itemsPolicyByTime.AddRange((result.DataSample as ResponsePricePolicyByTimeModel).ItemPricePolicy);

                    if (itemsPolicyByTime != null)
                    {
                        viewModel.ListPolicyByTime = itemsPolicyByTime;
                        GlobalParameter.Instance.ListPolicyByTime = itemsPolicyByTime;
                    }
                }
            }
            catch
            {
            }

            // Runs whatever the outcome; after a failed fetch the view model gets the previously
            // cached list, which may be null if nothing was ever loaded.
            viewModel.ListPolicyByTime = GlobalParameter.Instance.ListPolicyByTime;

            try
            {
                var result = await viewModel.GetPricePolicyByStopStation();
                if (result.Error == ErrorCode.NoError)
                {
                    rentForStopStationForm.IsVisible = true;

                    var itemsPolicyByStopStation = new List<ResponseItemPricePolicyItemByTimeModel>();
                    // The stop-station response is read with the same by-time model types as the
                    // hourly policies.
                    itemsPolicyByStopStation.AddRange((result.DataSample as ResponsePricePolicyByTimeModel).ItemPricePolicy);

                    if (itemsPolicyByStopStation != null)
                    {
                        viewModel.ListPolicyByStation = itemsPolicyByStopStation;
                        GlobalParameter.Instance.ListPolicyByStation = itemsPolicyByStopStation;
                    }
                }
            }
            catch
            {
            }

            viewModel.ListPolicyByStation = GlobalParameter.Instance.ListPolicyByStation;

            try
            {
                var result = await viewModel.GetPricePolicyByMultipleRegions();
                if (result.Error == ErrorCode.NoError)
                {
                    // A successful multiple-region load also shows the stop-station form.
                    rentForStopStationForm.IsVisible = true;

                    var itemsPolicyByMultipleRegion = new List<ResponseItemPricePolicyItemByMultipleRegionModel>();
                    itemsPolicyByMultipleRegion.AddRange((result.DataSample as ResponsePricePolicyByMultipleRegionModel).ItemPricePolicy);

                    if (itemsPolicyByMultipleRegion != null)
                    {
                        viewModel.ListPolicyByMultipleRegions = itemsPolicyByMultipleRegion;
                        GlobalParameter.Instance.ListPolicyByMultipleRegions = itemsPolicyByMultipleRegion;
                    }
                }
            }
            catch
            {
            }

            viewModel.ListPolicyByMultipleRegions = GlobalParameter.Instance.ListPolicyByMultipleRegions;

            // Regions come from the cached polygon list rather than from any fetch here; the first
            // region becomes the default "from" filter when any exist.
            viewModel.ListRegions = new Xamarin.CommunityToolkit.ObjectModel.ObservableRangeCollection<PolygonAreaModel>(GlobalParameter.Instance.ListMultiplePolygon);
            if (viewModel.ListRegions != null && viewModel.ListRegions.Count > 0)
                viewModel.SelectedFilterFrom = viewModel.ListRegions[0];
        }

        private void RentBusForHour_Tapped(object sender, EventArgs e)
        {
            rentForHour.Border.Color = Color.FromHex("FF0099");
            rentForHour.BackgroundColor = Color.FromHex("F4EAE7");

            rentForStopStation.Border.Color = Color.Black;
            rentForStopStation.BackgroundColor = Color.White;

            isRentForHour = true;
            rentForHourForm.IsVisible = true;
            rentForHourDescription.IsVisible = true;
            rentForStopStationForm.IsVisible = false;
            rentForStopStationDescription.IsVisible = false;
        }

        private async void RentButton_Clicked(object sender, EventArgs e)
        {
            // The login check comes before any network work, so a logged-out user sees only the
            // message.
            if (!GlobalParameter.Instance.IsLogin)
            {
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(
                        AppResource.Notification,
                        AppResource.PleaseLogInToUseThisFeature);
                return;
            }

            try
            {
                // Every exit below removes this popup: on a clock mismatch, on a server error,
                // after navigation, or through PopAllAsync on an exception.
                await PopupNavigation.Instance.PushAsync(new LoadingPopup());

                var result = await GlobalParameter.Instance.RestServices.GetServerCurrentDateTime();
                if (result.Error == ErrorCode.NoError)
                {
                    // Device minus server time, e.g. device 10:15 and server 10:00 gives +15
                    // minutes, which exceeds 10 and blocks the rental; any gap within ±10 minutes
                    // passes.
                    TimeSpan ts = DateTime.Now - (DateTime)result.DataSample;
                    if (ts.TotalMinutes > 10 || ts.TotalMinutes < -10)
                    {
                        await PopupNavigation.Instance.PopAsync();
                        GlobalParameter.Instance.LocalServices.DisplayMessageBox(
                            AppResource.Notification,
                            AppResource.ResetTimeZoneGMT7);
                        return;
                    }
                }
                else
                {
                    await PopupNavigation.Instance.PopAsync();
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(
                        AppResource.Notification,
                            result.Message);
                    return;
                }
            }
            catch (Exception ex)
            {
                // An exception here is logged and the code still goes on to navigation, with the
                // popup still shown until the later PopAsync.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }

            try
            {
                if (isRentForHour)
                {
                    // The hourly page receives the by-time policies, while the station page is
                    // built without arguments.
                    var rentForHourPage = new RentForHourPage(viewModel.ListPolicyByTime);

                    await Application.Current.MainPage.Navigation.PushAsync(rentForHourPage);
                }
                else
                {
                    var rentForStationPage = new RentBusForStation();

                    await Application.Current.MainPage.Navigation.PushAsync(rentForStationPage);
                }

                // The popup is removed only after the push completes.
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                // PopAllAsync is called only when a popup is still on the stack.
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAllAsync();
                }
            }
        }

        private void ClosePopUp_Tapped(object sender, EventArgs e)
        {
            // Hides the region list overlay opened by fromEntry_Tapped.
            gridListRegionsFrom.IsVisible = false;
        }

        private void fromEntry_Tapped(object sender, EventArgs e)
        {
            gridListRegionsFrom.IsVisible = true;
        }

        private async void ReFilter(object sender, EventArgs e)
        {
            // The filter runs between showing and clearing the loading popup, and PopAllAsync then
            // removes every open popup, not just this one.
            await PopupNavigation.Instance.PushAsync(new LoadingPopup());

            try
            {
                viewModel.FilterItemsFrom();
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }

            await PopupNavigation.Instance.PopAllAsync();
        }
    }
}
