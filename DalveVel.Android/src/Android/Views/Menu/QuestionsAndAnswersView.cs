/*
 * Portrait-only activity for the questions-and-answers menu screen. It shows qandA_layout, uses
 * its toolbar as the support action bar, and exposes three buttons through
 * IQuestionsAndAnswersView. Each view property runs FindViewById again on every read, and returns
 * null if the layout lacks that id.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.ViewModels.Menu;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.Mvvm;

namespace DalveVel.Android.Views.Menu
{
    [ViewBinder(typeof(QuestionsAndAnswersViewBinder), false)]
    [Activity(Theme = "@style/AltatraMain",
              ScreenOrientation = ScreenOrientation.Portrait)]
    public class QuestionsAndAnswersView : BaseActivity<QuestionsAndAnswersViewModel>, IQuestionsAndAnswersView
    {
        protected override int LayoutResource => Resource.Layout.qandA_layout;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The title is copied before SetSupportActionBar. ViewModel must already be set once
            // base.OnCreate returns, or this line throws.
            Toolbar.Title = ViewModel.Title;
            SetSupportActionBar(Toolbar);
            // SupportActionBar is only non-null after SetSupportActionBar above, so these two
            // lines cannot swap.
            this.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }
        public Button AboutApp => FindViewById<Button>(Resource.Id.AppInformation);
        public Button AboutConnecting => FindViewById<Button>(Resource.Id.ConnectionInformation);
        public Button OtherQandA => FindViewById<Button>(Resource.Id.Qna);
        public Toolbar Toolbar => FindViewById<Toolbar>(Resource.Id.toolbar);
        public object BinderInstance { get; set; }

    }
}
