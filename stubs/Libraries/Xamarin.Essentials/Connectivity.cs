// Stand-in for Xamarin.Essentials: Connectivity, reading the stand-in phone's network state.
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Unlike Xamarin.Essentials, these arguments carry no ConnectionProfiles, only the access.
        /// </summary>
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => Phone.NetworkAccess;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        internal static void OnConnectivityChanged(NetworkAccess access)
        {
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access));
        }

        // A fresh start of the app in the same process drops the old app's handlers.
        internal static void ClearSubscribers()
        {
            ConnectivityChanged = null;
        }
    }
}
