/*
 * An activity for the disclaimer screen. It exposes its welcome label, disclaimer text, leaflet
 * button and toolbar to the binder named in its attribute, and itself only installs the toolbar as
 * the action bar.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.Mvvm;
using MvvmCross.Binding.Extensions;
using MvvmCross.Platforms.Android.Binding;
using DalveVel.Core.ViewModels.Disclaimer;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace DalveVel.Android.Views.Profile
{
    [ViewBinder(typeof(DisclaimerViewBinder))]
    [Activity(Theme = "@style/AltatraMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DisclaimerView : BaseActivity<DisclaimerViewModel>, IDisclaimerView
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Toolbar.Title = "   ";
            SetSupportActionBar(Toolbar);
        }

        protected override int LayoutResource => Resource.Layout.disclaimerview;

        /// <summary>
        /// Each of these properties looks the view up with FindViewById on every read.
        /// </summary>
        public TextView WelcomeLabel => FindViewById<TextView>(Resource.Id.welcome_label);

        public TextView DisclaimerText => FindViewById<TextView>(Resource.Id.disclaimer_text);

        public Button ReadLeaftlet => FindViewById<Button>(Resource.Id.read_leaflet);

        public Toolbar Toolbar => FindViewById<Toolbar>(Resource.Id.toolbar);

        public object BinderInstance { get; set; }
    }
}
