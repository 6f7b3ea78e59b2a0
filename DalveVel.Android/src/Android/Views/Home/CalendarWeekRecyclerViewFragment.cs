/*
 * Shows one calendar week inside the week pager, built around the CalendarWeekRecyclerViewModel
 * that AddDataViewAdapter hands it. OnCreateView lets the base class inflate the layout, then
 * wires the recycler with a binding context on that view model, a week adapter, a week layout
 * manager and a template selector. The adapter is public so other code can reach it. OnDestroy
 * detaches it from the recycler and drops the reference.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Droid.Support.V7.Controls;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Android.Mvvm;
using System.Globalization;
using DalveVel.Android.Views.Common;
using DalveVel.Android.Views.Profile;

namespace DalveVel.Android.Views.Home
{
    [Register(nameof(CalendarWeekRecyclerViewFragment))]
    public class CalendarWeekRecyclerViewFragment : MvxSupportFragment<CalendarWeekRecyclerViewModel>
    {
        private MvxRecyclerView Calendar { get; set; }
        public WeekCalendarRecyclerViewAdapter Adapter { get; private set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base class inflates LayoutResource. The returned view is both searched and
            // returned.
            var ignored = base.OnCreateView(inflater, container, savedInstanceState);

            var bindingContext = new MvxAndroidBindingContext(ignored.Context, new MvxSimpleLayoutInflater(LayoutInflater.From(ignored.Context)), ViewModel);

            Calendar = ignored.FindViewById<MvxRecyclerView>(Resource.Id.calendar);
            // Changes in the adapter's contents don't change the recycler's size, so Android can
            // skip a relayout on updates.
            Calendar.HasFixedSize = true;
            
            Adapter = new WeekCalendarRecyclerViewAdapter(bindingContext);
            Calendar.Adapter = Adapter;

            var layoutManager = new CalendarWeekLayoutManager(ignored.Context);
            Calendar.SetLayoutManager(layoutManager);
            Calendar.ItemTemplateSelector = new WeekCalendarTemplateSelector();

            return ignored;
        }

        public override void OnDestroy()
        {
            // Calendar is null if the view was never created.
            if(Calendar != null)
                Calendar.Adapter = null;

            Adapter = null;
            base.OnDestroy();
        }
        
        protected override int LayoutResource => Resource.Layout.fragment_calendar_week;
    }
}
