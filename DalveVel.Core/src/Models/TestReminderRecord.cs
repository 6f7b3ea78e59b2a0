/*
 * Per-user reminder settings with two slots, one for the test day and one for the day before, each
 * with a message, an on/off flag and a time of day. The unique UserId keeps at most one row per
 * user.
 */
using System;

using SQLite.Net.Attributes;
using UMS;

namespace DalveVel.Core.Models
{
    public class TestReminderRecord : Entity
    {
        public TestReminderRecord()
        {
        }

        [UniqueAttribute]
        public string UserId { get; set; }
        public string RecordId { get; set; }

        // Test Day
        public string TestDayMessage { get; set; }
        public bool TestDayActive { get; set; }
        /// <summary>
        /// Time of day for the reminder, stored as a TimeSpan instead of a full date.
        /// </summary>
        public TimeSpan TestDayTime { get; set; }


        // Day Before
        public string TestDayBeforeMessage { get; set; }
        public bool TestDayBeforeActive { get; set; }
        public TimeSpan TestDayBeforeTime { get; set; }


        /// <summary>
        /// Count of alarms still left for this reminder setup.
        /// </summary>
        public int RemainingAlarms { get; set; }

        public DateTimeOffset Created { get; set; }
        public DateTimeOffset Modified { get; set; }
    }
}
