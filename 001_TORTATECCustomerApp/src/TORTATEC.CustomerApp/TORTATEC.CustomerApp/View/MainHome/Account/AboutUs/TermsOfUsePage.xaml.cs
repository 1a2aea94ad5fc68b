using TORTATEC.CustomerApp.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Account.AboutUs
{
    public partial class TermsOfUsePage : ContentPage
    {
    }
}
