using System;
using System.Globalization;
using DalveVel.Core.Models;

namespace DalveVel.Core.Helpers
{
    /// <summary>
    /// Date, number and result helpers. Date comparisons look at the calendar day only, never the
    /// time of day.
    /// </summary>
    public static class HelperExtensions
    {
        public static bool IsSameDay(this DateTime date, DateTime other) => date.Date == other.Date;

        public static bool GreaterThan(this DateTime date, DateTime other) => date.Date > other.Date;

        public static bool GreaterThanOrEqualTo(this DateTime date, DateTime other) => date.Date >= other.Date;

        public static bool LessThan(this DateTime date, DateTime other) => date.Date < other.Date;

        public static bool LessThanOrEqualTo(this DateTime date, DateTime other) => date.Date <= other.Date;

        /// <summary>
        /// Inclusive takes in the first and last day; otherwise only the days strictly between.
        /// </summary>
        public static bool IsBetween(this DateTime date, DateTime start, DateTime end, bool inclusive = true)
        {
            return inclusive
                ? date.GreaterThanOrEqualTo(start) && date.LessThanOrEqualTo(end)
                : date.GreaterThan(start) && date.LessThan(end);
        }

        public static DateTime FirstOfMonth(this DateTime date) => new DateTime(date.Year, date.Month, 1);

        public static DateTime LastOfMonth(this DateTime date) => date.FirstOfMonth().AddMonths(1).AddDays(-1);

        /// <summary>
        /// The first day of the date's week, as the current culture starts its weeks.
        /// </summary>
        public static DateTime FirstOfWeek(this DateTime date)
        {
            var firstDayOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            var offset = ((int)date.DayOfWeek - (int)firstDayOfWeek + 7) % 7;
            return date.Date.AddDays(-offset);
        }

        public static DateTime LastOfWeek(this DateTime date) => date.FirstOfWeek().AddDays(6);

        public static DateTime ToMidday(this DateTime date) => date.Date.AddHours(12);

        public static RelativeToTodayEnum RelativeToToday(this DateTime date)
        {
            var today = SystemDate.Today;
            if (date.IsSameDay(today))
                return RelativeToTodayEnum.On;
            if (date.IsSameDay(today.AddDays(1)))
                return RelativeToTodayEnum.Tomorrow;
            if (date.IsSameDay(today.AddDays(-1)))
                return RelativeToTodayEnum.Yesterday;
            return date.Date > today ? RelativeToTodayEnum.Future : RelativeToTodayEnum.Past;
        }

        /// <summary>
        /// Day and month in the order of the current culture, as the date converter shows them.
        /// </summary>
        public static string ToDate(this DateTime date, bool useShortMonth = false)
        {
            var provider = CultureInfo.CurrentCulture.DateTimeFormat.MonthDayPattern.StartsWith("M")
                ? new MonthFirstDateProvider(useShortMonth)
                : new BaseDateProvider(useShortMonth);
            return String.Format(provider, "{0}", date);
        }

        /// <summary>
        /// Months from the month of from to the month of date, both counted: the same month gives 1.
        /// </summary>
        public static int TotalMonths(this DateTime date, DateTime from)
        {
            return (date.Year - from.Year) * 12 + date.Month - from.Month + 1;
        }

        /// <summary>
        /// Inclusive takes in both bounds; otherwise only the values strictly between.
        /// </summary>
        public static bool IsBetween(this int value, int low, int high, bool inclusive = true)
        {
            return inclusive ? value >= low && value <= high : value > low && value < high;
        }

        /// <summary>
        /// Lower-case name of a result that has one (low, high, peak, error...); empty for none,
        /// missed or corrupted.
        /// </summary>
        public static string ToDescription(this TestResultEnum result)
        {
            return result > TestResultEnum.Missed ? result.ToString().ToLower() : string.Empty;
        }
    }
}
