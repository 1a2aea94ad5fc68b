/*
 * Holds a single setting, the OTP duration as an int.
 */
namespace TORTATEC.CustomerApp.Model.API
{
    public class ResponseSettingInfo
    {
      public int OTPDuration { get; set; }
    }
}
