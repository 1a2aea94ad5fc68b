using Xamarin.Forms;

namespace TORTATEC.CustomerApp.Controls
{
    // A Picker without the native underline (PickerBorderlessRenderer on Android).
    public class PickerBorderless : Picker
    {
    }
}
