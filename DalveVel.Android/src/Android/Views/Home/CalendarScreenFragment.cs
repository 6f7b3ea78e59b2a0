/*
 * Shows the results calendar: a seven-column grid of days, a collapsible bar of result tag
 * bubbles, weekday headings and the current selection. OnCreateView subscribes to three messenger
 * messages, and OnDestroyView releases the same three tokens. Each message handler refreshes the
 * CalendarRecyclerViewAdapter on the UI thread. OnActivityCreated builds the binding context, grid
 * layout manager and adapter, then scrolls to App.SelectedDate. OnResume and the select-today
 * message repeat that scroll, so the selection in the view model always follows the scrolled date.
 * The tag and heading properties are set from outside, through the CalendarResultsViewBinder named
 * in the attribute.
 */
using Android.Animation;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.Controls;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using DalveVel.Core.Messages;
using DalveVel.Core.ViewModels.Base;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Shared.View_Binders;
using DalveVel.Android.Helpers;
using DalveVel.Android.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using DalveVel.Core;
using DalveVel.Core.Helpers;
using DalveVel.Core.Mvvm;
using DalveVel.Android.Views.Common;
using DalveVel.Android.Views.Profile;
using Com.Google.Android.Flexbox;
using DalveVel.Core.ViewModels;

namespace DalveVel.Android.Views.Home
{
    [ViewBinder(typeof(CalendarResultsViewBinder))]
    public class CalendarScreenFragment : MvxSupportFragment<CalendarResultsViewModel>, ICalendarResultsView
    {
        public string Title { get; set; }
        public object BinderInstance { get; set; }
        /// <summary>
        /// Tracks whether the tag view is open; it starts open, so the first tap collapses it.
        /// </summary>
        private bool _isExpanded = true;
        /// <summary>
        /// Lets the grid ask the adapter how many of the seven columns each item spans.
        /// </summary>
        public class CalendarLayoutManagerSpanSizeLookup : GridLayoutManager.SpanSizeLookup
        {
            private readonly Func<int, int> _colspanFunc;

            public CalendarLayoutManagerSpanSizeLookup(Func<int, int> getSpanSizeFunc)
            {
                _colspanFunc = getSpanSizeFunc;
            }

            public override int GetSpanSize(int position) => _colspanFunc(position);
        }

        protected override int LayoutResource => Resource.Layout.calendar_view;
        /// <summary>
        /// These view properties search the whole activity hierarchy on every access, not only this
        /// fragment's own view.
        /// </summary>
        public ScrollView TagView => Activity.FindViewById<ScrollView>(Resource.Id.view_calendar_tag_about);
        private MvxObservableCollection<TagItemViewModel> _source;
        public MvxObservableCollection<TagItemViewModel> Source
        {
            get => _source;
            // The setter rebuilds the tag bubbles from the given collection instead of storing it.
            set => SetTagViewItems(value);
        }
        public FlexboxLayout TagItems => Activity.FindViewById<FlexboxLayout>(Resource.Id.view_calendar_tag_items);
        public LinearLayout TagHeader => Activity.FindViewById<LinearLayout>(Resource.Id.calendar_bar_constraint_layout);
        public TextView Date => Activity.FindViewById<TextView>(Resource.Id.current_date_text_view);
        public TextView CycleDay => Activity.FindViewById<TextView>(Resource.Id.myinfo_cycle_day_number);
        public TextView SecondDayPeak => Activity.FindViewById<TextView>(Resource.Id.myinfo_second_day_peak);
        public TextView Fertility => Activity.FindViewById<TextView>(Resource.Id.myinfo_predicted_fertility_level);
        public TextView Header => Activity.FindViewById<TextView>(Resource.Id.myinfo_header);
        /// <summary>
        /// Returns null once the fragment is detached from its activity, which is why callers use
        /// null-conditional access.
        /// </summary>
        public MvxRecyclerView Calendar => Activity?.FindViewById<MvxRecyclerView>(Resource.Id.myinfo_calendar);

        private IMvxMessenger _messenger;
        private MvxSubscriptionToken _updateToken;
        private MvxSubscriptionToken _todayToken;
        private MvxSubscriptionToken _updateAllCalendarResultsToken;

        /// <summary>
        /// The messenger may deliver on any thread, so all view work is posted to the UI thread.
        /// </summary>
        private void UpdateCycleInfo(UpdateDateMyCycleInfo sender)
        {
            Activity?.RunOnUiThread(() =>
            {
                var adapter = (CalendarRecyclerViewAdapter)Calendar?.Adapter;

                if (sender != null && adapter != null) {
                    var selectedData = sender.UpdatedDate;
                    // An updated date earlier than the adapter's first date widens its range
                    // backwards, so that day gets a cell.
                    if (selectedData < adapter?.FromDate)
                    {
                            adapter?.UpdateFromDate(sender.UpdatedDate);
                    }
                }

                // Rebuilds the adapter's layout data before notifying, then raises every property
                // so bound views re-read the view model.
                adapter?.UpdateLayoutData();
                adapter?.NotifyDataSetChanged();
                ViewModel?.RaiseAllPropertiesChanged();
            });
        }

