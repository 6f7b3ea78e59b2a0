/*
 * Base activity for web pages: subclasses supply the layout, and setting Url loads that page into
 * the WebView found by id.
 */
using Android.Graphics;
using Android.OS;
using Android.Webkit;
using AndroidX.AppCompat.Widget;
using DalveVel.Core.ViewModels.Base;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.Mvvm;

namespace DalveVel.Android.Views.Welcome
{
    public abstract class BaseWebView : BaseActivity<BaseWebViewModel>, IWebView
    {
        private string _url;
        public WebView WebView => FindViewById<WebView>(Resource.Id.contentWebview);
        public new Toolbar Toolbar => FindViewById<Toolbar>(2131231399);
        /// <summary>
        /// Getter-only and never assigned here, so subclasses are expected to override it with
        /// their layout id.
        /// </summary>
        protected override int LayoutResource { get; }

        public string Url
        {
            get => _url;
            set => SetUrl(value);
        }

        private void SetUrl(string url)
        {
            // A null or empty URL is ignored, keeping the previous URL and the page already
            // loaded.
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            _url = url;
            WebView.LoadUrl(url);
        }

        public object BinderInstance { get; set; }
    }
}
