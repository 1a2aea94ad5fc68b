using Newtonsoft.Json;
using Plugin.FirebasePushNotification;
using Plugin.Permissions.Abstractions;
using TORTATEC.CustomerApp.Helpers;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.AppSetting;
using TORTATEC.CustomerApp.Model.Payment;
using TORTATEC.CustomerApp.Services;
using TORTATEC.CustomerApp.Services.Login;
using TORTATEC.CustomerApp.Services.Order;
using TORTATEC.CustomerApp.Services.Payment;
using TORTATEC.CustomerApp.UI.Dialog;
using TORTATEC.CustomerApp.View.ErrorPopup;
using TORTATEC.CustomerApp.View.MainHome.Home.Order;
using TORTATEC.CustomerApp.View.MainHome.OrderPageDetail;
using TORTATEC.CustomerApp.ViewModel.MainHome.Home.Payment;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Home.Payment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentForStationPage : ContentPage
    {
        [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.StackLayout paymentForm;
        
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::TORTATEC.CustomerApp.View.MainHome.Home.Payment.PaymentForStationPage));
            paymentForm = this.FindByName<global::Xamarin.Forms.StackLayout>("paymentForm");
        }
    }
}
