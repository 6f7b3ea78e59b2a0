/*
 * Shows the terms menu screen using the menu1_terms_screen layout. It titles the toolbar from the
 * view model and installs it as the action bar with an up arrow. Its two buttons are exposed as
 * by-id lookups for IMenuTermsView.
 */
using Android.App;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.OS;
using Android.Content.PM;
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.ViewModels.Menu;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.Mvvm;

namespace DalveVel.Android.Views.Menu
{
    [ViewBinderAttribute(typeof(MenuTermsViewBinder),false)]
    [Activity(Theme = "@style/AltatraMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MenuTermsView : BaseActivity<MenuTermsViewModel>, IMenuTermsView
    {
        protected override int LayoutResource => Resource.Layout.menu1_terms_screen;

        protected override void OnCreate(Bundle bundle) 
        {
            base.OnCreate(bundle);
  
            Toolbar.Title = ViewModel.Title;
            // The toolbar is installed first so that SupportActionBar refers to it.
            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        /// <summary>
        /// Both buttons are found again on every read; a missing id yields null.
        /// </summary>
        public Button TermsAndConditions => FindViewById<Button>(Resource.Id.termsButton);
        public Button PrivacyPolicy => FindViewById<Button>(Resource.Id.privacyButton);
        public Toolbar Toolbar => FindViewById<Toolbar>(Resource.Id.toolbar);

        public object BinderInstance { get; set; }

        string ICommonView.Title { get => base.Title; set => base.Title = value; }
    }
}
