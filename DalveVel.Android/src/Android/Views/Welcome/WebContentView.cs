/*
 * Displays web content in an activity built on BaseWebView rather than BaseActivity and bound
 * through WebViewBinder. OnCreate installs the toolbar with an up arrow and enables JavaScript on
 * the layout's WebView.
 */
using Android.App;
using Android.Webkit;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ServiceKit;
using DalveVel.Shared.ViewBinders;

namespace DalveVel.Android.Views.Welcome
{
    [ViewBinder(typeof(WebViewBinder), false)]
    [Activity(Label = "",
              Theme = "@style/AltatraMain",
              ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Locked)]
    public partial class WebContentView : BaseWebView, IWebView
    {
        protected override int LayoutResource => Resource.Layout.webContentView;

        protected override void OnCreate(global::Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Looked up once, after base.OnCreate, because the WebView exists only once the layout
            // is set.
            var webView = FindViewById<WebView>(Resource.Id.webView_);
            webView.Settings.JavaScriptEnabled = true;
        }

        string DalveVel.Core.Mvvm.Interfaces.ICommonView.Title { get => base.Title; set => base.Title = value; }
    }
}
