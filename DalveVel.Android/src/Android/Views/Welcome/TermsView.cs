/*
 * Shows the terms screen in an activity bound to TermsViewModel through TermsViewBinder. It has an
 * agree button, buttons for the terms and the privacy policy, and a details label. OnCreate gives
 * the toolbar a blank title and installs it as an action bar with an up arrow.
 */
using Android.OS;
using System.Windows.Input;
using Android.App;
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Shared.ViewBinders;
using DalveVel.Core.ViewModels;
using DalveVel.Android.Mvvm;

namespace DalveVel.Android.Views.Welcome
{
    [ViewBinder(typeof(TermsViewBinder), false)]
    [Activity(Theme = "@style/AltatraMain", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Locked)]
    public partial class TermsView : BaseActivity<TermsViewModel>, ITermsView
    {
        protected override void OnCreate(Bundle bundle)
        {

            base.OnCreate(bundle);
            // A whitespace-only title, so the bar shows no readable text.
            Toolbar.Title = "   ";

            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        protected override int LayoutResource => Resource.Layout.termsview;

        #region Controls
        public CustomControls.ButtonEx Agree => FindViewById<CustomControls.ButtonEx>(Resource.Id.agreesandconditionsbutton);
        /// <summary>
        /// These two commands are plain settable properties rather than id lookups, and they start
        /// out null.
        /// </summary>
        public ICommand TermsAndConditionsCommand { get; set; }
        public ICommand PrivacyPolicyCommand { get; set; }
        public Button TermsAndConditions => FindViewById<Button>(Resource.Id.termsandconditionsbutton);
        public Button PrivacyPolicy => FindViewById<Button>(Resource.Id.privacypolicybutton);
        public TextView TermsDetails => FindViewById<TextView>(Resource.Id.termsdetails);
        #endregion
        public AndroidX.AppCompat.Widget.Toolbar Toolbar => FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
        public object BinderInstance { get; set; }

        string DalveVel.Core.Mvvm.Interfaces.ICommonView.Title { get => base.Title; set => base.Title = value; }
    }
}
