/*
 * Shows a popup with one title and message; callers fill in the text through DisplayMessage, and
 * the popup's button closes it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TORTATEC.CustomerApp.Utilities;
using Rg.Plugins.Popup.Services;

namespace TORTATEC.CustomerApp.View.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SingleNotificationPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        public SingleNotificationPopup()
        {
            InitializeComponent();
        }

        public void DisplayMessage(string title, string content)
        {
            titleLabel.Text = title;
            contentLabel.Text = content;
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            // Removes the topmost popup on the navigation stack, which is this one as long as
            // nothing was pushed above it.
            PopupNavigation.Instance.PopAsync();
        }

    }
}
