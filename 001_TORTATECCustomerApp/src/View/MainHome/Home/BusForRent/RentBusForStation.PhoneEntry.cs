/*
 * Checks the phone entry on each text change and either shows a red required or wrong-format
 * notice or hides the notice.
 */
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.ViewModel.MainHome.Home.BusForRent;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.BusForRent
{
    public partial class RentBusForStation : ContentPage
    {
        #region funciton phone entry
        /// <summary>
        /// Reads viewModel.CustomerPhone rather than the event arguments. Emptiness is tested
        /// first, so an empty value gets the required message instead of the format one.
        /// </summary>
        private void ColorEntry_TextChanged_Phone(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(viewModel.CustomerPhone))
            {
                PhoneNotice.IsVisible = true;
                PhoneNotice.Text = AppResource.Required;
                PhoneNotice.TextColor = Color.Red;
                PhoneNumber.Border.Color = Color.Red;
            }
            else if (!ValidateVNPhoneNumber(viewModel.CustomerPhone))
            {

                PhoneNotice.IsVisible = true;
                PhoneNotice.Text = AppResource.WrongFormat;
                PhoneNotice.TextColor = Color.Red;
                PhoneNumber.Border.Color = Color.Red;
            }
            else
            {
                // A passing number hides the notice and restores the gray border but leaves the
                // old notice text in place.
                PhoneNotice.IsVisible = false;
                PhoneNumber.Border.Color = Color.Gray;
            }

        }
        #endregion
    }
}
