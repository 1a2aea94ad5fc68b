/*
 * Implemented per platform; Get returns that platform's base URL.
 */
namespace TORTATEC.CustomerApp.Services
{
    public interface IBaseUrl
    {
        string Get();
    }
}
