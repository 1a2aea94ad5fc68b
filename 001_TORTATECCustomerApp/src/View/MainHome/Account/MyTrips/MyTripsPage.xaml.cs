/*
 * Code-behind for a compiled XAML page that builds its layout and leaves the page when its back
 * button is clicked.
 */
using TORTATEC.CustomerApp.ViewModel.Account.MyTrips;
using Syncfusion.ListView.XForms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Account.MyTrips
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MyTripsPage : ContentPage
	{
		public MyTripsPage()
		{
			InitializeComponent();
		}

		void BackButton_Clicked(object sender, EventArgs e)
        {
			// Pops from the app's main page navigation stack, not this page's own, without
			// awaiting the pop.
			Application.Current.MainPage.Navigation.PopAsync();
        }
    }
}
