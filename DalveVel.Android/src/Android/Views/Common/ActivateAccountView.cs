/*
 * Android activity for the account activation screen. It inflates activate_account and exposes its
 * widgets through properties that look each one up by id on every access. Wiring them to the view
 * model is left to the ActivateAccountViewBinder named in the attribute. OnCreate installs the
 * toolbar and underlines the two text-style buttons.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.ViewModels.Base;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.CustomControls;
using DalveVel.Android.Mvvm;
using DalveVel.Core.ViewModels.Menu;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Google.Android.Material.AppBar;
using AndroidX.AppCompat.Widget;

namespace DalveVel.Android.Views.Common
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AltatraMain")]
    [ViewBinder(typeof(ActivateAccountViewBinder))]
    public class ActivateAccountView : BaseActivity<BaseActivateAccountViewModel>, IActivateAccountView
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetSupportActionBar(Toolbar);
            // The back arrow appears only when the view model is the menu's confirm-new-email
            // variant; other activation flows get no up button.
            if(this.ViewModel is MenuConfirmNewEmailViewModel)
            {
                this.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            }
            // Underlining makes these buttons look like links.
            ResendEmail.PaintFlags = global::Android.Graphics.PaintFlags.UnderlineText;
            ActivateAccountHelpButton.PaintFlags = global::Android.Graphics.PaintFlags.UnderlineText;
        }
        protected override int LayoutResource => Resource.Layout.activate_account;
        public ButtonEx EmailActivated => FindViewById<ButtonEx>(Resource.Id.emailActivated);
        public TextView EmailActivation => FindViewById<TextView>(Resource.Id.emailActivation);
        public Button ResendEmail => FindViewById<Button>(Resource.Id.resendEmail);
        public TextView Spam => FindViewById<TextView>(Resource.Id.spam);
        public AndroidX.AppCompat.Widget.Toolbar Toolbar => FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.activateaccount_tool_bar);
        public Button ActivateAccountHelpButton => FindViewById<Button>(Resource.Id.activateAccountHelpButton);

        /// <summary>
        /// Holds whatever binder object is attached to this view; nothing in this class reads it.
        /// </summary>
        public object BinderInstance { get; set; }

        /// <summary>
        /// Explicit implementation routes the shared view interface's Title to the activity's own
        /// title.
        /// </summary>
        string ICommonView.Title
        {
            get => base.Title;
            set => base.Title = value;
        }
    }
}