        private void UpdateAllCalendarResults(UpdateAllCalendarResultsMessage message)
        {
            FragmentActivity activity;
            // If reading Activity throws, the message is dropped and nothing is refreshed.
            try
            {
                activity = Activity;
            }
            catch
            {
                // ignored
                return;
            }

            // Posts the parameterless overload, which reloads the adapter's layout data.
            activity?.RunOnUiThread(UpdateAllCalendarResults);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Subscriptions are made here, and the tokens are kept so OnDestroyView can release
            // exactly these three.
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _updateToken = _messenger.Subscribe<UpdateDateMyCycleInfo>(UpdateCycleInfo);
            _todayToken = _messenger.Subscribe<SelectTodayMessage>(HandleSelectTodayMessage);
            _updateAllCalendarResultsToken = _messenger.Subscribe<UpdateAllCalendarResultsMessage>(UpdateAllCalendarResults);

            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnDestroyView()
        {
            // Each token is checked because OnDestroyView can run without a matching subscription.
            if (_updateToken != null) _messenger.Unsubscribe<UpdateDateMyCycleInfo>(_updateToken);
            if (_todayToken != null) _messenger.Unsubscribe<SelectTodayMessage>(_todayToken);
            if (_updateAllCalendarResultsToken != null) _messenger.Unsubscribe<UpdateAllCalendarResultsMessage>(_updateAllCalendarResultsToken);

            base.OnDestroyView();
        }

        public override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            var bindingContext = new MvxAndroidBindingContext(Context, new MvxSimpleLayoutInflater(LayoutInflater.From(Context)), ViewModel);

            // Seven spans make one grid row per week.
            var layoutManager = new CalendarGridLayoutManager(Activity, 7, LinearLayoutManager.Vertical, false);
            var adaptor = new CalendarRecyclerViewAdapter(bindingContext);
            
            // The lookup lambda captures the adapter created just above, so it must exist before
            // the layout manager first measures.
            layoutManager.SetSpanSizeLookup(new CalendarLayoutManagerSpanSizeLookup((position)=> adaptor.GetColumnSpan(position)));
            
            Calendar.SetLayoutManager(layoutManager);

            Calendar.Adapter = adaptor;
            Calendar.ItemTemplateSelector = new CalendarTemplateSelector();
            TagHeader.Click += CalendarBar_Click;
            // Runs last because it reads Calendar.Adapter and the layout manager set above.
            ScrollToToday();
        }
        
  
        
        /// <summary>
        /// Scrolls to App.SelectedDate, which is not always the current date, and makes that day's
        /// cell the selection.
        /// </summary>
        private void ScrollToToday()
        {
            var today = App.SelectedDate;
            if (Calendar != null)
            {
                var adapter = Calendar?.Adapter as CalendarRecyclerViewAdapter;
                var headerPosition = adapter?.GetIndexPositionFromDate(today);
                // GridLayoutManager derives from LinearLayoutManager, so the cast gives access to
                // ScrollToPositionWithOffset.
                var layoutManager = (LinearLayoutManager)(Calendar?.GetLayoutManager() as GridLayoutManager);
                // Offset used with the header position: days 15 and later scroll with an offset of
                // 350, earlier days with 0.
                var defaultScrollPos = today.Day >= 15 ? 350 : 0;
                
                ViewModel.HeaderLabel = today.ToString("yyyy");

                // A date the adapter can't place scrolls to the top.
                layoutManager?.ScrollToPositionWithOffset(headerPosition ?? 0, defaultScrollPos);
                
                var position = adapter?.GetPositionFromDate(today);
                // A missing position is passed on as a pair of nulls, and the pattern check below
                // then skips the selection.
                var dataItem = adapter?.GetDataItemAt(position ?? (null, null));
                if (dataItem is BaseCalendarDataItemViewModel item)
                {
                    // Only one day stays selected: the old selection is cleared unless it is the
                    // same item.
                    if (ViewModel.SelectedDateData != null && ViewModel.SelectedDateData != item)
                    {
                        ViewModel.SelectedDateData.IsSelected = false;
                    }
                    item.IsSelected = true;
                    ViewModel.SelectedDateData = item;
                }

            }
        }
        
