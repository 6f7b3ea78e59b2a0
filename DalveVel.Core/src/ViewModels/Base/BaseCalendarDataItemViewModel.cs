/*
 * Represents one day cell of a calendar. It wraps a fixed date and reports where that date lies
 * relative to today and to the end of the week. When its selection changes, it raises change
 * notifications for every property that depends on selection and informs the ICalendarHandler. The
 * abstract base leaves the image, text colour, accessibility identifiers and cycle rules to
 * subclasses. The generic subclass attaches a TData model and returns neutral defaults for these.
 */
using System;
using System.Drawing;
using System.Globalization;
using DalveVel.Core.Helpers;
using DalveVel.Core.Services;
using DalveVel.Core.Styling;
using MvvmCross.ViewModels;

namespace DalveVel.Core.ViewModels.Base
{
    public abstract class BaseCalendarDataItemViewModel : MvxViewModel
    {
        private readonly DateTime _date;
        private readonly ICalendarHandler _calendarHandler;
        private bool _isSelected;

        protected BaseCalendarDataItemViewModel(DateTime date, ICalendarHandler calendarHandler)
        {
            _date = date;
            _calendarHandler = calendarHandler;
        }

        /// <summary>
        /// Finds the last day of the week by stepping back one day from the culture's first day.
        /// For example, a Monday-first culture gives Sunday. A Sunday-first culture gives -1, which
        /// wraps to Saturday.
        /// </summary>
        protected bool GetEndOfWeek()
        {
            var firstDayOfWeek = (DayOfWeek)((int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek - 1);
            if ((int)firstDayOfWeek < 0)
            {
                firstDayOfWeek = DayOfWeek.Saturday;
            }

            return Date.DayOfWeek == firstDayOfWeek;
        }

        /// <summary>
        /// The setter ignores the value; the day always comes from the date given to the
        /// constructor.
        /// </summary>
        public virtual int DayNumber
        {
			get => _date.Day;
            set
            {
                //NOP
            }
        }

		public DateTime Date => _date;

		public bool EndOfWeek => GetEndOfWeek();

		public string ImageUrl => GetImage();

		public virtual Color TextColor => GetTextColor(); 

		/// <summary>
		/// The image, colour and accessibility properties are computed on each read, so they are
		/// re-raised here. The handler is told on every set, even when the value did not change.
		/// </summary>
		public virtual bool IsSelected
        {
            get => _isSelected;
            set
            {
                SetProperty(ref _isSelected, value);
                RaisePropertyChanged(() => ImageUrl);
                RaisePropertyChanged(() => TextColor);
                RaisePropertyChanged(() => AccessibilityIdentifier);
                RaisePropertyChanged(() => AccessibilityIdentifierWithImageUrl);
                _calendarHandler.SelectCalendarItem(this, _isSelected);
            }
        }

        protected abstract string GetAccessibilityIdentifier();

        public string AccessibilityIdentifier => GetAccessibilityIdentifier();

        protected abstract string GetAccessibilityIdentifierWithImageUrl();

        public string AccessibilityIdentifierWithImageUrl => GetAccessibilityIdentifierWithImageUrl();

        public bool IsToday => Date.IsSameDay(SystemDate.Today);

        /// <summary>
        /// Both comparisons use the Date parts, so the time of day on either side is ignored.
        /// </summary>
        public virtual bool IsAfterToday => _date.Date > SystemDate.Today.Date;

        public virtual bool IsBeforeToday => _date.Date < SystemDate.Today.Date;

        protected abstract string GetImage();

        public abstract bool IsSelectable();

        public abstract bool IsDateInPreviousCycle();

        public abstract bool DateIsNotInCycle();

        protected abstract Color GetTextColor();

        /// <summary>
        /// Empty hook that subclasses may override to refresh themselves for a given date.
        /// </summary>
        public virtual void RequiresUpdate(DateTime date)
        {

        }

        public abstract bool IsEmpty { get; }
    }

    public class BaseCalendarDataItemViewModel<TData> : BaseCalendarDataItemViewModel
    {
        private TData _dataModel;

        public BaseCalendarDataItemViewModel(TData model,
                                             DateTime date,
                                             ICalendarHandler calendarHandler) : base(date, calendarHandler)
        {
            DataModel = model;
        }

		public TData DataModel
        {
            get => _dataModel;
            set => _dataModel = value;
        }

        protected override Color GetTextColor()
        {
            return Colors.CBDarkBlue;
        }

        /// <summary>
        /// True when the model is null or equals default(TData), for example 0 for an int model.
        /// </summary>
        public override bool IsEmpty
        {
            get
            {
                return DataModel == null || DataModel.Equals(default(TData));
            }
        }

        /// <summary>
        /// Neutral defaults: empty identifiers and image, always selectable, and never outside or
        /// before the current cycle.
        /// </summary>
        protected override string GetAccessibilityIdentifier() => "";

        protected override string GetAccessibilityIdentifierWithImageUrl() => "";

		protected override string GetImage() => "";

		public override bool IsSelectable() => true;

		public override bool IsDateInPreviousCycle() => false;

		public override bool DateIsNotInCycle() => false;
	}
}
