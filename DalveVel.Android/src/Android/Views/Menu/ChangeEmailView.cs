/*
 * Runs the change-email screen. After the shared activity setup, it puts the view model's title on
 * the toolbar, makes the toolbar the action bar with an up arrow, and sets the window background.
 * It also hooks a focus handler on the three text inputs that makes an input's background
 * transparent once it gains focus. Controls are exposed as properties that look each view up by id
 * on every read, for use through IChangeEmailView.
 */
using Android.App;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.OS;
using Android.Content.PM;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.ViewModels;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.CustomControls;
using DalveVel.Android.Mvvm;

namespace DalveVel.Android.Views.Menu
{
    [ViewBinderAttribute(typeof(ChangeEmailViewBinder), false)]
    [Activity(Theme = "@style/AltatraMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ChangeEmailView : BaseActivity<ChangeEmailViewModel>, IChangeEmailView
    {
        protected override int LayoutResource => Resource.Layout.change_email_screen;
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The toolbar and the inputs are found by id, so these steps need base.OnCreate to
            // have run first; FindViewById returns null for views that are not yet present.
            Toolbar.Title = base.ViewModel.Title;
            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            Window.SetBackgroundDrawableResource(Resource.Drawable.bg);
            // All three inputs share one handler, and it is attached once for each activity
            // instance created.
            this.EmailAddress.FocusChange += OnFocusChange;
            this.RepeatEmail.FocusChange += OnFocusChange;
            this.Password.FocusChange += OnFocusChange;
        }
        private void OnFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Only gaining focus does anything. Losing focus leaves the background alone, so an
            // input stays transparent once it has been focused. The cast relies on every
            // subscribed sender being an EditTextEx.
            if (e.HasFocus)
            {
                (sender as EditTextEx).BackgroundColor = Color.Transparent;
            }
        }

        /// <summary>
        /// Each of these properties calls FindViewById on every read instead of caching the view,
        /// and returns null if the layout has no view with that id.
        /// </summary>
        public TextView WelcomeMessage => FindViewById<TextView>(Resource.Id.welcomeMessagetext);
        public EditTextEx EmailAddress => FindViewById<EditTextEx>(Resource.Id.emailEdit);
        public TextView EmailError => FindViewById<TextView>(Resource.Id.emailErrortext);
        public EditTextEx RepeatEmail => FindViewById<EditTextEx>(Resource.Id.repeatEmailEdit);
        public TextView RepeatEmailError => FindViewById<TextView>(Resource.Id.repeatEmailErrortext);
        public TextView PleaseConfirmPassword => FindViewById<TextView>(Resource.Id.thenConformationText);
        public EditTextEx Password => FindViewById<EditTextEx>(Resource.Id.passwordEdit);
        public TextView PasswordError => FindViewById<TextView>(Resource.Id.passwordErrortext);
        public TextView ChangeEmailLabel => FindViewById<TextView>(Resource.Id.chnageEmailTitle);
        public ButtonEx SubmitChange => FindViewById<ButtonEx>(Resource.Id.sendEmailButton);

        /// <summary>
        /// Explicit interface implementation: ICommonView.Title reads and writes the activity's own
        /// Title.
        /// </summary>
        string ICommonView.Title { get => base.Title; set => base.Title = value; }
        public Toolbar Toolbar => FindViewById<Toolbar>(Resource.Id.toolbar);

        public object BinderInstance { get; set; }
    }
}
