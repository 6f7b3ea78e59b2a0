using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using Newtonsoft.Json;
using SQLite.Net.Attributes;
using System;
using System.Collections.Generic;

namespace DalveVel.Core.Services.Algorithm
{
    /// <summary>   Day record. </summary>
    public class DayRecord
    {
        

        /// <summary>   Gets or sets the date. </summary>
        /// <value> The date. </value>
        public DateTime Date { get; set; }

        /// <summary>   Gets or sets the list of test results. </summary>
        /// <value> A list describing the test results. </value>
        [Ignore]
        public List<KeyValuePair<DateTime, TestResultEnum>> TestResults { get; set; }

        /// <summary>   Gets or sets the bleed event. </summary>
        /// <value> The bleed event. </value>
        public SymptomRecordTypesEnum BleedEvent { get; set; }
        /// <summary>   Gets or sets the pregnant event. </summary>
        /// <value> The pregnant event. </value>
        public SymptomRecordPregnancyTypesEnum PregnantEvent { get; set; }

        /// <summary>   Gets or sets a value indicating whether this DayRecord has intercourse. </summary>
        /// <value> True if intercourse, false if not. </value>
        public bool Intercourse { get; set; }


        /// <summary>   Gets or sets the result of the latest test. </summary>
        /// <value> The latest test result. </value>
        public TestResultEnum LatestTestResult { get; set; }
        /// <summary>   Gets or sets the latest test record. </summary>
        /// <value> The latest test record. </value>
        [Ignore]
        public TestRecord LatestTestRecord { get; set; }

        /// <summary>   Gets or sets a value indicating whether this DayRecord is test day. </summary>
        /// <value> True if this DayRecord is test day, false if not. </value>
        public bool IsTestDay { get; set; }
        
        /// <summary>   Gets a value indicating whether this DayRecord is period. </summary>
        /// <value> True if this DayRecord is period, false if not. </value>
        public bool IsPeriod { get { return BleedEvent < SymptomRecordTypesEnum.NoPeriod; } }

        /// <summary>   Gets or sets a value indicating whether the missed test. </summary>
        /// <value> True if missed test, false if not. </value>
        public bool MissedTest { get; set; } = false;
        /// <summary>   Gets or sets a value indicating whether this DayRecord is spotting. </summary>
        /// <value> True if this DayRecord is spotting, false if not. </value>
        public bool Spotting { get; set; }
        /// <summary>   Gets or sets a value indicating whether this DayRecord is current cycle. </summary>
        /// <value> True if this DayRecord is current cycle, false if not. </value>
        public bool IsCurrentCycle { get; set; }


        /// <summary>   Gets or sets the relative to today. </summary>
        /// <value> The relative to today. </value>
        public RelativeToTodayEnum RelativeToToday { get { return Date.RelativeToToday(); } }

        /// <summary>   Gets or sets the day no. </summary>
        /// <value> The day no. </value>
        public int DayNo { get { return Date.ConvertDateToDayNumber(); } }

        /// <summary>   Gets or sets a value indicating whether this DayRecord has cycle summary. </summary>
        /// <value> True if this DayRecord has cycle summary, false if not. </value>
        [Ignore]
        public bool HasCycleSummary { get; set; } = false;
        /// <summary>   Gets or sets the cycle summary start date. </summary>
        /// <value> The cycle summary start date. </value>
        [Ignore]
        public DateTime CycleSummaryStartDate { get; set; }
        /// <summary>   Gets or sets the cycle summary first test date. </summary>
        /// <value> The cycle summary first test date. </value>
        [Ignore]
        public DateTime CycleSummaryFirstTestDate { get; set; }
        /// <summary>   Gets or sets a value indicating whether this DayRecord has cycle setup. </summary>
        /// <value> True if this DayRecord has cycle setup, false if not. </value>
        [Ignore]
        public bool HasCycleSetup { get; set; } = false;
        /// <summary>   Gets or sets the cycle setup start date. </summary>
        /// <value> The cycle setup start date. </value>
        [Ignore]
        public DateTime CycleSetupStartDate { get; set; }
        /// <summary>   Gets or sets the length of the cycle setup cycle. </summary>
        /// <value> The length of the cycle setup cycle. </value>
        [Ignore]
        public int CycleSetupCycleLength { get; set; }
        /// <summary>   Gets or sets the cycle summary end date. </summary>
        /// <value> The cycle summary end date. </value>
        [Ignore]
        public DateTime CycleSummaryEndDate { get; set; }
        /// <summary>   Gets or sets the cycle summary predicted cycle length. </summary>
        /// <value> The cycle summary predicted cycle length. </value>
        [Ignore]
        public double CycleSummaryPredictedCycleLength { get; set; }
        /// <summary>   Gets or sets the dates of the testing will be day off. </summary>
        /// <value> The dates of the testing will be day off. </value>
        [Ignore]
        public DateTime FirstDayOffTest { get; set; }

