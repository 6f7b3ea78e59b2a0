/*
 * Drives an Android screen for entering data about a calendar day. It inflates view_add_data,
 * exposes its child views as properties found by id for AddDataViewBinder, and hosts a ViewPager
 * of week pages fed by AddDataViewAdapter. OnCreate sizes the pager from today and
 * App.SelectedDate, then jumps to the selected date's page. Swiping or tapping Today runs the view
 * model's SelectCalendarItemCommand on a day item and updates the month header. A messenger
 * subscription made in the constructor lets another part of the app close the screen; closing or
 * going back deselects the current day item and publishes AndroidBackFromAddDataScreen, and
 * OnDestroy unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Text;
using AndroidX.RecyclerView.Widget;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Messages;
using DalveVel.Core.Models;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.ViewModels;
using DalveVel.Core.ViewModels.Base;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Android.Mvvm;
using DalveVel.Android.Views.Profile;
using DalveVel.Shared.ViewBinders;
using MvvmCross;
using MvvmCross.Binding.Attributes;
using MvvmCross.Plugin.Messenger;
using App = DalveVel.Core.App;
using Switch = Android.Widget.Switch;

namespace DalveVel.Android.Views.Home
{
	[ViewBinder(typeof(AddDataViewBinder), false)]
	[Activity(Label = "", 
	ScreenOrientation = ScreenOrientation.Portrait, 
	Theme ="@style/AltatraMain")]
	public class AddDataView : BaseActivity<AddDataViewModel>, IAddDataView
	{
		private List<string> _weekDays;
		private readonly IMvxMessenger _messenger;
		private readonly MvxSubscriptionToken _closeAddDataScreenToken;

		protected override int LayoutResource
		{
			get
			{
				return Resource.Layout.view_add_data;
			}
		}

		/// <summary>
		/// These expression-bodied properties call FindViewById on every read rather than caching,
		/// so each access does a fresh view lookup and returns null if the id is not in the
		/// inflated layout.
		/// </summary>
		public LinearLayout TagHeader => FindViewById<LinearLayout>(Resource.Id.tagHeader);
		public AndroidX.AppCompat.Widget.Toolbar Toolbar => FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.calendar_not_started_toolbar);
		public TextView CloseButton => FindViewById<TextView>(Resource.Id.addData_closeButton);
		public TextView Date => FindViewById<TextView>(Resource.Id.date);
		public LinearLayout PeriodFlowRow => FindViewById<LinearLayout>(Resource.Id.periodFlowRow);
		public LinearLayout SpottingRow => FindViewById<LinearLayout>(Resource.Id.spottingRow);
		public LinearLayout SexRow => FindViewById<LinearLayout>(Resource.Id.sexRow);
		public LinearLayout PregnancyRow => FindViewById<LinearLayout>(Resource.Id.pregnancyRow);
		public TextView HeaderLabel => FindViewById<TextView>(Resource.Id.header_label);
		public TextView CycleDayNumber => FindViewById<TextView>(Resource.Id.cycle_day_number);

		public TextView Fertility => FindViewById<TextView>(Resource.Id.fertility);

		public TextView PeriodFlowCaption { get => FindViewById<TextView>(Resource.Id.periodFlowCaption); }


		public TextView LightPeriodCaption => FindViewById<TextView>(Resource.Id.lightPeriodCaption);
		public View SymptomLayout => FindViewById<View>(Resource.Id.symptomLayout);
		public Button LightPeriod => FindViewById<Button>(Resource.Id.lightPeriod);

		public TextView MediumPeriodCaption => FindViewById<TextView>(Resource.Id.mediumPeriodCaption);
		public Button MediumPeriod => FindViewById<Button>(Resource.Id.mediumPeriod);

		public TextView HeavyPeriodCaption => FindViewById<TextView>(Resource.Id.heavyPeriodCaption);
		public Button HeavyPeriod => FindViewById<Button>(Resource.Id.heavyPeriod);

		public TextView SpottingCaption => FindViewById<TextView>(Resource.Id.spottingCaption);
		public Button Spotting => FindViewById<Button>(Resource.Id.spotting);
		public TextView SexCaption => FindViewById<TextView>(Resource.Id.sexCaption);
		public Button Sex => FindViewById<Button>(Resource.Id.sex);
		public View BlockedView => FindViewById<View>(Resource.Id.blockedView);
		public TextView Warning => FindViewById<TextView>(Resource.Id.warning);

		public TextView DeleteWarningLabel => FindViewById<TextView>(Resource.Id.deleteWarningLabel);

		private string _deleteWarningText;
		/// <summary>
		/// The setter goes through SetDeleteWarningLabel, so assigning the text also renders it
		/// into DeleteWarningLabel with the underlined learn-more suffix.
		/// </summary>
		public string DeleteWarningText
		{
			get => _deleteWarningText;
			set => SetDeleteWarningLabel(value);
		}

		public TextView PregnancyCaption => FindViewById<TextView>(Resource.Id.pregnancyCaption);

		public TextView PositiveCaption => FindViewById<TextView>(Resource.Id.positiveCaption);
		public TextView NegativeCaption => FindViewById<TextView>(Resource.Id.negativeCaption);
		public Button Positive => FindViewById<Button>(Resource.Id.positive);
		public Button Negative => FindViewById<Button>(Resource.Id.negative);
		public LinearLayout PregnancyIndicatorInformationLayout => FindViewById<LinearLayout>(Resource.Id.pregnancyIndicatorInformation);
		public TextView PregnancyIndicatorInformationCaption => FindViewById<TextView>(Resource.Id.pregnancyIndicatorInformationTxt);

		public ImageView TodayButton => FindViewById<ImageView>(Resource.Id.btnToday);

		public AndroidX.ViewPager.Widget.ViewPager Calendar { get; private set; }

		/// <summary>
		/// Assigning null stores null but leaves the seven day labels showing whatever they last
		/// had; only a non-null list rewrites them.
		/// </summary>
		public List<string> WeekDays
		{
			get => _weekDays;
			set
			{
				_weekDays = value;
				if (_weekDays != null)
				{
					SetWeekDays(value);
				}
			}
		}

		void SetWeekDays(List<string> value) 
		{
			UpdateDayHeadings(value, 0, Resource.Id.dayZeroLabel);
			UpdateDayHeadings(value, 1, Resource.Id.dayOneLabel);
			UpdateDayHeadings(value, 2, Resource.Id.dayTwoLabel);
			UpdateDayHeadings(value, 3, Resource.Id.dayThreeLabel);
			UpdateDayHeadings(value, 4, Resource.Id.dayFourLabel);
			UpdateDayHeadings(value, 5, Resource.Id.dayFiveLabel);
			UpdateDayHeadings(value, 6, Resource.Id.daySixLabel);
		}

		void UpdateDayHeadings(List<string>value,int index, int resourceId) {
			// Shows only the first character of each weekday name, e.g. "Monday" becomes "M"; the
			// list needs at least seven entries and each must be non-empty, or indexing or
			// Substring throws.
			FindViewById<TextView>(resourceId).Text = value[index].Substring(0,1);
		}

		void SetDeleteWarningLabel(string value) {
			_deleteWarningText = value;
			if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.N)
			{
				// The text is parsed as HTML, so markup inside value is interpreted, and the
				// localized learn-more text is appended wrapped in <u> to appear underlined.
				DeleteWarningLabel.TextFormatted = HtmlCompat.FromHtml(value + " <u>" + CoreText.CT_AddData_PeriodDays_LearnMore + "</u>", HtmlCompat.FromHtmlModeLegacy);
			}
			else
			{
				DeleteWarningLabel.TextFormatted = HtmlCompat.FromHtml(value + " <u>" + CoreText.CT_AddData_PeriodDays_LearnMore + "</u>", HtmlCompat.FromHtmlModeLegacy);
			}
		}

		public AddDataView()
		{
			_messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            // The subscription is made in the constructor, before OnCreate, and its token is kept
            // in a field so OnDestroy can unsubscribe.
            _closeAddDataScreenToken = _messenger.Subscribe<AndroidCloseAddDataScreen>(AndroidCloseAddDataScreenAction);
		}


		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetSupportActionBar(Toolbar);

			CloseButton.Click += CloseButtonOnClick;
			TodayButton.Click += TodayOnClick;

			Calendar = FindViewById<AndroidX.ViewPager.Widget.ViewPager>(Resource.Id.view_add_data_calendar);

			if (Calendar != null)
			{
				// Both dates are turned into day numbers so their difference is a plain count of
				// days.
				var daysFromStart = AlgorithmExtensions.GetTodayAsDayNumber();
				var startingDay = AlgorithmExtensions.ConvertDateToDayNumber(App.SelectedDate);
				// Counts whole weeks between the selected date and today, rounding up. For
				// example, today = 100 and selected = 86 gives 14/7 = 2; a gap of 15 days gives
				// ceil(2.14) = 3. A selected date after today gives a negative value, which is
				// clamped to 0.
				var startingWeek = Math.Max(0, (int)Math.Ceiling((double)(daysFromStart - startingDay) / 7));
				// The value passed as dayCount is 53 minus startingWeek, never below zero.
				// Example: startingWeek 2 gives 51.
				var dayCount = Math.Max(0, 53 - startingWeek);
				// The adapter shares this activity's BindingContext and fragment manager, and its
				// pages are the CalendarWeekRecyclerViewFragment instances the other methods cast
				// to.
				var calendarAdapter = new AddDataViewAdapter(BindingContext, SupportFragmentManager, startingDay, dayCount, startingWeek);
				Calendar.Adapter = calendarAdapter;
				Calendar.PageScrolled += CalendarOnPageScrolled;
			}

			ScrollToDate();
		}

		void TodayOnClick(object sender, EventArgs e)
		{
			ScrollToToday();
		}

		void CloseButtonOnClick(object sender, EventArgs e)
		{
			OnNavigateUp();
		}

		public override void OnBackPressed()
		{
			OnNavigateUp();
			// Back navigates up and then deselects, so the back message is published as well;
			// base.OnBackPressed is not called.
			DeselectDate();
		}

		void DeselectDate()
		{
			if (ViewModel?.SelectedDateData != null)
			{
				// GetPositions yields a pair: Item1 is the pager page for the date and Item2 is
				// the item index within that page's week adapter.
				var positionTuple = ((AddDataViewAdapter)Calendar.Adapter).GetPositions(ViewModel.SelectedDateData.Date);
				var fragment = (CalendarWeekRecyclerViewFragment)((AddDataViewAdapter)Calendar.Adapter).GetItem(positionTuple.Item1);
				if (fragment != null && fragment.Adapter != null)
				{
					var dataItem = (AddDataCalendarResultsDataItemViewModel)fragment?.Adapter.GetDataItemAt(positionTuple.Item2);

					if (dataItem != null)
					{
						dataItem.IsSelected = false;
					}
				}
			}

			// Published whether or not a selected item was found, so listeners hear about every
			// exit through this path.
			_messenger.Publish(new AndroidBackFromAddDataScreen(this));
		}

		protected override void OnDestroy()
		{
			if (Calendar != null)
			{
				// Detaching the adapter before base.OnDestroy lets the pager drop its pages while
				// the activity is being torn down.
				Calendar.Adapter = null;
			}
			_messenger.Unsubscribe<AndroidCloseAddDataScreen>(_closeAddDataScreenToken);
            base.OnDestroy();
		}

		private void ScrollToDate()
		{
			var date = App.SelectedDate;
			var positionTuple = ((AddDataViewAdapter)Calendar.Adapter).GetPositions(date);
			Calendar.SetCurrentItem(positionTuple.Item1, false);
		}

		private void ScrollToToday()
		{
			var date = SystemDate.Now;
			var positionTuple = ((AddDataViewAdapter)Calendar.Adapter).GetPositions(date);
			var currentFragment = ((AddDataViewAdapter)Calendar.Adapter).GetItem(positionTuple.Item1) as CalendarWeekRecyclerViewFragment;
			// The jump has no animation, and the page is looked up before SetCurrentItem so that
			// today's cell can be read straight from its fragment.
			Calendar.SetCurrentItem(positionTuple.Item1, false);

			var dataItem = (AddDataCalendarResultsDataItemViewModel)currentFragment.Adapter.GetDataItemAt(positionTuple.Item2);
			// Running the command on today's cell moves the view model's selection to today as
			// well as scrolling there.
			ViewModel.SelectCalendarItemCommand.Execute(dataItem);
		}

		void AndroidCloseAddDataScreenAction(AndroidCloseAddDataScreen obj)
		{
			// Deselects first, which also publishes the back message, then finishes the activity.
			DeselectDate();
			Finish();
		}

		void CalendarOnPageScrolled(object sender, AndroidX.ViewPager.Widget.ViewPager.PageScrolledEventArgs e)
		{
			// PageScrolled fires repeatedly while a swipe is in progress, with e.Position as the
			// leftmost visible page.
			var currentFragment = ((AddDataViewAdapter)Calendar.Adapter).GetItem(e.Position) as CalendarWeekRecyclerViewFragment;
			// Only Item2 is used, meaning the slot index within the week for App.SelectedDate. On
			// the newly shown page the same weekday slot is selected.
			var position = ((AddDataViewAdapter)Calendar.Adapter).GetPositions(App.SelectedDate);

			if (currentFragment.Adapter != null)
			{
				var dataItem = (AddDataCalendarResultsDataItemViewModel)currentFragment.Adapter.GetDataItemAt(position.Item2);
				ViewModel.SelectCalendarItemCommand.Execute(dataItem);
			}
				
			if (Calendar.Adapter != null)
			{
				var fromDate = ((CalendarViewModel)((AddDataViewAdapter)Calendar.Adapter).GetViewModel(e.Position)).FromDate;
				// Adding three days to a 7-day page's start gives its middle day, so the header
				// names the month most of that week falls in. Example: a week starting 29 January
				// gives 1 February, shown as "Feb" plus the year, formatted with the current
				// culture.
				var date = fromDate.AddDays(3);

				ViewModel.HeaderLabel = date.ToString(@"MMM yyyy");
			}
		}

		private bool _showTodayButton;
		private void SetShowTodayButton(bool showTodayButton)
		{
			_showTodayButton = showTodayButton;
			// Gone also removes the button from layout, not just from sight.
			TodayButton.Visibility = _showTodayButton ? ViewStates.Visible : ViewStates.Gone;
		}
		public bool ShowTodayButton
		{
			get => _showTodayButton;
			set => SetShowTodayButton(value);
		}


		/// <summary>
		/// Lets any Func&lt;int,int&gt; decide how many grid columns each adapter position
		/// occupies, such as a method that maps positions to column spans.
		/// </summary>
		public class CalendarLayoutManagerSpanSizeLookup : GridLayoutManager.SpanSizeLookup
		{
			System.Func<int,int> _colspanFunc;
			public CalendarLayoutManagerSpanSizeLookup(System.Func<int, int> getSpanSizeFunc) 
			{
				_colspanFunc = getSpanSizeFunc;   
			}

			public override int GetSpanSize(int position)
			{
				return _colspanFunc(position);
			}
		}

		public object BinderInstance { get; set; }

		/// <summary>
		/// Explicitly implements ICommonView.Title by forwarding reads and writes to the Activity's
		/// own Title.
		/// </summary>
		string ICommonView.Title
		{
			get
			{
				return base.Title;
			}

			set
			{
				base.Title = value;
			}
		}
	}
}
