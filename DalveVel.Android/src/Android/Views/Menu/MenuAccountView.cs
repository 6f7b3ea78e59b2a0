/*
 * Shows the account menu screen using the menu1_account_screen layout. It underlines the
 * delete-account button's text, then titles the toolbar from the view model and installs it as the
 * action bar with an up arrow. The email and password rows, the sign-out button and the delete
 * link are exposed as by-id lookups for IMenuAccountView.
 */
using Android.App;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.OS;
using Android.Content.PM;
using Android.Graphics;
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.ViewModels.Menu;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.Mvvm;

namespace DalveVel.Android.Views.Menu
{
    [ViewBinderAttribute(typeof(MenuAccountViewBinder),false)]
    [Activity(Theme = "@style/AltatraMain", ScreenOrientation = ScreenOrientation.Portrait)]   
    public class MenuAccountView : BaseActivity<MenuAccountViewModel>, IMenuAccountView
    {
        protected override int LayoutResource => Resource.Layout.menu1_account_screen;

        protected override void OnCreate(Bundle bundle) 
        {
            base.OnCreate(bundle);

            // Assignment replaces the button text's paint flags with UnderlineText alone.
            DeleteAccount.PaintFlags = PaintFlags.UnderlineText;
            Toolbar.Title = ViewModel.Title;
            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

        }

        /// <summary>
        /// Each property searches the view tree anew on every read and returns null if the id is
        /// absent.
        /// </summary>
        public LinearLayout EmailView => FindViewById<LinearLayout>(Resource.Id.email_view);
        public TextView Email => FindViewById<TextView>(Resource.Id.emailText);
        public TextView UserEmail => FindViewById<TextView>(Resource.Id.userEmailText);
        public LinearLayout PasswordView => FindViewById<LinearLayout>(Resource.Id.password_view);
        public TextView Password => FindViewById<TextView>(Resource.Id.passwordText);
        public Button SignOut => FindViewById<Button>(Resource.Id.signOutButton);
        public Toolbar Toolbar => FindViewById<Toolbar>(Resource.Id.toolbar);
        public Button DeleteAccount => FindViewById<Button>(Resource.Id.deleteAccount);

        /// <summary>
        /// Stores whatever object is assigned; this class never reads it.
        /// </summary>
        public object BinderInstance { get; set; }

        /// <summary>
        /// Explicit implementation routing ICommonView.Title to the activity's Title.
        /// </summary>
        string ICommonView.Title { get => base.Title; set => base.Title = value; }
    }
}
