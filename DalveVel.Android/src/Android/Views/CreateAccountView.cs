/*
 * Portrait screen for creating an account, exposing its email, password and error widgets to a
 * view binder. A focus handler clears a field's background when it gains focus. The password
 * strength meter is drawn through SkiaSharp: the meter raises OnRefresh, Refresh invalidates the
 * canvas, and the canvas repaint calls back into the meter's OnDraw with the new surface.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.CustomControls;
using DalveVel.Android.Mvvm;
using DalveVel.Core.CustomControls.PasswordStrength;
using SkiaSharp.Views.Android;
using System;

namespace DalveVel.Android.Views
{
    [ViewBinder(typeof(CreateAccountViewBinder))]
    [Activity(Label = "", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AltatraMain")]
    public class CreateAccountView : BaseActivity<CreateAccountViewModel>, ICreateAccountView
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Created before base.OnCreate so the meter is already non-null during the base
            // activity's creation work.
            PasswordStrengthView = new PasswordStrengthView();

            base.OnCreate(bundle);
            PasswordTips.PaintFlags = PaintFlags.UnderlineText;
            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            Window.SetBackgroundDrawableResource(2131558404);
            EmailAddress.FocusChange += OnFocusChange;
            Password.FocusChange += OnFocusChange;
            RepeatPassword.FocusChange += OnFocusChange;
            PasswordStrengthView.OnRefresh += Refresh;
            SkiaCanvasView.PaintSurface += OnCanvasUpdate;
        }

        /// <summary>
        /// Acts only when a field gains focus; losing focus leaves whatever background colour was
        /// set elsewhere.
        /// </summary>
        private void OnFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                (sender as EditTextEx).BackgroundColor = Color.Transparent;
            }
        }

        /// <summary>
        /// Raised by the canvas on each repaint; the meter draws onto the surface it is given.
        /// </summary>
        private void OnCanvasUpdate(object sender, SKPaintSurfaceEventArgs e)
        {
            PasswordStrengthView.OnDraw(e.Surface);
        }

        /// <summary>
        /// Invalidate only schedules a repaint, which later raises PaintSurface and reaches
        /// OnCanvasUpdate.
        /// </summary>
        private void Refresh(object sender, EventArgs e)
        {
            SkiaCanvasView.Invalidate();
        }

        protected override int LayoutResource => Resource.Layout.CreateAccountView;

        /// <summary>
        /// Each control property calls FindViewById on every access rather than caching, so reads
        /// before the layout is set find nothing.
        /// </summary>
        public EditTextEx EmailAddress => FindViewById<EditTextEx>(2131231033);
        public global::Android.Widget.TextView PasswordTips => FindViewById<global::Android.Widget.TextView>(2131231039);
        public global::Android.Widget.TextView EmailError => FindViewById<global::Android.Widget.TextView>(2131231032);
        public EditTextEx Password => FindViewById<EditTextEx>(2131231035);
        public EditTextEx RepeatPassword => FindViewById<EditTextEx>(2131231037);
        public global::Android.Widget.TextView PasswordError => FindViewById<global::Android.Widget.TextView>(2131231034);
        public global::Android.Widget.TextView RepeatPasswordError => FindViewById<global::Android.Widget.TextView>(2131231036);
        public global::Android.Widget.TextView WelcomeLabel => FindViewById<global::Android.Widget.TextView>(2131231038);
        public ButtonEx CreateAccount => FindViewById<ButtonEx>(2131231031);
        /// <summary>
        /// Hides the base Toolbar member so this activity's own toolbar is the one returned.
        /// </summary>
        public new Toolbar Toolbar => FindViewById<Toolbar>(Resource.Id.toolbar);
        public SkiaSharp.Views.Android.SKCanvasView SkiaCanvasView => FindViewById<SkiaSharp.Views.Android.SKCanvasView>(2131231491);
        public PasswordStrengthView PasswordStrengthView { get; set; }

        public object BinderInstance { get; set; }
    }
}
