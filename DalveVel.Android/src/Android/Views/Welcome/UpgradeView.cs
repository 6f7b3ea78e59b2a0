/*
 * Shows the upgrade-in-progress screen in an activity bound to UpgradeViewModel through
 * UpgradeViewBinder. It exposes a progress bar and two labels for the binder. This part of the
 * class overrides no lifecycle method and has no toolbar, and it uses the AltatraTheme style.
 */
using Android.App;
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Shared.ViewBinders;
using DalveVel.Core.ViewModels.Welcome;
using DalveVel.Android.Mvvm;

namespace DalveVel.Android.Views.Welcome
{
    [ViewBinder(typeof(UpgradeViewBinder), false)]
    [Activity(Label = "View for UpgradeViewModel",
              ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Locked,
              Theme = "@style/AltatraTheme")]
    public partial class UpgradeView : BaseActivity<UpgradeViewModel>, IUpgradeView

    {
        /// <summary>
        /// The layout for this screen; the three controls below are found in it by id on each read.
        /// </summary>
        protected override int LayoutResource => Resource.Layout.upgradeview;

        #region Controls

        public ProgressBar ProgressBar => FindViewById<ProgressBar>(Resource.Id.progressBar);
        public TextView UpdatingLabel => FindViewById<TextView>(Resource.Id.updatingLabel);
        public TextView InternetLabel => FindViewById<TextView>(Resource.Id.internetLabel);

        #endregion

        public object BinderInstance { get; set; }
        string DalveVel.Core.Mvvm.Interfaces.ICommonView.Title { get => base.Title; set => base.Title = value; }
    }
}
