/*
 * Builds a pager with one fragment per calendar week, covering a fixed number of weeks before and
 * after the week that holds the selected day. GetItem wraps each CalendarWeekRecyclerViewFragment
 * around a view model from GetViewModel. Both the fragment and the view model are cached by page
 * position, so the pager gets the same instances when it asks for a page again. GetPositions maps
 * a date onto the same week layout and returns the page index and the day offset inside that week.
 */
using Android.OS;
using AndroidX.Fragment.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;
using DalveVel.Core.Helpers;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Services.API;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.Services.Notifications;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Core.ViewModels.Parameters;
using Java.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Android.Views.Home
{
    /// <summary>
    /// Position 0 is the oldest week shown. The position equal to the past-week count is the week
    /// containing the selected day.
    /// </summary>
    public class AddDataViewAdapter : FragmentPagerAdapter
    {
        private readonly int _selectedDayNumber;
        private readonly int _pastWeeksToDisplay;
        /// <summary>
        /// Held as a double but truncated in Count: 3 past weeks and 2.5 future weeks give (int)(3
        /// + 2.5 + 1) = 6 pages.
        /// </summary>
        private readonly double _futureWeeksToDisplay;
        private readonly Dictionary<int, CalendarWeekRecyclerViewModel> _cachedViewModels = new Dictionary<int, CalendarWeekRecyclerViewModel>();
        /// <summary>
        /// Keyed by page position; an entry stays for the adapter's lifetime once created.
        /// </summary>
        private readonly Dictionary<int, Fragment> _cachedFragments = new Dictionary<int, Fragment>();

        public AddDataViewAdapter(IMvxBindingContext bindingContext, FragmentManager fm, int selectedDayNumber, int pastWeeksToDisplay, double futureWeeksToDisplay)
            : base(fm)
        {
            _selectedDayNumber = selectedDayNumber;
            _pastWeeksToDisplay = pastWeeksToDisplay;
            _futureWeeksToDisplay = futureWeeksToDisplay;
        }

        public override int Count => (int)(_pastWeeksToDisplay + _futureWeeksToDisplay + 1);

        public override Fragment GetItem(int position)
        {
            if (_cachedFragments.ContainsKey(position))
            {
                return _cachedFragments[position];
            }
                        
            var fragment = new CalendarWeekRecyclerViewFragment
            {
                ViewModel = GetViewModel(position),
            };

            _cachedFragments[position] = fragment;
            return fragment;
        }
        
        /// <summary>
        /// Resolves every constructor dependency from the MvvmCross IoC container, then prepares
        /// the view model with a seven-day range starting at the week's first day.
        /// </summary>
        public CalendarWeekRecyclerViewModel GetViewModel(int position)
        {
            if (_cachedViewModels.ContainsKey(position))
            {
                return _cachedViewModels[position];
            }
            
            var vm = new CalendarWeekRecyclerViewModel(Mvx.IoCProvider.Resolve<IMvxNavigationService>(), Mvx.IoCProvider.Resolve<IAlertService>(), Mvx.IoCProvider.Resolve<IAnalyticsService>(), Mvx.IoCProvider.Resolve<IAlgoService>(), Mvx.IoCProvider.Resolve<IAppValues>(), Mvx.IoCProvider.Resolve<IMvxMessenger>(), Mvx.IoCProvider.Resolve<ICalendarHandler>(), Mvx.IoCProvider.Resolve<INotificationService>(), Mvx.IoCProvider.Resolve<IDataSyncService>(), Mvx.IoCProvider.Resolve<IBluetoothConnectionManager>());
            var startDateOfWeek = AlgorithmExtensions.GetDateFromDayNumber(_selectedDayNumber).FirstOfWeek();
            // Offsets from the selected week. With 4 past weeks, position 4 gives -(4-4) = 0 weeks
            // (the selected week) and position 1 gives -3 weeks.
            var weekDate = CultureInfo.InvariantCulture.Calendar.AddWeeks(startDateOfWeek, -( _pastWeeksToDisplay - position));

            vm.Prepare(new CalendarWeekRecyclerParameter
            {
                StartDate = weekDate,
                EndDate = weekDate.AddDays(6),
            });

            _cachedViewModels[position] = vm;
            return vm;
        }

        public (int weekPosition, int viewPosition) GetPositions(DateTime date)
        {
            var startDateOfWeek = AlgorithmExtensions.GetDateFromDayNumber(_selectedDayNumber).FirstOfWeek();
            // Start of page 0, matching the date GetViewModel computes for position 0.
            var startDateOfCalendar = CultureInfo.InvariantCulture.Calendar.AddWeeks(startDateOfWeek, -_pastWeeksToDisplay);

            // Both sides are truncated to midnight, so this is the whole number of days since page
            // 0 began.
            var daysSinceStartOfCalendar = (int)Math.Round((date.Date - startDateOfCalendar.Date).TotalDays);
            if (daysSinceStartOfCalendar < 0)
            {
                // Dates before the first displayed week fall back to the first page and its first
                // day.
                return (0, 0);
            }
            
            // Example: 17 days after the calendar start gives week 2 and day 3.
            var (weekPosition, localizedDayPosition) = (daysSinceStartOfCalendar/7, daysSinceStartOfCalendar % 7);

            var weekDate = CultureInfo.InvariantCulture.Calendar.AddWeeks(startDateOfCalendar, weekPosition);
            // Day offset of the date inside its week, measured from that week's start.
            var viewPosition = (int)Math.Round((date.Date - weekDate.Date).TotalDays);
            
            return (weekPosition, viewPosition);
        }
    }
}
