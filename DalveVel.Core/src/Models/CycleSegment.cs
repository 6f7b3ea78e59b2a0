/*
 * Display segment for one calendar day, built from a DayRecord's period, test-day and latest
 * result flags, with start, end and stacking order defaulting to 1.
 */
using System;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Algorithm;

namespace DalveVel.Core.Models
{
    public class CycleSegment : Entity
    {
        public CycleSegment()
        {
        }

        /// <summary>
        /// A null record leaves every default in place (not future, no period, type None), so
        /// callers get a neutral segment instead of an exception.
        /// </summary>
        public CycleSegment(DayRecord dayRecord)
        {
            ZOrder = 1;

            if (dayRecord == null)
            {
                return;
            }

            RelativeToToday = dayRecord.RelativeToToday;

            // Tomorrow counts as future as well, so both are treated alike when drawing.
            Future = RelativeToToday == RelativeToTodayEnum.Future || RelativeToToday == RelativeToTodayEnum.Tomorrow;
            Period = dayRecord.IsPeriod;
            TestDay = dayRecord.IsTestDay;
            Type = dayRecord.LatestTestResult;
        }

        public RelativeToTodayEnum RelativeToToday { get; set; }

        public bool Period { get; set; }

        public bool Future { get; set; }

        public bool NextTestDay { get; set; }

        public bool TestDay { get; set; }

        public int Start { get; set; } = 1;

        public int End { get; set; } = 1;

        public int ZOrder { get; set; } = 1;

        public TestResultEnum Type { get; set; } = TestResultEnum.None;
    }
}
