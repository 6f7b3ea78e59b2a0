/*
 * Converts between DateTime and two integer scales counted from 1970-01-01 at midnight: whole days
 * and whole seconds. Example: 1970-01-03 08:00 gives day number 2 and second number 201600 (2 ×
 * 86400 + 8 × 3600).
 */
using System;

namespace DalveVel.Core.Services.Algorithm
{
    public static class AlgorithmExtensions
    {
        private static readonly DateTime EpochUTC = new DateTime(1970, 1, 1, 0, 0, 0);

        public static DateTime GetEpochUTC()
        {
            return EpochUTC;
        }

        public static int GetTodayAsDayNumber()
        {
            // Uses SystemDate.Today, so the result is a whole-day count; GetTodayAsDateTimeNumber
            // uses Now and keeps the time of day.
            return (Helpers.SystemDate.Today - EpochUTC).Days;
        }

        public static int GetTodayAsDateTimeNumber()
        {
            return (int)(Helpers.SystemDate.Now - EpochUTC).TotalSeconds;
        }

        public static DateTime GetDateTimeFromNumber(this int secondsSinceEpoch)
        {
            return EpochUTC.AddSeconds(secondsSinceEpoch);
        }

        internal static int GetTimeFromDayNumber(this int startDayNo)
        {
            // Returns the start of the given day as seconds since 1970.
            DateTime date = EpochUTC.AddDays(startDayNo);

            // Example: day 2 gives 172800, the seconds at midnight of 1970-01-03.
            return date.ConvertDateTimeToNumber();
        }
        public static DateTime GetDateFromDayNumber(this int startDayNo)
        {
            return EpochUTC.AddDays(startDayNo);
        }

        public static int ConvertDateToDayNumber(this DateTime startDate)
        {
            // TimeSpan.Days truncates, so any time of day is dropped: 1970-01-03 23:59 still gives
            // 2.
            return (startDate - EpochUTC).Days;
        }

        public static DateTime ConvertDayNumberToDate(this int dayNo)
        {
            return EpochUTC.AddDays(dayNo);
        }

        public static int ConvertDateTimeToNumber(this DateTime date)
        {
            // The cast to int drops any fractional seconds.
            return (int)(date - EpochUTC).TotalSeconds;
        }
    }
}
