/*
 * Loads the order history from the REST service into the list when the page is built, and when an
 * order is picked it fetches that order's trip billing and opens the matching payment history
 * page. Before that page is pushed, the order's id and a TripBillingInfor are written into
 * GlobalParameter.Instance.CurrentService. A LoadingPopup is shown while billing is fetched, and
 * each exit path closes it. The selected order is cleared after each outcome.
 */
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using TORTATEC.CustomerApp.ViewModel.Account.OrderHistory;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.View.Popup;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TORTATEC.CustomerApp.Model.Enum;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome
{
    /// <summary>
    /// Class OrderHistoryPage.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderHistoryPage : ContentPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderHistoryPage" /> class.
        /// </summary>
        public OrderHistoryPage()
        {
            InitializeComponent();
            // Init is async void, so the constructor returns before the request finishes and the
            // list fills in later. Exceptions from it do not reach the caller.
            Init();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private async void Init()
        {
            // The list starts empty so that the NotUserLogedIn case, which breaks without
            // assigning, still shows an empty list at the end.
            viewModel.ListOrder = new List<ResponseHistorySalesOrdersItemModel>();

            var result = await GlobalParameter.Instance.RestServices.HistorySalesOrders();
            switch (result.Error)
            {

                case (int)SGResultApi.Success:
                    // The payload in DataSample is turned back into a JSON string and deserialized
                    // into the order item list.
                    viewModel.ListOrder =
                        JsonConvert.DeserializeObject<List<ResponseHistorySalesOrdersItemModel>>(result.DataSample
                            .ToString());

                    break;
                case (int)SGResultApi.NotUserLogedIn:
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification,
                        AppResource.PleaseLogInToContinue);

                    break;
                default:
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error,
                        AppResource.ThereWasAnErrorTryingToConnectToTheServer);
                    // This returns rather than breaks, so ItemsSource is left as it was instead of
                    // being replaced by an empty list.
                    return;
            }

            // The list is copied into a new ObservableCollection each time Init runs.
            collectionView.ItemsSource = new ObservableCollection<ResponseHistorySalesOrdersItemModel>(viewModel.ListOrder);
        }

        /// <summary>
        /// Handles the Clicked event of the BackButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void BackButton_Clicked(object sender, EventArgs e)
        {
            // This pops from the application's main page navigation stack, not from this page's
            // own Navigation.
            Application.Current.MainPage.Navigation.PopAsync();
        }

        /// <summary>
        /// Details the clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private async void Detail_Clicked(object sender, SelectionChangedEventArgs e)
        {
            // This is set on paths where the loading popup may still be open, so the check at the
            // end can pop it.
            var closeLoading = false;
            try
            {
                // Obsolete orders skip the request entirely. No popup is pushed for them, so there
                // is nothing to close.
                if (viewModel.SelectOrder.Status != SalesOrderStatusEnum.Obsolete)
                {
                    await PopupNavigation.Instance.PushAsync(new LoadingPopup());
                    var orderOid = viewModel.SelectOrder.SalesOrderOid;
                    // The id is stored before the request, so CurrentService points at this order
                    // even when billing fails.
                    GlobalParameter.Instance.CurrentService.ServiceOid = orderOid;
                    var result = await GlobalParameter.Instance.RestServices.GetTripBilling(orderOid);

                    switch (result.Error)
                    {
                        case (int)SGResultApi.NotUserLogedIn:
                            await PopupNavigation.Instance.PopAsync();
                            GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.PleaseLogInToContinue);
                            closeLoading = true;
                            break;
                        case (int)SGResultApi.Success:
                            var dataResult = JsonConvert.DeserializeObject<BillingInfoSalesOrderModelApiResultModel>(result.DataSample.ToString());
                            if (dataResult != null)
                            {
                                // The Estimate example: Hours 1, Minutes 5, Seconds 30 gives "1
                                // hour 5 minute 30 second", with each unit word taken from
                                // AppResource. Area is always District plus " 1", whatever the
                                // data says. BillingDate is the moment the details are opened.
                                GlobalParameter.Instance.CurrentService.TripBilling = new TripBillingInfor()
                                {
                                    CustomerName = viewModel.SelectOrder.ContactName,
                                    CustomerPhone = viewModel.SelectOrder.ContactPhone,
                                    Estimate = $"{dataResult.Data.Estimate.Hours} " + AppResource.hour +
                                               $" {dataResult.Data.Estimate.Minutes} " + AppResource.minute +
                                               $" {dataResult.Data.Estimate.Seconds} " + AppResource.second,
                                    Area = AppResource.District + " 1",
                                    ServiceType = dataResult.Data.ServiceType,
                                    Data = dataResult.Data,
                                    Total = dataResult.Data.Total,
                                    BillingDate = DateTime.Now
                                };

                                // Only these two service types push a page and close the popup
                                // here. For any other type, no page opens and the selection stays
                                // set; closeLoading then lets the final check pop the popup.
                                switch (dataResult.Data.ServiceType)
                                {
                                    case OperationalSalesOrderServiceType.TaxiByHour:
                                        await PopupNavigation.Instance.PopAsync();
                                        await Application.Current.MainPage.Navigation.PushAsync(new Home.Payment.HistoryPaymentByHourPage());
                                        viewModel.SelectOrder = null;
                                        break;

                                    case OperationalSalesOrderServiceType.TaxiByPickupPoint:
                                        await PopupNavigation.Instance.PopAsync();
                                        await Application.Current.MainPage.Navigation.PushAsync(new Home.Payment.HistoryPaymentByStationPage());
                                        viewModel.SelectOrder = null;
                                        break;
                                }
                                closeLoading = true;
                            }
                            else
                            {
                                // An empty deserialization result is reported as a server
                                // connection error.
                                await PopupNavigation.Instance.PopAsync();
                                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error,
                                AppResource.ThereWasAnErrorTryingToConnectToTheServer);
                                viewModel.SelectOrder = null;
                            }


                            break;
                        default:
                            await PopupNavigation.Instance.PopAsync();
                            // Every error code other than success or not-logged-in is shown as a
                            // canceled trip with no bill.
                            GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.TheTripWasCanceledSoThereIsNoBill);
                            viewModel.SelectOrder = null;
                            break;

                    }

                }
                else
                {
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.TheTripWasCanceledSoThereIsNoBill);
                    viewModel.SelectOrder = null;
                }
            }
            catch
            {
                // A cleared selection comes back here with no order; an order that failed closes its loading and says so.
                closeLoading = viewModel.SelectOrder != null;
                if (closeLoading)
                {
                    // An order that throws anywhere in the try is reported as a connection error.
                    // Its popup, if one is still open, is popped by the final check.
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, AppResource.ThereWasAnErrorTryingToConnectToTheServer);
                }
                viewModel.SelectOrder = null;
            }

            // The stack count guards against popping when nothing is open. For example, after the
            // by-hour branch has already popped the loading popup and pushed its page, the stack
            // is empty and no second pop happens.
            if (closeLoading && PopupNavigation.Instance.PopupStack.Count != 0)
            {
                await PopupNavigation.Instance.PopAsync();
            }
        }
    }
}
