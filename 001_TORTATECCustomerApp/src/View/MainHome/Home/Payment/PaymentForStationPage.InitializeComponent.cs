using Newtonsoft.Json;
using Plugin.FirebasePushNotification;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Home.Payment
{
    public partial class PaymentForStationPage : ContentPage
    {
        [System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.StackLayout paymentForm;
        
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::TORTATEC.CustomerApp.View.MainHome.Home.Payment.PaymentForStationPage));
            paymentForm = this.FindByName<global::Xamarin.Forms.StackLayout>("paymentForm");
            BindableLayout.SetItemTemplate(paymentForm, new DataTemplate(new StopTemplate().LoadDataTemplate));
        }
    }
}
