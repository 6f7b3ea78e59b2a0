/*
 * Lays out a month-by-month calendar between FromDate and ToDate. Month indexes count from
 * FromDate. Each month is a grid whose first row is padded by an offset that depends on the
 * culture's first day of week. Subclasses turn a (month, cell) pair into data through SetData and
 * CreateDataItem. Selection comes from SelectCalendarItemCommand, and from
 * SelectedCalendarDateMessage while the view is visible. DateDictionary keys data by date and
 * falls back to the midnight key on lookup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Messages;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.ViewModels.Base
{
    public abstract class CalendarViewModel : BaseViewModel
    {
        private readonly IMvxMessenger _messenger;
        private MvxSubscriptionToken _selectedDateToken;
        private DateTime _fromDate;
        private DateTime _toDate;
        private BaseCalendarDataItemViewModel _selectedDateData;
        private bool _hideHeaderLabel;
        private string _headerLabel;
        private bool _hideTitleLabel;
        private bool _containerIsExpanded = true;
        private List<string> _weekDays;

        public CalendarViewModel(IMvxNavigationService navigationService,
                                 IAlertService alertService,
                                 IAnalyticsService analyticsService,
                                 IMvxMessenger messenger) : base(navigationService,
                                                                 alertService,
                                                                 analyticsService,
                                                                 messenger)
        {
            _messenger = messenger;

            _weekDays = new List<string>();

            // Rotates the day names so the list starts at the culture's first day. For example,
            // Monday (1) gives indexes 1..6 then 0, that is Monday through Sunday. The names are
            // the DayOfWeek enum names.
            var firstDayOfWeek = (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            var weekDays = Enumerable.Range(0, 7).Select(i => ((DayOfWeek)i).ToString()).ToArray();
            var range = Enumerable.Range(firstDayOfWeek, 7 - firstDayOfWeek).ToList();
            range.AddRange(Enumerable.Range(0, firstDayOfWeek));
            foreach (var dayIndex in range)
            {
                _weekDays.Add(weekDays[dayIndex]);
            }
        }

        /// <summary>
        /// Only selection messages update SelectedDateData; a deselection message leaves it as it
        /// was.
        /// </summary>
        protected virtual void HandleSelectedDate(SelectedCalendarDateMessage msg)
        {
            if (msg.IsSelected)
            {
                SelectedDateData = msg.SelectedItem;
            }
        }

        protected abstract Task ShowHelpTask();

        public DateDictionary<object> Data { get; set; } = new DateDictionary<object>();

        /// <summary>
        /// Adds the month count to FromDate and rebuilds the date without its time part. The day
        /// stays FromDate's day, clamped by AddMonths when the month is shorter.
        /// </summary>
        public DateTime GetDateFromMonthIndex(int monthIndex)
        {
            var baseDate = FromDate.AddMonths(monthIndex);
            return new DateTime(baseDate.Year, baseDate.Month, baseDate.Day);
        }

        /// <summary>
        /// Cells before the first-row offset map to days before the 1st. For example, with an
        /// offset of 3, cell 0 is three days before the 1st and cell 3 is the 1st itself.
        /// </summary>
        public virtual DateTime GetDateForIndex(int monthIndex, int dayIndex)
        {
            dayIndex -= GetFirstRowOffset(monthIndex);

            return GetDateFromMonthIndex(monthIndex).FirstOfMonth()
                                                    .AddDays(dayIndex);
        }

        public int GetMonthIndexForDate(DateTime date) => date.TotalMonths(FromDate) - 1;

        public abstract void SetData(int monthIndex, int dayIndex);

        public int NumberOfMonths() => ToDate.TotalMonths(FromDate);

        /// <summary>
        /// Counts blank cells before the 1st, wrapped into 0..6. For example, in a Monday-first
        /// culture a month starting on Sunday gives 0 - 1 = -1, which becomes 7 - 1 = 6.
        /// </summary>
        public int GetFirstRowOffset(int monthNumber)
        {
            var newDate = FromDate.AddMonths(monthNumber);

            var firstDayOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            var dateFirst = newDate.FirstOfMonth();
            var dayOfWeek = (int)dateFirst.DayOfWeek - (int)firstDayOfWeek;
            if (dayOfWeek < 0)
            {
                dayOfWeek = 7 - Math.Abs((int)dateFirst.DayOfWeek - (int)firstDayOfWeek);
            }

            return dayOfWeek;
        }

        /// <summary>
        /// For example, a 31-day month with an offset of 6 gives 37 cells, or 31 without the
        /// offset.
        /// </summary>
        public int NumberOfDisplayedDays(int monthIndex, bool includeOffset = true)
        {
            var newDate = FromDate.AddMonths(monthIndex);
            var dateLast = newDate.LastOfMonth();
            var lastInMonth = dateLast.Day;
            var offSet = GetFirstRowOffset(monthIndex);

            return (includeOffset) ? lastInMonth + offSet : lastInMonth;
        }

        /// <summary>
        /// Rounds up to whole rows. For example, 37 cells give 5 full weeks plus 2 leftover days,
        /// so 6 rows.
        /// </summary>
        public int NumberOfWeeks(int monthIndex)
        {
            var days = NumberOfDisplayedDays(monthIndex);
            var numberOfWeeks = days / 7;
            numberOfWeeks = (days % 7 == 0) ? numberOfWeeks : numberOfWeeks + 1;

            return numberOfWeeks;
        }

        /// <summary>
        /// A cell is blank when its index falls outside the window that starts at the first-row
        /// offset and spans the days in the month.
        /// </summary>
        public virtual bool IsBlankDate(int monthIndex, int dayIndex)
        {
            var newDate = GetDateForIndex(monthIndex, dayIndex);

            //offset based on first day of week
            var offSet = GetFirstRowOffset(monthIndex);
            var daysInMonth = DateTime.DaysInMonth(newDate.Year, newDate.Month);
            var maxDayIndexStart = offSet + daysInMonth;

            return !dayIndex.IsBetween(offSet - 1, maxDayIndexStart, false);
        }

        public abstract BaseCalendarDataItemViewModel CreateDataItem(object dataModel, DateTime date);
        /// <summary>
        /// These overloads compute the data model from the function and its arguments, then pass it
        /// to the abstract CreateDataItem.
        /// </summary>
        public virtual BaseCalendarDataItemViewModel CreateDataItem<TArg, TReturnType>(
            Func<TArg, TReturnType> dataModelFunc, TArg arg, DateTime date)
        {
            return CreateDataItem(dataModelFunc(arg), date);
        }

        public virtual BaseCalendarDataItemViewModel CreateDataItem<TArg, TArg2, TReturnType>(
            Func<TArg, TArg2, TReturnType> dataModelFunc, TArg arg, TArg2 arg2, DateTime date)
        {
            return CreateDataItem(dataModelFunc(arg, arg2), date);
        }

        public virtual BaseCalendarDataItemViewModel CreateDataItem<TArg, TArg2, TArg3, TReturnType>(
            Func<TArg, TArg2, TArg3, TReturnType> dataModelFunc, TArg arg, TArg2 arg2, TArg3 arg3, DateTime date)
        {
            return CreateDataItem(dataModelFunc(arg, arg2, arg3), date);
        }

        public virtual bool FromHome { get; set; }
        public virtual bool FromMenu { get; set; }

        public DateTime FromDate
        {
            get => _fromDate;
            set => SetProperty(ref _fromDate, value);
        }

        public DateTime ToDate
        {
            get => _toDate;
            set => SetProperty(ref _toDate, value);
        }

        public virtual BaseCalendarDataItemViewModel SelectedDateData
        {
            get => _selectedDateData;
            set => SetProperty(ref _selectedDateData, value);
        }

        public bool HideHeaderLabel
        {
            get => _hideHeaderLabel;
            set => SetProperty(ref _hideHeaderLabel, value);
        }

        public string HeaderLabel
        {
            get => _headerLabel;
            set => SetProperty(ref _headerLabel, value);
        }

        public bool HideTitleLabel
        {
            get => _hideTitleLabel;
            set => SetProperty(ref _hideTitleLabel, value);
        }

        public List<string> WeekDays
        {
            get { return _weekDays; }
        }

        /// <summary>
        /// The expand/collapse message is published on every set, even when the value did not
        /// change.
        /// </summary>
        private void SetContainerIsExpanded(bool isExpanded)
        {
            SetProperty(ref _containerIsExpanded, isExpanded);

            _messenger.Publish(new ExpandCollapseTagViewMessage(this)
            {
                IsExpanded = isExpanded
            });
        }

		public bool ContainerIsExpanded
        {
            get => _containerIsExpanded;
            set
            {
                SetContainerIsExpanded(value);
                RaiseExpandedPropertyChanged();
            }
        }

        protected virtual void RaiseExpandedPropertyChanged()
        {
        }

		public IMvxAsyncCommand ShowHelpCommand => new MvxAsyncCommand(ShowHelpTask);

		/// <summary>
		/// Toggles through the property, so the expand/collapse message is published and the
		/// expanded hook runs.
		/// </summary>
		public IMvxCommand ExpandContainerViewCommand => new MvxCommand(() =>
		{
			ContainerIsExpanded = !ContainerIsExpanded;
		});

		/// <summary>
		/// Null or unselectable items are ignored. A different previous selection is cleared first.
		/// A LastPeriodDataItemViewModel toggles, so tapping it again deselects it, while other
		/// items always become selected. SelectedDateData is set in both cases.
		/// </summary>
		public IMvxCommand<BaseCalendarDataItemViewModel> SelectCalendarItemCommand => new MvxCommand<BaseCalendarDataItemViewModel>((itm) =>
		{
			if (itm != null && itm.IsSelectable())
			{
				if (SelectedDateData != itm && SelectedDateData != null)
				{
					SelectedDateData.IsSelected = false;
				}

				if (itm is Profile.LastPeriodDataItemViewModel)
				{
					itm.IsSelected = !itm.IsSelected;
				}
				else
				{
					itm.IsSelected = true;
				}

				SelectedDateData = itm;
				OnDateSelected();
			}
		});

        /// <summary>
        /// Reads SelectedDateData, which the command has just assigned, so it is not null when
        /// reached from there.
        /// </summary>
        virtual protected void OnDateSelected()
        {
            App.SelectedDate = SelectedDateData.Date;
        }

		public string LastPeriodTitle => CoreText.CT_LastPeriod_Title;

		public override void ViewAppearing()
        {
            // The subscription is paired with the unsubscribe in ViewDisappearing, so messages are
            // handled only while the view is visible.
            _selectedDateToken = _messenger.Subscribe((Action<SelectedCalendarDateMessage>)HandleSelectedDate);
            base.ViewAppearing();
        }

        public override void ViewDisappearing()
        {
            _messenger.Unsubscribe<SelectedCalendarDateMessage>(_selectedDateToken);
            base.ViewDisappearing();
        }
    }

    /// <summary>
    /// Dictionary keyed by date whose hiding indexer returns default instead of throwing when a key
    /// is missing, and adds or replaces entries on set. The hiding members apply only when the
    /// object is used through this type.
    /// </summary>
    public class DateDictionary<TValue> : Dictionary<DateTime, TValue>
    {
        public DateDictionary()
        { }

        /// <summary>
        /// On an exact key, returns the first entry whose date part matches. Otherwise it tries the
        /// midnight key; for example, 10:30 on a day falls back to the entry at 00:00 that day. If
        /// neither exists, it returns default.
        /// </summary>
        private TValue GetValue(DateTime key)
        {
            if (ContainsKey(key))
            {
                return this.FirstOrDefault(kvp => kvp.Key.Date == key.Date).Value;
            }

            var keyMinusTime = new DateTime(key.Year, key.Month, key.Day);
            if (ContainsKey(keyMinusTime))
            {
                return this.FirstOrDefault(kvp => kvp.Key == keyMinusTime).Value;
            }

            return default(TValue);
        }

        private void SetValue(DateTime key, TValue value)
        {
            if (!ContainsKey(key))
            {
                base.Add(key, value);
            }
            else
            {
                base[key] = value;
            }
        }

		public new TValue this[DateTime index]
        {
            get => GetValue(index);
            set => SetValue(index, value);
        }

        /// <summary>
        /// Hides the base method and answers by an exact-key lookup, time of day included.
        /// </summary>
        public new bool ContainsKey(DateTime key)
        {
            if (base.ContainsKey(key))
            {
                return true;
            }

            return base.ContainsKey(key);
        }
    }
}
