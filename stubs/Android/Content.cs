// Stand-in for Mono.Android: Android.Content (Context, Intent), Android.Content.PM, Android.OS.Bundle,
// Android.Net.Uri, Android.Locations.LocationManager and Android.Runtime.ResourceIdManager.
// A Context starts activities through the device (ActivityHost); a dial intent is written to Xamarin.Essentials.Phone.Requests.
using System;
using System.Threading;
using Android.App;
using Android.Locations;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string LocationService = "location";

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            // In this stub only the location service exists, and any other name gives null.
            // Android returns the named system service instead.
            return name == LocationService ? new LocationManager() : null;
        }

        public virtual void StartActivity(Intent intent)
        {
            if (intent.Action == Intent.ActionDial)
            {
                Xamarin.Essentials.Phone.Requests.Add("dial " + intent.Data?.ToString().Replace("tel:", ""));
            }
            else if (intent.ActivityType != null)
            {
                // As on a phone, the new activity starts after the caller's current callback returns.
                var context = SynchronizationContext.Current;
                if (context != null)
                {
                    context.Post(_ => ActivityHost.Start(intent.ActivityType, intent), null);
                }
                else
                {
                    ActivityHost.Start(intent.ActivityType, intent);
                }
            }
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context packageContext, Type type)
        {
            // The context is ignored here. On Android it supplies the package of the component the
            // intent names.
            ActivityType = type;
        }

        public string Action { get; }

        public Android.Net.Uri Data { get; private set; }

        public ActivityFlags Flags { get; private set; }

        // Stand-in only: the activity class the intent names (a ComponentName on Android).
        public Type ActivityType { get; }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        ScreenSize = 0x400
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return text;
        }
    }
}

namespace Android.Locations
{
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";

        // The GPS counts as on while the phone has a fix.
        public bool IsProviderEnabled(string provider)
        {
            // The provider argument is ignored, so every provider name gets the same answer.
            // Android checks the named provider.
            return Xamarin.Essentials.Phone.Location != null;
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
