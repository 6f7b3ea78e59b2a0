/*
 * Activity for the delete-cycle confirmation screen. It inflates delete_cycle and exposes the
 * heading, two message labels and the delete and keep buttons as id lookups. Binding them to
 * DeleteCycleViewModel is left to DeleteCycleViewBinder.
 */
using Android.App;
using DalveVel.Core.Mvvm;
using Android.OS;
using Android.Content.PM;
using DalveVel.Core.ViewModels.Home;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DalveVel.Android.Mvvm;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Shared.ViewBinders;

namespace DalveVel.Android.Views.Home
{
    [ViewBinder(typeof(DeleteCycleViewBinder))]
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AltatraMain")]
    public class DeleteCycleView : BaseActivity<DeleteCycleViewModel>, IDeleteCycleView
    {
        protected override int LayoutResource => Resource.Layout.delete_cycle;
        public AndroidX.AppCompat.Widget.Toolbar Toolbar => FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
        public global::Android.Widget.TextView HeadingLabel => FindViewById<global::Android.Widget.TextView>(Resource.Id.headingLabel);
        public global::Android.Widget.TextView MessageLabel1 => FindViewById<global::Android.Widget.TextView>(Resource.Id.messageLabel1);
        public global::Android.Widget.TextView MessageLabel2 => FindViewById<global::Android.Widget.TextView>(Resource.Id.messageLabel2);
        public global::Android.Widget.Button OkDeleteButton => FindViewById<global::Android.Widget.Button>(Resource.Id.okDeleteButton);
        public global::Android.Widget.Button DontDeleteButton => FindViewById<global::Android.Widget.Button>(Resource.Id.dontDeleteButton);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetSupportActionBar(Toolbar);
            // The toolbar becomes the action bar with a back arrow.
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Fills the window behind the inflated layout with the ProfileColor drawable resource.
            Window.SetBackgroundDrawableResource(Resource.Drawable.ProfileColor);
        }

        /// <summary>
        /// Holds the binder attached to this view; nothing in this class reads it.
        /// </summary>
        public object BinderInstance { get; set; }

        /// <summary>
        /// Explicit implementation maps the shared view interface's Title onto the activity title.
        /// </summary>
        string ICommonView.Title
        {
            get => base.Title;
            set => base.Title = value;
        }
    }
}
