/*
 * Hosts the change-password screen as an activity bound to ChangePasswordViewModel through the
 * ChangePasswordViewBinder named in its attribute, with its controls found by id in the layout.
 * OnCreate builds the password-strength helper, sets up the toolbar and window background, and
 * wires two loops. When any of the three password fields gains focus, that field's background is
 * cleared. When the helper raises OnRefresh, the Skia canvas is invalidated, and its PaintSurface
 * callback hands the surface back to the helper to draw. Up navigation signs the user out first
 * when the view model says the screen was opened from startup.
 */
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.OS;
using Android.Widget;
using SkiaSharp.Views.Android;
using System;
using DalveVel.Android.Mvvm;
using DalveVel.Core.CustomControls.PasswordStrength;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels;
using DalveVel.Shared.ViewBinders;

namespace DalveVel.Android.Views.Menu
{
    [ViewBinder(typeof(ChangePasswordViewBinder), false)]
    [Activity(Theme = "@style/AltatraMain", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Locked)]
    public partial class ChangePasswordView : BaseActivity<ChangePasswordViewModel>, IChangePasswordView
    {
        protected override int LayoutResource => Resource.Layout.changepasswordview;

        protected override void OnCreate(Bundle bundle)
        {
            // The helper is a plain object, not a view in the layout, so it can be created before
            // base.OnCreate. It must exist before its OnRefresh event is subscribed at the end of
            // this method.
            PasswordStrengthView = new PasswordStrengthView();
            base.OnCreate(bundle);

            // Underlines the tips label so it reads like a link. The assignment replaces the
            // label's paint flags with UnderlineText alone.
            PasswordTipsLabel.PaintFlags = PaintFlags.UnderlineText;

            // The title is set on the toolbar before SetSupportActionBar installs it as the action
            // bar.
            Toolbar.Title = ViewModel.Title;

            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            Window.SetBackgroundDrawableResource(Resource.Color.menubackground);

            //Auto clean error messages
            CurrentPassword.FocusChange += OnFocusChange;
            NewPassword.FocusChange += OnFocusChange;
            RepeatNewPassword.FocusChange += OnFocusChange;

            PasswordStrengthView.OnRefresh += Refresh;
            SkiaCanvasView.PaintSurface += OnCanvasUpdate;
        }


        public override bool OnSupportNavigateUp()
        {
            // When the screen was reached from startup, leaving it signs out before the default up
            // navigation runs. Otherwise up navigation is unchanged.
            if (ViewModel.FromStartup)
                ViewModel.SignOutCommand.Execute();
            return base.OnSupportNavigateUp();
        }

        private void OnFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Clearing the background when focus is gained removes any error tint the field was
            // given. The cast relies on the sender being one of the three EditTextEx fields
            // subscribed in OnCreate.
            if (e.HasFocus)
                (sender as CustomControls.EditTextEx).BackgroundColor = Color.Transparent;
        }

        private void OnCanvasUpdate(object sender, SKPaintSurfaceEventArgs e)
        {
            // Runs on each PaintSurface, including those requested by Refresh below; all drawing
            // is left to the helper.
            PasswordStrengthView.OnDraw(e.Surface);
        }

        private void Refresh(object sender, EventArgs e)
        {
            // Invalidate only schedules a redraw; the drawing itself happens later in
            // OnCanvasUpdate.
            SkiaCanvasView.Invalidate();
        }

        #region Controls

        /// <summary>
        /// Each control property runs a fresh FindViewById on every read instead of caching the
        /// result. It returns null until a layout containing the id has been set as the content
        /// view.
        /// </summary>
        public AndroidX.AppCompat.Widget.Toolbar Toolbar => FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
        public TextView WelcomeMessage => FindViewById<TextView>(Resource.Id.welcomelabel);
        public CustomControls.EditTextEx CurrentPassword => FindViewById<CustomControls.EditTextEx>(Resource.Id.currentPassword);
        public TextView PasswordTipsLabel => FindViewById<TextView>(Resource.Id.passwordtips);
        public TextView CurrentPasswordError => FindViewById<TextView>(Resource.Id.currentpassworderror);
        public CustomControls.EditTextEx NewPassword => FindViewById<CustomControls.EditTextEx>(Resource.Id.newpassword);
        public TextView NewPasswordError => FindViewById<TextView>(Resource.Id.newpassworderror);
        public TextView PasswordInformation => FindViewById<TextView>(Resource.Id.passwordinformation);
        public CustomControls.EditTextEx RepeatNewPassword => FindViewById<CustomControls.EditTextEx>(Resource.Id.repeatnewpassword);
        public TextView RepeatNewPasswordError => FindViewById<TextView>(Resource.Id.repeatnewpassworderror);
        public CustomControls.ButtonEx SubmitChange => FindViewById<CustomControls.ButtonEx>(Resource.Id.submitChange);
        public SKCanvasView SkiaCanvasView => FindViewById<SKCanvasView>(Resource.Id.skiacanvasview);
        /// <summary>
        /// Unlike the controls above, this is a settable property holding the helper created in
        /// OnCreate.
        /// </summary>
        public PasswordStrengthView PasswordStrengthView { get; set; }
        #endregion

        public object BinderInstance { get; set; }
        /// <summary>
        /// An explicit interface member that forwards the shared view title to the activity's own
        /// Title. This is separate from the toolbar title set in OnCreate.
        /// </summary>
        string DalveVel.Core.Mvvm.Interfaces.ICommonView.Title { get => base.Title; set => base.Title = value; }
    }
}