        /// <summary>   Gets or sets the cycle start date. </summary>
        /// <value> The cycle start date. </value>
        public DateTime CycleStartDate { get; set; } = SystemDate.Default;
        /// <summary>   Gets or sets the cycle end date. </summary>
        /// <value> The cycle end date. </value>
        public DateTime CycleEndDate { get; set; } = SystemDate.Default;

        /// <summary>   Gets or sets a value indicating whether this DayRecord has been updated. </summary>
        /// <value> True if this DayRecord has been updated, false if not. </value>
        [Ignore]
        public bool Updated { get; set; } = false;

        private static int _dayRecordTotal = 0;
        private static int _dayRecordCount = 0;
        private int _thisDayRecord = 0;
        ~DayRecord()
        {
        }
        /// <summary>   Default constructor. </summary>
        public DayRecord()
        {
            // Leaves TestResults null and every enum at its default. Only the DateTime constructor
            // creates the list, so callers must allocate it before adding results to a record
            // built here.
            TrackDayRecord("()");
        }

        /// <summary>   Constructor. </summary>
        /// <param name="date"> The date. </param>
        public DayRecord(DateTime date)
        {
            TrackDayRecord("(date)");
            // DayNo and RelativeToToday are computed from Date on every read, so changing Date
            // later moves both.
            Date = date;
            Spotting = false;
            Intercourse = false;
            BleedEvent = SymptomRecordTypesEnum.None;
            PregnantEvent = SymptomRecordPregnancyTypesEnum.None;
            // This is the only constructor that allocates TestResults; the other two leave it
            // null.
            TestResults = new List<KeyValuePair<DateTime, TestResultEnum>>();
            LatestTestResult = TestResultEnum.None;
        }

        /// <summary>   Constructor. </summary>
        /// <param name="symptomRecord">    The symptom record. </param>
        public DayRecord(SymptomRecord symptomRecord)
        {
            // TestResults is not allocated here, and LatestTestResult keeps its default value.
            TrackDayRecord("(SymptomRecord)");
            Date = symptomRecord.UtcDate.DateTime;
            // Spotting is set only when SymptomTypeId is 4. The same id is still cast into
            // BleedEvent below, so both fields come from one value.
            Spotting = symptomRecord.SymptomTypeId == 4;
            Intercourse = symptomRecord.Intercourse;
            // Pregnant may be null, which maps to None. Casting to an enum does not check the
            // range, so an undefined number is kept as it is.
            if (symptomRecord.Pregnant != null)
                PregnantEvent = (SymptomRecordPregnancyTypesEnum)symptomRecord.Pregnant;
            else PregnantEvent = SymptomRecordPregnancyTypesEnum.None;
            // The raw id becomes BleedEvent without a range check. IsPeriod compares BleedEvent <
            // NoPeriod, so it depends on the numeric order of SymptomRecordTypesEnum rather than
            // on named values.
            BleedEvent = (SymptomRecordTypesEnum)symptomRecord.SymptomTypeId;
        }

        /// <summary> Track day record. </summary>
        /// <param name="type"> The Type. </param>
        private void TrackDayRecord(string type)
        {
        }
    }
}
