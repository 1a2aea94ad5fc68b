// Stand-in hook, not part of real Xamarin.Essentials: what the (stand-in) phone provides to the Essentials
// stand-ins (network, GPS fix, app version, data folder) and what the app asked of it (Requests).
// The Android stand-in and the device use it.
using System;
using System.Collections.Generic;
using System.IO;

namespace Xamarin.Essentials
{
    public static class Phone
    {
        static NetworkAccess networkAccess = NetworkAccess.Internet;
        static string dataDirectory = ReadDataDirectory();

        public static NetworkAccess NetworkAccess
        {
            get { return networkAccess; }
            set
            {
                if (networkAccess == value)
                    return;
                networkAccess = value;
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => Connectivity.OnConnectivityChanged(value));
            }
        }

        // The GPS fix; null = no fix.
        public static Location Location { get; set; }

        public static string AppVersion { get; set; } = "1.0.0";

        public static string AppBuild { get; set; } = "1";

        // The photo the user chooses in the picker (a file path); null = the user cancels.
        public static string Photo { get; set; }

        public static string DataDirectory
        {
            get
            {
                Directory.CreateDirectory(dataDirectory);
                return dataDirectory;
            }
        }

        // One line per request: "dial <number>", "open <url>", "store <url>".
        public static IList<string> Requests { get; } = new List<string>();

        public static void Reset()
        {
            networkAccess = NetworkAccess.Internet;
            Location = null;
            AppVersion = "1.0.0";
            AppBuild = "1";
            Photo = null;
            Requests.Clear();
            dataDirectory = ReadDataDirectory();
            Connectivity.ClearSubscribers();
        }

        // Records what opening this address asks of the phone.
        internal static void Open(string uri)
        {
            if (uri.StartsWith("tel:", StringComparison.OrdinalIgnoreCase))
                Requests.Add("dial " + uri.Substring(4));
            else if (uri.StartsWith("market:", StringComparison.OrdinalIgnoreCase) || uri.Contains("play.google.com"))
                Requests.Add("store " + uri);
            else
                Requests.Add("open " + uri);
        }

        static string ReadDataDirectory()
        {
            var dir = Environment.GetEnvironmentVariable("TORTATEC_DATA_DIR");
            return string.IsNullOrEmpty(dir) ? Path.Combine(Path.GetTempPath(), "tortatec-customer") : dir;
        }
    }
}
