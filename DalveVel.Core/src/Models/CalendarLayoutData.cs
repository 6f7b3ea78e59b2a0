/*
 * Precomputes how a month lays out in a seven-column calendar grid, storing five values in a Tuple
 * and exposing them through named properties. The month constructor derives everything from Offset
 * and Rows, which count blank leading cells and week rows in the current culture. Names and
 * accessibility identifiers format the month abbreviation with the current culture.
 */
using System;
namespace DalveVel.Core.Models
{
    public class CalendarLayoutData : Tuple<DateTime, int, int, int, int>
    {
        public CalendarLayoutData(DateTime item1, int item2, int item3, int item4, int item5) : base(item1, item2, item3, item4, item5)
        {
        }

        /// <summary>
        /// Layout of the month of the given date, in weeks that start on the current culture's
        /// first day of the week.
        /// </summary>
        public CalendarLayoutData(DateTime month) : this(new DateTime(month.Year, month.Month, 1), DateTime.DaysInMonth(month.Year, month.Month),
            Rows(month), Offset(month), Rows(month) * 7 - Offset(month) - DateTime.DaysInMonth(month.Year, month.Month))
        {
        }

        private static int Offset(DateTime month)
        {
            var firstDayOfWeek = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            // Counts blank cells before day 1. Example: the first falls on a Wednesday (3) and the
            // week starts Sunday (0), giving (3-0+7)%7 = 3; with a Monday start, (3-1+7)%7 = 2.
            // Adding 7 keeps the difference non-negative before the modulo.
            return ((int)new DateTime(month.Year, month.Month, 1).DayOfWeek - (int)firstDayOfWeek + 7) % 7;
        }

        /// <summary>
        /// Ceiling division by 7 over leading blanks plus days. Example: offset 3 and 31 days gives
        /// (3+31+6)/7 = 5 rows, so LastRowOffset is 5*7-3-31 = 1 trailing blank cell.
        /// </summary>
        private static int Rows(DateTime month) => (Offset(month) + DateTime.DaysInMonth(month.Year, month.Month) + 6) / 7;

        public DateTime FirstOfMonth { get { return this.Item1; } }

        public int DaysInMonth { get { return this.Item2; } }

        public int NumberOfRows { get { return this.Item3; } }

        public int FirstRowOffset { get { return this.Item4; } }

        public int LastRowOffset { get { return this.Item5; } }

        public string MonthName { get { return this.FirstOfMonth.ToString("MMM"); } }

        public string AccessibilityIdentifier { get { return String.Format("Calendar_Month_Header_{0:MMM}", this.FirstOfMonth); } }

        public string ExtendedAccessibilityIdentifier { get { return String.Format("Extended_Calendar_Month_Header_{0:MMM}", this.FirstOfMonth); } }
    }
}
