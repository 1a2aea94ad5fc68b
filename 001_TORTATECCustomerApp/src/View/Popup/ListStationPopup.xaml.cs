/*
 * Shows the current trip's stops in a popup list and closes it from a button. Init asks the REST
 * service for the current trip, copies its locations into StopList without the first one, and
 * binds them to the list. Both the constructor and DisplayList call Init, and a failed or throwing
 * load shows an error message box.
 */
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Utilities;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#pragma warning disable 1591

namespace TORTATEC.CustomerApp.View.Popup
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ListStationPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        Collection<LocationApiModel> _stopList;
        public Collection<LocationApiModel> StopList { 
            get => _stopList;
            set
            {
                _stopList = value;
                // A null property name raises change notification for every property at once.
                OnPropertyChanged(null);
            }
        }

        /// <summary>
        /// Callers cannot await this method, so it returns at its first await and the list fills in
        /// later.
        /// </summary>
        async void Init()
        {
            try
            {
                var resultTripInfo = await GlobalParameter.Instance.RestServices.GetCurrentTripInfor();
                if(resultTripInfo.Error == ErrorCode.NoError)
                {
                    var tripInfo = JsonConvert.DeserializeObject<ApiCurrentTripInfor>(resultTripInfo.DataSample.ToString());
                    StopList = new Collection<LocationApiModel>(tripInfo.Locations);
                    // If the trip has no locations this throws, and the catch shows the error
                    // message.
                    StopList.RemoveAt(0);
                    listStation.ItemsSource = new Collection<LocationApiModel>();
                    if (StopList != null)
                    {
                        listStation.ItemsSource = StopList;
                    }
                }
                else
                {
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, AppResource.ErrorLoadingData);
                }
            }
            catch
            {
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Error, AppResource.ErrorLoadingData);
            }
           
        }
        public ListStationPopup()
		{
			InitializeComponent();
            Init();
        }

        public void DisplayList()
        {
            Init();
            // This runs before Init's load finishes, so it binds the StopList from the previous
            // load until the new one replaces it.
            listStation.ItemsSource = new Collection<LocationApiModel>();
            if (StopList != null)
            {
                listStation.ItemsSource = StopList;
            }
        }


        private void Button_Clicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync(true);
        }
    }
}
