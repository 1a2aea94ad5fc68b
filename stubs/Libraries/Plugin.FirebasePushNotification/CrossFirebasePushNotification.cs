// Stand-in for Plugin.FirebasePushNotification: CrossFirebasePushNotification.Current with its OnTokenRefresh
// event. There is no push service here, so the event is never raised.
using System;

namespace Plugin.FirebasePushNotification
{
    public delegate void FirebasePushNotificationTokenEventHandler(object source, FirebasePushNotificationTokenEventArgs e);

    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public FirebasePushNotificationTokenEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public interface IFirebasePushNotification
    {
        event FirebasePushNotificationTokenEventHandler OnTokenRefresh;
    }

    public static class CrossFirebasePushNotification
    {
        public static IFirebasePushNotification Current { get; } = new FirebasePushNotificationManager();

        sealed class FirebasePushNotificationManager : IFirebasePushNotification
        {
            public event FirebasePushNotificationTokenEventHandler OnTokenRefresh;
        }
    }
}
