/*
 * Opens Android system screens for the shared launcher interface: GotoSettings picks a settings
 * intent from a fixed key, and MakeCall opens the dialer with a tel: URI. Both methods build an
 * action, hand it to the MvvmCross main-thread dispatcher without awaiting it, and return a
 * completed task at once, so the caller's task finishes before the screen appears.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using DalveVel.Core.Services;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Platforms.Android;

namespace DalveVel.Android.PlatformSpecific
{
    public class AndroidLauncher : ILauncher
    {
        public AndroidLauncher()
        {
        }

        public Task GotoSettings(string settings)
        {
            // Only "Bluetooth" and "DateAndTime" match; any other value, including null, still
            // runs the action but starts nothing.
            var uiAction = new Action(() =>
            {
                if (settings == "Bluetooth")
                {
                    Intent intent = new Intent("android.settings.BLUETOOTH_SETTINGS");
                    var topActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
                    topActivity.Activity.StartActivity(intent);
                }
                if (settings == "DateAndTime")
                {
                    Intent intent = new Intent("android.settings.DATE_SETTINGS");
                    var topActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
                    topActivity.Activity.StartActivity(intent);
                }
            });
            Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(uiAction);
            return Task.FromResult(0);
        }
		
		public Task MakeCall(string number)
        {
            var uiAction = new Action(() =>
            {
                var topActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
                var uri = global::Android.Net.Uri.Parse("tel:" + number);
                // ACTION_DIAL fills the dialer with the number and leaves the user to place the
                // call; "0123" becomes "tel:0123".
                var intent = new Intent("android.intent.action.DIAL");
                intent.SetData(uri);
               
                topActivity.Activity.StartActivity(intent);
            });
            Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(uiAction);
            return Task.FromResult(0);
        }
    }
}
