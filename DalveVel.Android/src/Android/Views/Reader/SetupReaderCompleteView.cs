/*
 * Shows the final screen of reader setup in an activity bound to SetupReaderCompleteViewModel
 * through SetupReaderCompleteViewBinder. It exposes a title, a caption and a completion button for
 * the binder. It uses the AltatraTheme style and installs no toolbar, so this screen offers no up
 * arrow.
 */
using Android.Content;
using Android.App;
using Android.OS;
using Android.Widget;
using DalveVel.Android.Mvvm;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.ViewModels;
using DalveVel.Core.ViewModels.Welcome;
using DalveVel.Shared.ViewBinders;
using MvvmCross;
using MvvmCross.ViewModels;

namespace DalveVel.Android.Views.Reader
{
    [ViewBinder(typeof(SetupReaderCompleteViewBinder), false)]
    [Activity(Label = "",
              ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Locked,
              Theme = "@style/AltatraTheme")]
    public partial class SetupReaderCompleteView : BaseActivity<SetupReaderCompleteViewModel>, ISetupReaderCompleteView
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Adds nothing to the base setup. The controls below are found by id only when read.
            base.OnCreate(bundle);
        }

        protected override int LayoutResource => Resource.Layout.setupreadercomplete;

        #region Controls

        public TextView CompleteTitle => FindViewById<TextView>(Resource.Id.certificationtitle);
        public TextView CompleteCaption => FindViewById<TextView>(Resource.Id.certificationcaption);
        public Button Completed => FindViewById<Button>(Resource.Id.certificationcomplete);

        #endregion

        public object BinderInstance { get; set; }
        string DalveVel.Core.Mvvm.Interfaces.ICommonView.Title { get => base.Title; set => base.Title = value; }
    }
}
