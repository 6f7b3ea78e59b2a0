/*
 * Presents the sign-in form in an activity bound to LoginViewModel through LoginViewBinder. The
 * form has email and password fields with their error labels, a sign-in button and an underlined
 * forgot-password button. OnCreate attaches one focus handler to both input fields, and OnDestroy
 * detaches it. Whenever a field gains focus, its background color is cleared.
 */
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using DalveVel.Android.Mvvm;
using DalveVel.Core.ViewModels;

namespace DalveVel.Android.Views.Welcome
{
    [Activity(
        Label = "",
          ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Locked,
        Theme = "@style/AltatraMain"
      )]
    [DalveVel.Core.Mvvm.ViewBinder(typeof(DalveVel.Shared.ViewBinders.LoginViewBinder), false)]
    public partial class LoginView : BaseActivity<LoginViewModel>, DalveVel.Shared.ViewBinders.ILoginView
    {
        protected override void OnCreate(global::Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            ForgotPassword.PaintFlags = PaintFlags.UnderlineText;
            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // Both fields share one handler; the sender tells which field gained focus.
            EmailAddress.FocusChange += OnFocusChange;
            Password.FocusChange += OnFocusChange;
        }

        private void OnFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
                (sender as CustomControls.EditTextEx).BackgroundColor = Color.Transparent;
        }

        protected override void OnDestroy()
        {
            // FindViewById returns the same view instances the handler was added to in OnCreate,
            // so these removals match those additions.
            EmailAddress.FocusChange -= OnFocusChange;
            Password.FocusChange -= OnFocusChange;
            base.OnDestroy();
        }

        protected override int LayoutResource => Resource.Layout.loginview;

        #region Controls

        public TextView WelcomeLabel => FindViewById<TextView>(Resource.Id.welcomelabel);
        public CustomControls.EditTextEx EmailAddress => FindViewById<CustomControls.EditTextEx>(Resource.Id.emailAddress);
        public TextView EmailError => FindViewById<TextView>(Resource.Id.emailError);
        public CustomControls.EditTextEx Password => FindViewById<CustomControls.EditTextEx>(Resource.Id.password);
        public TextView PasswordError => FindViewById<TextView>(Resource.Id.passwordError);
        public CustomControls.ButtonEx SignIn => FindViewById<CustomControls.ButtonEx>(Resource.Id.signIn);
        public Button ForgotPassword => FindViewById<Button>(Resource.Id.forgotPassword);

        #endregion
        public AndroidX.AppCompat.Widget.Toolbar Toolbar => FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
        public object BinderInstance { get; set; }
        string DalveVel.Core.Mvvm.Interfaces.ICommonView.Title { get => base.Title; set => base.Title = value; }
    }
}
