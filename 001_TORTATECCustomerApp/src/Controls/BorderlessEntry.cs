using Xamarin.Forms;

namespace TORTATEC.CustomerApp.Controls
{
    // An Entry without the native underline (BorderlessEntryRenderer on Android).
    public class BorderlessEntry : Entry
    {
    }
}
