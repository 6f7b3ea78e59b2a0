/*
 * Gives access to the cycle algorithm. It exposes day records, cycle setups, cycle summaries and
 * test records, the next test date and the test status for a day, and notification flags. It is
 * backed by an IAlgorithmDataProvider. Run triggers the algorithm, and the day records can be
 * rebuilt over an optional date range.
 */
using DalveVel.Core.Models;
using System;
using System.Collections.Generic;

namespace DalveVel.Core.Services.Algorithm
{
  public interface IAlgoService
  {
    ScreenIdEnum GetScreenId();
    List<DayRecord> AddPeakDayRecords(List<DayRecord> dayRecords);
    List<DayRecord> GetDayRecords();
    /// <summary>
    /// Both bounds are optional nullable dates that default to null.
    /// </summary>
    void UpdateDayRecords(DateTime? fromDate = default(DateTime?), DateTime? toDate = default(DateTime?));
    bool TestDayNotBlockedDueToPregnancy(int dayNo);
    List<DayRecord> GetDayRecordsFromDate(DateTime fromDate);
    DayRecord GetDayRecordForDate(DateTime fromDate);
    CycleSetupRecord GetCurrentCycle();
    List<CycleSetupRecord> GetAllActiveCycles();
    List<CycleSetupRecord> GetAllCycles();
    /// <summary>
    /// The current summary is available both as this property and through GetCurrentCycleSummary.
    /// </summary>
    CycleSummaryRecord CurrentCycleSummary { get; }
    CycleSummaryRecord GetCycleSummaryForDate(DateTime date);
    DateTime GetNextDateForTest(CycleSummaryRecord summaryRecord);
    TestRecord GetTestRecordForDate(DateTime date);
    List<TestRecord> GetTestRecordsForDate(DateTime date);
    TestStatusEnum DetermineTestStatus(CycleSummaryRecord summary, int dayNo);
    /// <summary>
    /// Returns a pair of a flag and the CycleSummaryRecord it refers to. The date defaults to
    /// default(DateTime), which is DateTime.MinValue.
    /// </summary>
    Tuple<bool, CycleSummaryRecord> DetermineCycleVariance(DateTime inputDate = default(DateTime));
    List<TestRecord> GetTestRecordsForCycle();
    List<CycleSummaryRecord> CycleSummaryRecords { get; }
    IAlgorithmDataProvider DataProvider { get; }
    CycleSummaryRecord GetCurrentCycleSummary();
    DateTime GetEarliestRecordDate();
    DateTime GetLastRecordDate();
    bool IsSeparateCycle(DateTime date, SymptomRecordTypesEnum symptom);
    void Run();
    bool NewDataUploadedFromHolderToday();
    bool AreDayBeforeNotificationsOn();
    bool AreOnDayNotificationsOn();
  }
}
