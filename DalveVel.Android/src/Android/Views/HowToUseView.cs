/*
 * Web content activity with the toolbar as action bar and a WebView set up for scripts, DOM
 * storage, zoom, wide viewport and media playback without a tap. Because the activity handles
 * orientation and screen-size changes itself, it stays alive on rotation and instead switches to
 * fullscreen with no action bar in landscape, restoring both in portrait.
 */
using Android.App;
using Android.Webkit;
using DalveVel.Core.Mvvm;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.Views.Welcome;

namespace DalveVel.Android.Views
{
    [ViewBinder(typeof(WebViewBinder))]
    [Activity(Theme = "@style/AltatraMain", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class HowToUseView : BaseWebView
    {
        protected override int LayoutResource => 2131427533;

        protected override void OnCreate(global::Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            WebView.Settings.JavaScriptEnabled = true;
            WebView.Settings.LoadWithOverviewMode = true;
            WebView.Settings.UseWideViewPort = true;
            WebView.Settings.DomStorageEnabled = true;
            WebView.Settings.MediaPlaybackRequiresUserGesture = false;
            WebView.Settings.BuiltInZoomControls = true;
            WebView.Settings.SetSupportZoom(true);
            // A plain WebViewClient keeps link navigation inside this WebView.
            WebView.SetWebViewClient(new WebViewClient());
        }

        public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            if (newConfig.Orientation == global::Android.Content.Res.Orientation.Landscape)
            {
                Window.AddFlags(global::Android.Views.WindowManagerFlags.Fullscreen);
                SupportActionBar.Hide();
                return;
            }

            // Orientations other than landscape and portrait leave the window and action bar
            // unchanged.
            if (newConfig.Orientation == global::Android.Content.Res.Orientation.Portrait)
            {
                Window.ClearFlags(global::Android.Views.WindowManagerFlags.Fullscreen);
                SupportActionBar.Show();
            }
        }
    }
}
