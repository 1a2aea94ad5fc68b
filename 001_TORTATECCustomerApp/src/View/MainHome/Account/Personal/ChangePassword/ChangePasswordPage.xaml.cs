using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Account.Personal.ChangePassword
{
    public partial class ChangePasswordPage : ContentPage
    {
    }
}
