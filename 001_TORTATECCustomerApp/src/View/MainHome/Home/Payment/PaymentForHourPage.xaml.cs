/*
 * Payment page that can be left only through its own back button, which returns to the navigation
 * root.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TORTATEC.CustomerApp.Services;

namespace TORTATEC.CustomerApp.View.MainHome.Home.Payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentForHourPage : ContentPage
    {
        public PaymentForHourPage()
        {
            InitializeComponent();
            BindableLayout.SetItemTemplate(billingDetail, new DataTemplate(new BillingDetailTemplate().LoadDataTemplate));
            // Notifies any "ProfileUpdated" subscribers, with an empty string as sender, each time
            // this page is built.
            MessagingCenter.Instance.Send<string>(string.Empty, "ProfileUpdated");
        }

       
		protected override bool OnBackButtonPressed()
		{
            // True marks the press as handled, so the hardware back button does nothing here.
            return true;
		}
        
        void BackButton_Clicked(System.Object sender, System.EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopToRootAsync();
        }
    }
}
