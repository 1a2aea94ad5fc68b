/*
 * Highlights the chosen item of a three-item menu bar (home, contacts, personal) and announces the
 * choice. Each click first greys all three icons and labels, then colours the one whose label text
 * matches a localized resource string. It stores that text in ClickedMenuText and raises
 * MenuButtonClicked so listeners can read it.
 */
using TORTATEC.CustomerApp.Resources;
using System;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MenuBar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuBar : ContentView
    {
        /// <summary>
        /// Raised with this view as sender and null arguments, after ClickedMenuText is set.
        /// </summary>
        public event EventHandler MenuButtonClicked;
        public string ClickedMenuText { get; set; }
        public MenuBar()
        {
            InitializeComponent();
        }

        public void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Expects each button's content to be a StackLayout whose second child is its
                // label; any other layout throws, and the exception is swallowed, so no event is
                // raised.
                var stack = (sender as SfButton).Content as StackLayout;
                Label clickedMenuLabel = stack.Children[1] as Label;

                // All three items are reset first so at most one stays highlighted.
                home_image.Source = "home";
                home_label.TextColor = Color.Gray;

                contact_image.Source = "contacts";
                contact_label.TextColor = Color.Gray;

                personal_image.Source = "personal";
                personal_label.TextColor = Color.Gray;

                ClickedMenuText = clickedMenuLabel.Text;
                // Matching is by localized text; if no resource matches, every item stays grey but
                // the event still fires.
                if (ClickedMenuText == AppResource.HomePage)
                {
                    home_image.Source = "home_color";
                    home_label.TextColor = (Color)Application.Current.Resources["MenuBarColor"];
                }
                else if (ClickedMenuText == AppResource.Contact)
                {
                    contact_image.Source = "contacts_color";
                    contact_label.TextColor = (Color)Application.Current.Resources["MenuBarColor"];
                }
                else if (ClickedMenuText == AppResource.Account)
                {
                    personal_image.Source = "personal_color";
                    personal_label.TextColor = (Color)Application.Current.Resources["MenuBarColor"];
                }
                if (MenuButtonClicked != null)
                {
                    MenuButtonClicked.Invoke(this, null);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
