/*
 * Portrait entry screen exposing welcome text, version label and buttons for how-to, login,
 * account creation and help to a view binder.
 */
using Android.App;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.Mvvm;

namespace DalveVel.Android.Views
{
    [ViewBinder(typeof(WelcomeViewBinder))]
    [Activity(Label = "View for WelcomeViewModel", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/AltatraTheme")]
    public class WelcomeView : BaseActivity<WelcomeViewModel>, IWelcomeView
    {
        protected override void OnCreate(global::Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // Underlines the help button's text after the layout is set so it reads as a link.
            HelpButton.PaintFlags = global::Android.Graphics.PaintFlags.UnderlineText;
        }

        protected override int LayoutResource => Resource.Layout.WelcomeView;

        public global::Android.Widget.TextView WelcomeMessageLabel => FindViewById<global::Android.Widget.TextView>(2131231650);
        public global::Android.Widget.TextView VersionLabel => FindViewById<global::Android.Widget.TextView>(2131231645);

        public CustomControls.ButtonEx HowToUseButton => FindViewById<CustomControls.ButtonEx>(2131231646);
        public CustomControls.ButtonEx LoginButton => FindViewById<CustomControls.ButtonEx>(2131231648);
        public CustomControls.ButtonEx CreateAccountButton => FindViewById<CustomControls.ButtonEx>(2131231649);
        public global::Android.Widget.Button HelpButton => FindViewById<global::Android.Widget.Button>(2131231647);

        /// <summary>
        /// FinishAffinity closes this activity and every activity below it in the same task, so
        /// Back exits the app flow instead of returning to an earlier screen.
        /// </summary>
        public override void OnBackPressed()
        {
            FinishAffinity();
        }

        public object BinderInstance { get; set; }
    }
}
