/*
 * An activity showing a scrollable calendar grid for picking the last period date. On creation it
 * fills a seven-column recycler view, scrolls to today and preselects a known date. Two static
 * fields remember the chosen date across activity instances. They are written when the view model
 * raises "NextHidden", used to restore the selection in OnResume after OnStop has cleared it, and
 * kept when the activity is recreated.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using DalveVel.Core.Helpers;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Base;
using DalveVel.Core.ViewModels.Profile;
using DalveVel.Shared.ViewBinders;
using DalveVel.Android.Mvvm;
using MvvmCross.Binding.Extensions;
using MvvmCross.Droid.Support.V7.Controls;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace DalveVel.Android.Views.Profile
{
    [ViewBinder(typeof(LastPeriodViewBinder))]
    [Activity(Theme = "@style/AltatraMain", ScreenOrientation = ScreenOrientation.Portrait)]
    public class LastPeriodView : BaseActivity<LastPeriodViewModel>, ICalendarView, ILastPeriodView
    {
        /// <summary>
        /// Static, so they outlive one activity instance. The flag says whether _temporaryDate
        /// holds a real choice.
        /// </summary>
        internal static bool _haveSetTemporaryDate;
        internal static DateTime _temporaryDate;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Calendar = FindViewById<MvxRecyclerView>(Resource.Id.lastperiod_calendar);
            InitialiseRecyclerView();
            Toolbar.Title = "";
            SetSupportActionBar(Toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            // Runs after InitialiseRecyclerView, which sets the flag whenever it found a date, so
            // this reset only happens when nothing was chosen.
            if (!_haveSetTemporaryDate)
            {
                _temporaryDate = DateTime.MinValue;
            }
        }

        protected override void OnDestroy()
        {
            // Detaches the handler added in OnCreate so the view model no longer calls back into a
            // destroyed activity.
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            base.OnDestroy();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A "NextHidden" change is the point where the currently selected date is copied into
            // the static fields.
            if (e.PropertyName == "NextHidden" && ViewModel.SelectedDateData != null )
            {
                _temporaryDate = ViewModel.SelectedDateData.Date;
                _haveSetTemporaryDate = true;
            }
        }

        protected override void OnStop()
        {
            // The selection is cleared while stopped; OnResume marks the remembered date selected
            // again.
            DeselectDate();
            base.OnStop();
        }

        private void DeselectDate()
        {
            if (ViewModel.SelectedDateData != null)
            {
                var adapter = Calendar.Adapter as CalendarRecyclerViewAdapter;
                var index = adapter.GetPositionFromDate(ViewModel.SelectedDateData.Date);
                var item = adapter?.GetDataItemAt(index);
                if (item is LastPeriodDataItemViewModel itemViewModel)
                {
                    itemViewModel.IsSelected = false;
                    // Reassigning the same item keeps SelectedDateData pointing at it while its
                    // IsSelected is false.
                    ViewModel.SelectedDateData = itemViewModel;
                }
            }
        }

        private void ReselectDate()
        {
            if (_haveSetTemporaryDate)
            {
                var adapter = Calendar.Adapter as CalendarRecyclerViewAdapter;
                var index = adapter.GetPositionFromDate(_temporaryDate);
                var item = adapter?.GetDataItemAt(index);
                if (item is LastPeriodDataItemViewModel itemViewModel)
                {
                    itemViewModel.IsSelected = true;
                    ViewModel.SelectedDateData = itemViewModel;
                }
            }
        }

        protected override void OnResume()
        {
            ReselectDate();
            base.OnResume();
        }

        private void InitialiseRecyclerView()
        {
            var bindingContext = new MvxAndroidBindingContext(this, new MvxSimpleLayoutInflater(LayoutInflater.From(this)), ViewModel);

            // Seven columns give one column per weekday; the lookup takes each position's span
            // from the adapter.
            var layoutManager = new CalendarGridLayoutManager(this, 7, (int)Orientation.Vertical, false);
            var adapter = new CalendarRecyclerViewAdapter(bindingContext);

            layoutManager.SetSpanSizeLookup(new CalendarLayoutManagerSpanSizeLookup(position => adapter.GetColumnSpan(position)));

            Calendar.SetLayoutManager(layoutManager);

            Calendar.Adapter = adapter;
            Calendar.ItemTemplateSelector = new Common.CalendarTemplateSelector();

            UpdateTodayAndLastPeriod();
        }

        private void UpdateTodayAndLastPeriod()
        {
            var today = SystemDate.Today;

            var adaptor = Calendar.Adapter as CalendarRecyclerViewAdapter;
            var idx = adaptor.GetIndexPositionFromDate(today);

            var layoutManager = Calendar.GetLayoutManager() as GridLayoutManager;
            // Scrolls today's cell into view, passing an offset of 350 when the day of the month
            // is 15 or later and 0 otherwise (for example, the 20th gives 350 and the 3rd gives
            // 0).
            var todayOffset = today.Day >= 15 ? 350 : 0;

            ViewModel.HeaderLabel = today.ToString("yyyy");
            layoutManager.ScrollToPositionWithOffset(idx, todayOffset);

            // A stored LastPeriodDate takes precedence over any remembered date.
            if (ViewModel.LastPeriodDate != DateTime.MinValue)
            {
                _temporaryDate = ViewModel.LastPeriodDate;
            }

            if (_temporaryDate != DateTime.MinValue)
            {
                _haveSetTemporaryDate = true;

                var indexPosition = adaptor.GetPositionFromDate(_temporaryDate);
                var item = adaptor?.GetDataItemAt(indexPosition);
                if (item is LastPeriodDataItemViewModel itemViewModel)
                {
                    itemViewModel.IsSelected = true;
                    // SetData receives the second, then the first, part of the position tuple, and
                    // LastPeriodNotKnown is cleared because a date is now known.
                    ViewModel.SetData(indexPosition.Item2.Value, indexPosition.Item1.Value);
                    ViewModel.SelectedDateData = itemViewModel;
                    ViewModel.LastPeriodNotKnown = false;
                }
            }
        }

        protected override int LayoutResource => Resource.Layout.lastperiod_view;
        public CheckBox DontKnow => FindViewById<CheckBox>(Resource.Id.dont_know);
        public Button Next => FindViewById<Button>(Resource.Id.last_period_next);
        public MvxRecyclerView Calendar { get; private set; }
        public TextView Header => FindViewById<TextView>(Resource.Id.calendar_label);

        private List<string> _weekDays = new List<string>();
        public List<string> WeekDays
        {
            get => _weekDays;
            set => SetWeekDays(value);
        }

        /// <summary>
        /// The list must have at least seven entries. Each heading shows only the first character
        /// of its name, in list order.
        /// </summary>
        private void SetWeekDays(List<string> value)
        {
            UpdateDayHeadings(value, 0, Resource.Id.wkday1);
            UpdateDayHeadings(value, 1, Resource.Id.wkday2);
            UpdateDayHeadings(value, 2, Resource.Id.wkday3);
            UpdateDayHeadings(value, 3, Resource.Id.wkday4);
            UpdateDayHeadings(value, 4, Resource.Id.wkday5);
            UpdateDayHeadings(value, 5, Resource.Id.wkday6);
            UpdateDayHeadings(value, 6, Resource.Id.wkday7);
        }

        private void UpdateDayHeadings(List<string> value, int index, int resourceId)
        {
            var tx = FindViewById<TextView>(resourceId);
            tx.Text = value[index].Substring(0, 1);
        }

        public TextView LastPeriodTitle => FindViewById<TextView>(Resource.Id.select_last_date);

        public Toolbar Toolbar => FindViewById<Toolbar>(Resource.Id.toolbar);

        public object BinderInstance { get; set; }

        /// <summary>
        /// Forwards each span-size request to the supplied function, here the adapter's
        /// GetColumnSpan.
        /// </summary>
        public class CalendarLayoutManagerSpanSizeLookup : GridLayoutManager.SpanSizeLookup
        {
            private Func<int, int> _colspanFunc;
            public CalendarLayoutManagerSpanSizeLookup(Func<int, int> getSpanSizeFunc)
            {
                _colspanFunc = getSpanSizeFunc;
            }
            public override int GetSpanSize(int position)
            {
                return _colspanFunc(position);
            }

        }
    }
}
