using Rg.Plugins.Popup.Extensions;
using TORTATEC.CustomerApp.Behaviors;
using TORTATEC.CustomerApp.Models;
using TORTATEC.CustomerApp.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Account.AboutUs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsOfUsePage : ContentPage
    {
        public TermsOfUsePage()
        {
            InitializeComponent();
        }
    }
}
