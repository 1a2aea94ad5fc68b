/*
 * Reports whether location is switched on. LocalServices.GetCurrentLocation asks this before it
 * reads a position.
 */
namespace TORTATEC.CustomerApp.Services
{
    public interface IGpsService
    {
        bool CheckingGps();
    }
}
