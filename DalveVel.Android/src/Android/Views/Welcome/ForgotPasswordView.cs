/*
 * Shows the forgot-password form in an activity bound to ForgotPasswordViewModel through
 * ForgotPasswordViewBinder. The form has an email field with its error label, two explanatory
 * labels, a reset button and a resend-link button. OnCreate underlines the resend button's text
 * and installs the toolbar as an action bar with an up arrow.
 */
using Android.OS;
using Android.App;
using Android.Widget;
using DalveVel.Android.Mvvm;
using DalveVel.Core.ViewModels;
using Android.Graphics;
using DalveVel.Core.Mvvm;
using DalveVel.Shared.ViewBinders;

namespace DalveVel.Android.Views.Welcome
{
    [ViewBinder(typeof(ForgotPasswordViewBinder), false)]
    [Activity(
         Label = "",
         ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Locked,
         Theme = "@style/AltatraMain"
     )]
    public partial class ForgotPasswordView : BaseActivity<ForgotPasswordViewModel>, IForgotPasswordView
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Runs after base.OnCreate because ResendLink is found by id and is null until the
            // layout is set. The assignment replaces the button's paint flags with UnderlineText
            // alone, so it is drawn like a link.
            ResendLink.PaintFlags = PaintFlags.UnderlineText;

            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        #region Properties

        protected override int LayoutResource => Resource.Layout.forgotpasswordview;

        /// <summary>
        /// An explicit interface member that forwards the shared title to the activity's Title.
        /// </summary>
        string DalveVel.Core.Mvvm.Interfaces.ICommonView.Title { get => base.Title; set => base.Title = value; }

        #endregion

        #region Controls

        public CustomControls.EditTextEx EmailAddress => FindViewById<CustomControls.EditTextEx>(Resource.Id.emailaddress);
        public TextView EmailError => FindViewById<TextView>(Resource.Id.emailerror);
        public TextView ForgotPassword1 => FindViewById<TextView>(Resource.Id.forgotpassword1);
        public TextView ForgotPassword2 => FindViewById<TextView>(Resource.Id.forgotpassword2);
        public Button ResendLink => FindViewById<Button>(Resource.Id.resendLink);
        public CustomControls.ButtonEx ResetPassword => FindViewById<CustomControls.ButtonEx>(Resource.Id.resetpassword);
        public AndroidX.AppCompat.Widget.Toolbar Toolbar => FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
        public object BinderInstance { get; set; }

        #endregion
    }
}
