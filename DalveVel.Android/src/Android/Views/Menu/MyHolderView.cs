/*
 * Shows the holder screen using the my_holder_screen layout. It titles the toolbar from the view
 * model and installs it as the action bar with an up arrow. The device name, last-sync text, sync
 * and connect buttons and the warning label are exposed as by-id lookups for IMyHolderView.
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
    [ViewBinderAttribute(typeof(MyHolderViewBinder), false)]
    [Activity(Theme = "@style/AltatraMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MyHolderView : BaseActivity<MyHolderViewModel>, IMyHolderView
    {
        protected override int LayoutResource => Resource.Layout.my_holder_screen;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Toolbar.Title = base.ViewModel.Title;
            // SetSupportActionBar has to run before SupportActionBar is used, because that
            // property wraps the installed toolbar.
            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
           
        }

        /// <summary>
        /// All these properties run FindViewById on each access rather than keeping a reference; an
        /// id missing from the layout gives null.
        /// </summary>
        public TextView DeviceName => FindViewById<TextView>(Resource.Id.deviceNameText);
        public TextView LastSync => FindViewById<TextView>(Resource.Id.lastSyncText);
        public TextView HowToSyncButton => FindViewById<TextView>(Resource.Id.howToSyncButton);
        public TextView ConnectNewHolderButton => FindViewById<TextView>(Resource.Id.connect_new_holder_button);
        public TextView IconLabel => FindViewById<TextView>(Resource.Id.iconlLabel);
        public TextView SyncBeforeConnecting => FindViewById<TextView>(Resource.Id.syncHolderText);
        public TextView DisconnectWarningLabel => FindViewById<TextView>(Resource.Id.disconnect_warning_label);      
        public Toolbar Toolbar => FindViewById<Toolbar>(Resource.Id.toolbar);

        /// <summary>
        /// Stores whatever object is assigned; this class does not read it.
        /// </summary>
        public object BinderInstance { get; set; }

        /// <summary>
        /// Explicit implementation mapping ICommonView.Title to the activity's Title.
        /// </summary>
        string ICommonView.Title { get => base.Title; set => base.Title = value; }
    }
}