        /// <summary>
        /// Clears the bubbles first, so a null collection leaves the bar empty.
        /// </summary>
        private void SetTagViewItems(MvxObservableCollection<TagItemViewModel> tagItems)
        {
            TagItems.RemoveAllViews();

            if (tagItems != null)
            {
                foreach (var tagItem in tagItems)
                {
                    // Each bubble is inflated without a parent and added to the flexbox only after
                    // all its fields are filled.
                    var view = ((LayoutInflater)Context.GetSystemService(global::Android.Content.Context.LayoutInflaterService)).Inflate(Resource.Layout.component_bubble_result, null);

                    var img = (ImageView)view.FindViewById(Resource.Id.testResultImage);
                    img.ContentDescription = tagItem.ImageName;
                    
                    var label = (TextView)view.FindViewById(Resource.Id.testResultLabel);
                    label.ContentDescription = tagItem.ImageName;
                    
                    var timeStamp = (TextView)view.FindViewById(Resource.Id.testResultTime);
                    // Looks up a mipmap drawable whose name equals ImageName. Android returns 0
                    // when no resource has that name.
                    var resourceName = Resources.GetIdentifier(tagItem.ImageName, "mipmap", Context.PackageName);
                    
                    img.SetImageResource(resourceName);
                    label.Text = tagItem.ResultText;
                    timeStamp.Text = tagItem.Timestamp.ToString("HH:mm");
                    // The time is shown in 24-hour form, and only for tags that ask for it.
                    timeStamp.Visibility = tagItem.ShouldDisplayTimestamp ? ViewStates.Visible : ViewStates.Gone;
                    view.SetBackgroundColor(tagItem.Color.ToPlatformColor());

                    TagItems.AddView(view);
                }
            }
        }

        #region Calendar Bar Animation
        
        /// <summary>
        /// Toggles the tag view between 150 dp and zero height over 500 ms, flipping the flag
        /// before the animation starts.
        /// </summary>
        private void CalendarBar_Click(object sender, EventArgs e)
        {
            int height = (int)AndroidConverters.DpToPx(150, this.Context);

            ValueAnimator animator;
            if (_isExpanded)
            {
                _isExpanded = false;
                animator = AnimateCollapse(height, 0, 500, TagView);
            }
            else
            {
                _isExpanded = true;
                animator = AnimateCollapse(0, height, 500, TagView);
            }
            animator.Start();
        }

        /// <summary>
        /// Despite the name, it animates in either direction, from `from` to `to`.
        /// </summary>
        private ValueAnimator AnimateCollapse(int from, int to, int duration, View animatedView)
        {
            var animator = ValueAnimator.OfInt(new[] { from, to });
            animator.SetDuration(duration);
            animator.Update += (sender, e) =>
            {
                var value = (int)animator.AnimatedValue;
                var layoutParams = animatedView.LayoutParameters;
                layoutParams.Height = value;
                // Assigning the layout parameters back makes Android request a new layout, so each
                // frame's height takes effect.
                animatedView.LayoutParameters = layoutParams;
            };
            return animator;
        }
        #endregion

        /// <summary>
        /// Hides the base class member of the same name. Assigning a non-null list updates the
        /// seven day headings.
        /// </summary>
        public new List<string> WeekDays
        {
            get { return _weekDays; }
            set
            {
                _weekDays = value;
                if (_weekDays != null)
                {
                    SetWeekDays(value);
                }
            }
        }

        private List<string> _weekDays;

        /// <summary>
        /// Index 0 fills the Sunday heading through index 6 for Saturday, so the list needs at
        /// least seven entries.
        /// </summary>
        private void SetWeekDays(List<string> value)
        {
            UpdateDayHeadings(value, 0, Resource.Id.text_view_fragment_my_results_sunday);
            UpdateDayHeadings(value, 1, Resource.Id.text_view_fragment_my_results_monday);
            UpdateDayHeadings(value, 2, Resource.Id.text_view_fragment_my_results_tuesday);
            UpdateDayHeadings(value, 3, Resource.Id.text_view_fragment_my_results_wednesday);
            UpdateDayHeadings(value, 4, Resource.Id.text_view_fragment_my_results_thursday);
            UpdateDayHeadings(value, 5, Resource.Id.text_view_fragment_my_results_friday);
            UpdateDayHeadings(value, 6, Resource.Id.text_view_fragment_my_results_saturday);
        }

        private void UpdateDayHeadings(List<string> value, int index, int resourceId)
        {
            // Shows only the first character, so every entry must be non-empty.
            Activity.FindViewById<TextView>(resourceId).Text = value[index].Substring(0, 1);
        }

        private void HandleSelectTodayMessage(SelectTodayMessage msg)
        {
            // Moves the selected date to now before scrolling, because ScrollToToday reads
            // App.SelectedDate.
            App.SelectedDate = SystemDate.Now;
            ScrollToToday();
        }

        public override void OnResume()
        {
            // Data can change while the fragment is paused, so the grid is rebuilt and rescrolled
            // before the base resume runs.
            var adapter = (CalendarRecyclerViewAdapter)Calendar?.Adapter;
            adapter?.UpdateLayoutData();
            adapter?.NotifyDataSetChanged();
            ScrollToToday();
            
            base.OnResume();
        }

        /// <summary>
        /// Reloads the adapter's layout data without changing its date range or the selection.
        /// </summary>
        private void UpdateAllCalendarResults()
        {
            var adapter = (CalendarRecyclerViewAdapter)Calendar?.Adapter;
            adapter?.UpdateLayoutData();
            adapter?.NotifyDataSetChanged();
        }
    }
}
