/*
 * Shows the cycle-information screen using the my_cycle_screen layout. On creation it titles the
 * toolbar from the view model and makes it the action bar with an up arrow. The last-period and
 * current-cycle rows, their captions and a cycle-length notice are exposed as properties for
 * IMyCycleInformationView.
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
    [ViewBinderAttribute(typeof(MyCycleInformationViewBinder), false)]
    [Activity(Theme = "@style/AltatraMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MyCycleInformationView : BaseActivity<MyCycleInformationViewModel>, IMyCycleInformationView
    {
        protected override int LayoutResource => Resource.Layout.my_cycle_screen;
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The toolbar is found by id, so this runs after base.OnCreate. SetSupportActionBar
            // precedes the SupportActionBar call because that property wraps this toolbar.
            Toolbar.Title = ViewModel.Title;
            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }
        /// <summary>
        /// Each property calls FindViewById on every read without caching, returning null if the id
        /// is not in the layout.
        /// </summary>
        public LinearLayout LastPeriodView => FindViewById<LinearLayout>(Resource.Id.lastperiodview);
        public TextView LastPeriodButton => FindViewById<TextView>(Resource.Id.lastPeriodText);
        public TextView LastPeriodCaption => FindViewById<TextView>(Resource.Id.lastPerioddescriptionText);
        public LinearLayout CurrentCycleView => FindViewById<LinearLayout>(Resource.Id.currentCycleView);
        public TextView CurrentCycleButton => FindViewById<TextView>(Resource.Id.currentCycleText);
        public TextView CurrentCycleCaption => FindViewById<TextView>(Resource.Id.currentCycleDescriptionText);
        public TextView CycleLengthNotice => FindViewById<TextView>(Resource.Id.cycleLengthNotice);
        public Toolbar Toolbar => FindViewById<Toolbar>(Resource.Id.toolbar);
        /// <summary>
        /// Holds whatever object is assigned; nothing here reads it. Title is implemented
        /// explicitly over the activity's Title.
        /// </summary>
        public object BinderInstance { get; set; }
        string ICommonView.Title { get => base.Title; set => base.Title = value; }
    }
}
