// Stand-in for Mono.Android's Android.App: Activity, ActivityAttribute and Application.Context.
// ActivityHost is stand-in only (not part of Mono.Android): the device (stubs/Device) runs activities through it.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Theme { get; set; }

        public bool NoHistory { get; set; }

        public bool MainLauncher { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }

        public ScreenOrientation RequestedOrientation { get; set; }

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnResume()
        {
        }

        // The hardware back key: an activity with nothing to go back to closes.
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void Finish()
        {
            ActivityHost.Finish(this);
        }

        public void FinishAffinity()
        {
            foreach (var activity in ActivityHost.Activities.ToArray())
            {
                activity.Finish();
            }
        }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    // Stand-in only: what runs on the phone. The device sets PlatformServices (installed by Forms.Init),
    // starts the launcher activity with Start, and reads the running activities, the loaded app and Closed.
    public static class ActivityHost
    {
        public static Xamarin.Forms.Internals.IPlatformServices PlatformServices { get; set; }

        public static List<Activity> Activities { get; } = new List<Activity>();

        public static Activity Current => Activities.Count == 0 ? null : Activities[Activities.Count - 1];

        public static Xamarin.Forms.Application Application { get; private set; }

        public static bool Closed { get; private set; }

        static Xamarin.Forms.Application toStart;

        public static void Reset()
        {
            Activities.Clear();
            Application = null;
            toStart = null;
            Closed = false;
            PlatformServices = null;
        }

        // Creates the activity and runs its start: OnCreate, the app's start if it loaded one, OnResume.
        public static Activity Start(Type type, Intent intent)
        {
            var previous = Current;
            if (previous != null && previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
            {
                Activities.Remove(previous);
            }
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent ?? new Intent(Android.App.Application.Context, type);
            Activities.Add(activity);
            Closed = false;
            activity.OnCreate(null);
            if (toStart != null)
            {
                var app = toStart;
                toStart = null;
                app.SendStart();
            }
            activity.OnResume();
            return activity;
        }

        internal static void Load(Xamarin.Forms.Application application)
        {
            Application = application;
            toStart = application;
        }

        internal static void Finish(Activity activity)
        {
            Activities.Remove(activity);
            Closed = Activities.Count == 0;
        }
    }
}
