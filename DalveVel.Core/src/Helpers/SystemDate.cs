/*
 * Clock whose Now comes from the replaceable static DateFunction, local time by default, so a
 * fixed time can be substituted; Today is Now cut to midnight.
 */
using System;
using DalveVel.Core.Services.Algorithm;

namespace DalveVel.Core.Helpers
{
    public class SystemDate
    {
        public static Func<DateTime> DateFunction = () => DateTime.Now;

        public static DateTime Now => DateFunction();
        public static DateTime Today => new DateTime(Now.Year, Now.Month, Now.Day, 0, 0, 0);

        public static DateTime Default => AlgorithmConstants.EPOCH;
    }
}
