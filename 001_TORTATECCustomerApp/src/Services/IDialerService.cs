/*
 * Dials a number on the device and answers with a success flag.
 */
using System.Threading.Tasks;

namespace TORTATEC.CustomerApp.Services
{
    public interface IDialerService
    {
        Task<bool> DialAsync(string phoneNumber);
    }
}
