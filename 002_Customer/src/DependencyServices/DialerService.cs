/*
 * Opens the phone's dialer with a number already filled in, for shared code. The returned task is
 * already complete and tells whether the dialer could be launched; the call itself is never
 * placed.
 */
using TORTATEC.CustomerApp.Droid.DependencyServices;
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Net;
using Android.App;

[assembly: Xamarin.Forms.Dependency(typeof(DialerService))]

namespace TORTATEC.CustomerApp.Droid.DependencyServices
{
    public class DialerService : TORTATEC.CustomerApp.Services.IDialerService
    {
        public Task<bool> DialAsync(string phoneNumber)
        {
            try
            {
                var dialIntent = new Intent(Intent.ActionDial);
                dialIntent.SetData(Android.Net.Uri.Parse("tel:" + phoneNumber));
                // The application context is not an activity, so starting an activity from it
                // needs the NewTask flag.
                dialIntent.AddFlags(ActivityFlags.NewTask);
                Application.Context.StartActivity(dialIntent);
                return Task.FromResult(true);
            }
            catch (Exception)
            {
                // Any failure to start the dialer turns into false rather than an exception.
                return Task.FromResult(false);
            }
        }
    }
}
