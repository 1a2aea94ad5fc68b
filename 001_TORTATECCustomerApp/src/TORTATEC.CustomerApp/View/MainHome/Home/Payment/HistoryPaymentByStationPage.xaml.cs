using TORTATEC.CustomerApp.ViewModel.Account;
using TORTATEC.CustomerApp.ViewModel.Account.Payment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Home.Payment
{
    public partial class HistoryPaymentByStationPage : ContentPage
    {
        #region Attributes
        #endregion

        #region Constructors

        #endregion

        #region Methodos
        #endregion
    }
}
