/*
 * Shows the instructions screen using the instructions_screen layout. It titles the toolbar from
 * the view model and installs it as the action bar with an up arrow. Its two buttons and file-size
 * label are exposed as by-id lookups for IInstructionsView.
 */
using Android.App;
using Android.Widget;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.OS;
using Android.Content.PM;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.ViewModels.Menu;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.Mvvm;

namespace DalveVel.Android.Views.Menu
{
    [ViewBinderAttribute(typeof(InstructionsViewBinder), false)]
    [Activity(Theme = "@style/AltatraMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class InstructionsView : BaseActivity<InstructionsViewModel>, IInstructionsView
    {
        protected override int LayoutResource => Resource.Layout.instructions_screen;
        
        protected override void OnCreate(Bundle bundle) 
        {
            base.OnCreate(bundle);

            Toolbar.Title = ViewModel.Title;
            // The toolbar must be installed before SupportActionBar is touched, since that action
            // bar wraps it.
            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }

        /// <summary>
        /// These lookups are repeated on every read and give null if the id is not in the layout.
        /// </summary>
        public Button HowToUseVideo => FindViewById<Button>(Resource.Id.howtousevideobutton);
        public Button DownloadLeaflet => FindViewById<Button>(Resource.Id.downloadleafletbutton);
        public TextView FileSize => FindViewById<TextView>(Resource.Id.fileSize);
        public Toolbar Toolbar => FindViewById<Toolbar>(Resource.Id.toolbar);

        public object BinderInstance { get; set; }

        string ICommonView.Title { get => base.Title; set => base.Title = value; }
    }
}
