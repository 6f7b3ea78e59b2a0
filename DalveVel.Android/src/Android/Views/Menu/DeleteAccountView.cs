/*
 * Shows the delete-account screen using the delete_account_screen layout. Setup titles the toolbar
 * from the view model, makes it the action bar with an up arrow, and underlines the cancel
 * button's text. The password input and buttons are exposed as by-id lookups for
 * IDeleteAccountView.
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
using DalveVel.Core.ViewModels.Menu;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.CustomControls;
using DalveVel.Android.Mvvm;

namespace DalveVel.Android.Views.Menu
{
    [ViewBinderAttribute(typeof(DeleteAccountViewBinder), false)]
    [Activity(Theme = "@style/AltatraMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DeleteAccountView : BaseActivity<DeleteAccountViewModel>, IDeleteAccountView
    {
        protected override int LayoutResource => Resource.Layout.delete_account_screen;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Toolbar.Title = ViewModel.Title;
            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // Assigning rather than combining makes UnderlineText the only paint flag on the
            // cancel button's text.
            Cancel.PaintFlags = PaintFlags.UnderlineText;
        }

        /// <summary>
        /// Each property below runs FindViewById on every access and returns null for an id missing
        /// from the layout.
        /// </summary>
        public Toolbar Toolbar => FindViewById<Toolbar>(Resource.Id.toolbar);
        public TextView SorryYouAreLeaving => FindViewById<TextView>(Resource.Id.sorryText);
        public TextView DeleteYourAccount => FindViewById<TextView>(Resource.Id.deleteYourAccountText);
        public EditTextEx ConfirmPassword => FindViewById<EditTextEx>(Resource.Id.confirmPasswordEdit);
        public ButtonEx Deletebutton => FindViewById<ButtonEx>(Resource.Id.deleteButton);
        public Button Cancel => FindViewById<Button>(Resource.Id.cancelButton);

        public object BinderInstance { get; set; }

        /// <summary>
        /// ICommonView.Title is implemented explicitly on top of the activity's Title.
        /// </summary>
        string ICommonView.Title { get => base.Title; set => base.Title = value; }
    }
}
