/*
 * Shows the cycle comparison screen. Its view model is CompareResultsViewModel, and
 * CompareResultsViewBinder is named as its binder. The public properties expose the current-cycle
 * and past-cycle comparison views, their captions, and the layouts for the no-cycles and
 * no-previous-cycles states through ICompareResultsView. Each property looks its view up in the
 * activity each time it is read. The layout comes from compare_view.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.CustomControls;
using DalveVel.Android.Mvvm;

namespace DalveVel.Android.Views.Home
{
    [ViewBinder(typeof(CompareResultsViewBinder))]
    public class CompareScreenFragment : MvxSupportFragment<CompareResultsViewModel>, ICompareResultsView
    {
        /// <summary>
        /// These lookups search the whole activity each time, so they return null until the layout
        /// is attached and once the fragment has no activity.
        /// </summary>
        public CompareView CurrentCycle => Activity.FindViewById<CompareView>(Resource.Id.view_fragment_compare_selected);
        public CompareView PreviousCycles => Activity.FindViewById<CompareView>(Resource.Id.view_fragment_compare_past);
        public TextView CurrentCycleCaption => Activity.FindViewById<TextView>(Resource.Id.textView_fragment_compare_selected_caption);

        /// <summary>
        /// Container for the comparison content, next to NoCycles, the container shown when there
        /// are no cycles.
        /// </summary>
        public View CompareCyclesLayout => Activity.FindViewById<View>(Resource.Id.constraintLayout_fragment_compare_current);
        public TextView NoCyclesTitle => Activity.FindViewById<TextView>(Resource.Id.textView_fragment_compare_none_title);
        public TextView NoCyclesCaption => Activity.FindViewById<TextView>(Resource.Id.textView_fragment_compare_none_caption);
        public View NoCycles => Activity.FindViewById<View>(Resource.Id.constraintLayout_fragment_compare_none);

        public TextView NoPreviousCyclesTitle => Activity.FindViewById<TextView>(Resource.Id.textview_fragment_compare_no_results_previous_title);
        public TextView PreviousCyclesCaption => Activity.FindViewById<TextView>(Resource.Id.textView_fragment_compare_past_caption);

        public string Title { get; set; }

        public object BinderInstance { get; set; }

        /// <summary>
        /// Layout inflated by the base fragment; every resource id above must exist in it.
        /// </summary>
        protected override int LayoutResource => Resource.Layout.compare_view;

        /// <summary>
        /// Only calls the base implementation and adds no setup.
        /// </summary>
        public override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }
    }
}
