/*
 * A popup page with no logic of its own: the constructor only loads the layout declared in its
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TORTATEC.CustomerApp.Utilities;
using Rg.Plugins.Popup.Services;

namespace TORTATEC.CustomerApp.View.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        public LoadingPopup()
        {
            InitializeComponent();
        }
    }
}
