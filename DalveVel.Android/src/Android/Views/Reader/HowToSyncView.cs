/*
 * Shows the how-to-sync instructions in an activity bound to HowToSyncViewModel through
 * HowToSyncViewBinder. It exposes a welcome label and three step labels for the binder to fill.
 * OnCreate only titles the toolbar from the view model and installs it as an action bar with an up
 * arrow.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using DalveVel.Android.Mvvm;
using DalveVel.Core.Mvvm;
using DalveVel.Shared.ViewBinders;
using DalveVel.Core.ViewModels;

namespace DalveVel.Android.Views.Reader
{
    [ViewBinder(typeof(HowToSyncViewBinder), false)]
    [Activity(Label = "",
              ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Locked,
              Theme = "@style/AltatraMain")]
    public partial class HowToSyncView : BaseActivity<HowToSyncViewModel>, IHowToSyncView
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The title is set on the toolbar before SetSupportActionBar adopts it, and after
            // base.OnCreate so the toolbar can be found in the layout.
            Toolbar.Title = ViewModel.Title;
            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        protected override int LayoutResource => Resource.Layout.howtosynccview;
        #region Controls

        public TextView WelcomeMessageLabel => FindViewById<TextView>(Resource.Id.welcomemessageLabel);
        public TextView Step1Label => FindViewById<TextView>(Resource.Id.step1Label);
        public TextView Step2Label => FindViewById<TextView>(Resource.Id.step2Label);
        public TextView Step3Label => FindViewById<TextView>(Resource.Id.step3Label);

        #endregion

        /// <summary>
        /// Looked up by id on every read, like the controls above, so it is null before the layout
        /// is set.
        /// </summary>
        public AndroidX.AppCompat.Widget.Toolbar Toolbar => FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
        public object BinderInstance { get; set; }
        string DalveVel.Core.Mvvm.Interfaces.ICommonView.Title { get => base.Title; set => base.Title = value; }
    }
}
