/*
 * Registers with the Xamarin.Forms dependency service and returns the file URL of the packaged
 * Android assets folder.
 */
using TORTATEC.CustomerApp.Droid.DependencyServices;

[assembly: Xamarin.Forms.Dependency(typeof(BaseUrl))]
namespace TORTATEC.CustomerApp.Droid.DependencyServices
{
    public class BaseUrl : TORTATEC.CustomerApp.Services.IBaseUrl
    {
        public string Get()
        {
            return "file:///android_asset/";
        }
    }
}
