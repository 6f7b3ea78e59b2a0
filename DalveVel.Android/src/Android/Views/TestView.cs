/*
 * Portrait activity showing its view model's items in a RecyclerView laid out as one horizontal
 * row.
 */
using Android.App;
using AndroidX.RecyclerView.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.Mvvm;

namespace DalveVel.Android.Views
{
    [ViewBinder(typeof(TestViewBinder))]
    [Activity(Label = "", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class TestView : BaseActivity<TestViewModel>, ITestView
    {
        protected override int LayoutResource => Resource.Layout.TestView;

        protected override void OnCreate(global::Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // Horizontal orientation with reverseLayout false, so items run left to right starting
            // from the first.
            TestRecyclerView.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Horizontal, false));
        }

        public RecyclerView TestRecyclerView => FindViewById<RecyclerView>(Resource.Id.test_recycler_view);

        public object BinderInstance { get; set; }
    }
}
