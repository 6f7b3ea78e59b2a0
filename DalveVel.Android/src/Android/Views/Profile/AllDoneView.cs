/*
 * Portrait-only activity for the all-done profile screen, showing activity_connect_done. OnCreate
 * only runs the base setup. The welcome text, tip texts and Next button are handed out through
 * IAllDoneView. Each of them is fetched with FindViewById on every read and is null if the layout
 * lacks the id.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.ViewModels.Profile;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.Mvvm;

namespace DalveVel.Android.Views.Profile
{
    [ViewBinder(typeof(AllDoneViewBinder), false)]
    [Activity(Theme = "@style/AltatraMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AllDoneView : BaseActivity<AllDoneViewModel>, IAllDoneView
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }

        public TextView WelcomeMessage => FindViewById<TextView>(Resource.Id.WelcomeMessage);
        public TextView TipTitle => FindViewById<TextView>(Resource.Id.TipTitle);
        public TextView TipCaption => FindViewById<TextView>(Resource.Id.TipCaption);

        public Button Next => FindViewById<Button>(Resource.Id.Next);
        
        protected override int LayoutResource => Resource.Layout.activity_connect_done;
        public object BinderInstance { get; set; }
    }
}
