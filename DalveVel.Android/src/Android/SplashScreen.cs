/*
 * Launcher activity that shows the SplashScreen layout in portrait while MvvmCross starts;
 * NoHistory drops it from the back stack once it leaves.
 */
using Android.App;
using Android.Content.PM;
using MvvmCross.Platforms.Android.Views;

namespace DalveVel.Android
{
    [Activity(
            MainLauncher = true,
            Icon = "@drawable/app_high_res_icon_512x512",
            Theme = "@style/Theme.NewSplash",
            NoHistory = true,
            ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashScreen : MvxSplashScreenActivity
    {
        public SplashScreen()
            : base(Resource.Layout.SplashScreen)
        {
        }
    }
}
