/*
 * Holds the shared numeric settings of the cycle algorithm: cycle-length bounds and default, the
 * 1970 epoch dates, and the integer codes for test results, cycle summary states and test status.
 */
using System;

namespace DalveVel.Core.Services.Algorithm
{
    public class AlgorithmConstants
    {
        static string Tag = "Algorithm";

        /// <summary>
        /// Cycle lengths run in days from 21 to 41, with 28 as the default. These fields are static
        /// but not readonly, so any code can reassign them.
        /// </summary>
        public static int MAX_CYCLE_LENGTH = 41;
        public static int MIN_CYCLE_LENGTH = 21;
        public static int DEFAULT_CYCLE_LENGTH = 28;
        public static readonly DateTime EPOCH = new DateTime(1970, 1, 1);
        /// <summary>
        /// Midnight of the epoch plus twelve hours. DeleteCycleSetupRecord writes this into
        /// StartDate when it resets the last active cycle.
        /// </summary>
        public static readonly DateTime DEFAULT_START_DATE = new DateTime(1970,1,1,12,0,0);


        // NEVER CHANGED THESE VALUES INTERNAL TO THE APP VALUE

        public class TestTypes
        {
            public static int NO_RESULT = 0;
            public static int LOW_FERTILITY = 1;
            public static int HIGH_FERTILITY = 2;
            public static int PEAK_FERTILITY = 3;
            public static int ERROR = 4;
        }

        public class CycleSummaryStates
        {
            public static int IN_PROGRESS = 0;
            public static int COMPLETE = 1;
            public static int LOCKED = 2;
            public static int CANNOT_DELETE = 3;
        }

        public class TestStatus
        {
            public static int UNKNOWN = 1;
            public static int BEFORE_TEST_RANGE = 2;
            public static int DAY_BEFORE_FIRST_TEST = 3;
            public static int INSIDE_TEST_RANGE = 4;
            public static int EXTENDED_TEST_RANGE = 5;
            public static int AFTER_TEST_RANGE = 6;
        }

        /// <summary>
        /// Where a cycle length came from; stored in Source with the numbers of InputSourceEnum.
        /// </summary>
        public enum CycleSetupSources
        {
            /// <summary>
            /// The numbers skip 2 and 3, so they must keep matching InputSourceEnum rather than
            /// being renumbered in sequence.
            /// </summary>
            USER = 1,
            AVERAGE_OF_LAST_6 = 4,
            SHORTEST_OF_LAST_6_WITH_VARIANCE = 5
        }
    }
}
