using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using System;

namespace DalveVel.Core.Services.Algorithm
{
    /// <summary>
    /// Day numbers are what get stored: EndDate, FirstTestDate and TestingEndDate are worked out
    /// from their day numbers on every read. Setting a day number is the only way to move those
    /// dates.
    /// </summary>
    public class CycleSummaryRecord
    {
        /// <summary>   Default constructor. </summary>
        public CycleSummaryRecord()
        {
        }
        /// <summary>   Constructor. </summary>
        /// <param name="recordId"> Identifier for the record. </param>
        public CycleSummaryRecord(string recordId)
        {
            RecordId = recordId;
            ActualCycleLength = -1;
        }

        /// <summary>
        /// The setup record must not be null; every line below dereferences it.
        /// </summary>
        public CycleSummaryRecord(CycleSetupRecord cycleSetupRecord)
        {
            RecordId = cycleSetupRecord.Id;
            UserId = cycleSetupRecord.UserId;
            // StartDayNo is assigned after this, so the setup record's day number wins and
            // _startDate is re-derived from it. Swapping the two lines would let the date's own
            // conversion win.
            StartDate = cycleSetupRecord.StartDate.DateTime;
            StartDayNo = cycleSetupRecord.StartDayNo;
            Source = cycleSetupRecord.Source;
            PredictedCycleLength = cycleSetupRecord.CycleLength;
            // A cycle length of zero or less falls back to 28, so this constructor never leaves
            // ActualCycleLength below 1. PredictedCycleLength keeps the raw value, even if it is
            // zero or negative.
            ActualCycleLength = cycleSetupRecord.CycleLength > 0 ? cycleSetupRecord.CycleLength : 28;
            // Must run after ActualCycleLength is set. The end day is inclusive: start day 100
            // with length 28 gives end day 127. A start day of 0 or less gives an end day of 0.
            EndDayNo = cycleSetupRecord.StartDayNo > 0 ? (cycleSetupRecord.StartDayNo + ActualCycleLength - 1) : 0;
        }

        ~CycleSummaryRecord()
        {
        }

        /// <summary>   Gets or sets the identifier of the user. </summary>
        /// <value> The identifier of the user. </value>
        public string UserId { get; set; }
        /// <summary>   Gets or sets the identifier of the record. </summary>
        /// <value> The identifier of the record. </value>
        public string RecordId { get; set; }

        private DateTime _startDate;
        /// <summary>   Gets or sets the start date. </summary>
        /// <value> The start date. </value>
        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                // The day number and the date are set together, so StartDate and StartDayNo always
                // describe the same day.
                _startDayNo = value.ConvertDateToDayNumber();
                _startDate = value;
            }
        }

        private DateTime _endDate;
        /// <summary>   Gets the end date. </summary>
        /// <value> The end date. </value>
        public DateTime EndDate { get => _endDayNo.GetDateFromDayNumber(); }

        /// <summary>   Record Submission Status 0 - Pending, 1 - Submitted </summary>
        /// <value> The status. </value>
        public int Status { get; set; }
        /// <summary>   The Source is for inputiing date. 0 - Algorithm,1 - SelfTracked. </summary>
        /// <value> The source. </value>
        public int Source { get; set; }

        private DateTime _firstTestDate;
        /// <summary>   Gets the first test date. </summary>
        /// <value> The first test date. </value>
        public DateTime FirstTestDate { get => _firstTestDayNo.GetDateFromDayNumber(); }
        /// <summary>   Gets or sets the next test date. </summary>
        /// <value> The next test date. </value>
        public DateTime NextTestDate { get; private set; }

        /// <summary>   Gets or sets the predicted length of the cycle. </summary>
        /// <value> The length of the cycle. </value>
        public int PredictedCycleLength { get; set; } = 0;
        /// <summary>   Gets or sets the length of the actual cycle. </summary>
        /// <value> The length of the actual cycle. </value>
        public int ActualCycleLength { get; set; }

        private DateTime _lutealPhaseStartDate;

        private DateTime _testingEndedDate;
        /// <summary>   Gets the testing end date. </summary>
        /// <value> The testing end date. </value>
        public DateTime TestingEndDate { get => _testingEndDayNo.GetDateFromDayNumber(); }

        private int _startDayNo;
        private int _endDayNo;
        private int _firstTestDayNo;
        private int _lutealPhaseStartDayNo;
        private int _testingEndDayNo;

        /// <summary>   Gets or sets the start day no. </summary>
        /// <value> The start day no. </value>
        public int StartDayNo
        {
            get { return _startDayNo; }
            set
            {
                _startDayNo = value;
                // Overwrites the stored start date as well, so whichever of StartDate or
                // StartDayNo was assigned last decides both.
                _startDate = value.GetDateFromDayNumber();
            }
        }

        /// <summary>   Gets or sets the end day no. </summary>
        /// <value> The end day no. </value>
        public int EndDayNo
        {
            get { return _endDayNo; }
            set
            {
                _endDayNo = value;
                _endDate = value.GetDateFromDayNumber();
            }
        }

        /// <summary>   Gets or sets the first test day no. </summary>
        /// <value> The first test day no. </value>
        public int FirstTestDayNo
        {
            get { return _firstTestDayNo; }
            set
            {
                _firstTestDayNo = value;
                _firstTestDate = value.GetDateFromDayNumber();
            }
        }

        /// <summary>   Gets or sets the next test day. </summary>
        /// <value> The next test day. </value>
        public DateTime NextTestDay { get { return NextTestDate; } set { NextTestDate = value; } }


        /// <summary>   Gets or sets the solution luteal phase start day no. </summary>
        /// <value> The solution luteal phase start day no. </value>
        public int LutealPhaseStartDayNo
        {
            get { return _lutealPhaseStartDayNo; }
            set
            {
                _lutealPhaseStartDayNo = value;
                _lutealPhaseStartDate = value.GetDateFromDayNumber();
            }
        }

        /// <summary>   Gets or sets the testing end day no. </summary>
        /// <value> The testing end day no. </value>
        public int TestingEndDayNo
        {
            get { return _testingEndDayNo; }
            set
            {
                _testingEndDayNo = value;
                // TestingEndDate does not read this field; it converts _testingEndDayNo again on
                // each call.
                _testingEndedDate = value.GetDateFromDayNumber();
            }
        }
    }
}
