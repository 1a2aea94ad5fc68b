// Stand-in for Xamarin.Forms: Device (platform, main-thread dispatch, timers) and the platform services behind it.
using System;
using System.Collections.Generic;
using System.Threading;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static partial class Device
    {
        public const string Android = "Android";
        public const string iOS = "iOS";
        public const string UWP = "UWP";

        static readonly HashSet<Timer> timers = new HashSet<Timer>();

        /// <summary>
        /// Always Android in this stub; Xamarin.Forms reports the platform the app runs on.
        /// </summary>
        public static string RuntimePlatform => Android;

        // Set by Forms.Init (Android stand-in) to the device's UI thread.
        public static IPlatformServices PlatformServices { get; set; }

        public static bool IsInvokeRequired => PlatformServices != null && PlatformServices.IsInvokeRequired;

        /// <summary>
        /// With no PlatformServices set, the action runs at once on the calling thread, whereas
        /// Xamarin.Forms throws InvalidOperationException until Forms.Init has set them.
        /// </summary>
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (PlatformServices == null)
            {
                action();
                return;
            }
            PlatformServices.BeginInvokeOnMainThread(action);
        }

        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            if (PlatformServices != null)
            {
                PlatformServices.StartTimer(interval, callback);
                return;
            }
            Timer timer = null;
            timer = new Timer(_ =>
            {
                if (!callback())
                {
                    lock (timers)
                    {
                        timers.Remove(timer);
                    }
                    timer.Dispose();
                }
            });
            lock (timers)
            {
                timers.Add(timer);
            }
            timer.Change(interval, interval);
        }
    }
}

namespace Xamarin.Forms.Internals
{
    public interface IPlatformServices
    {
        void BeginInvokeOnMainThread(Action action);
        void StartTimer(TimeSpan interval, Func<bool> callback);
        bool IsInvokeRequired { get; }
    }
}
