/*
 * Core cycle-calculation contract. It runs the algorithm either on stored data or on a given date
 * and record lists, then derives, clamps and queries cycle summary records.
 */
using System;
using System.Collections.Generic;
using DalveVel.Core.Models;


namespace DalveVel.Core.Services.Algorithm
{
  public interface IAlgorithmService
  {
    void run();
    /// <summary>
    /// This overload takes the reference date and all three record lists as inputs.
    /// </summary>
    void run(DateTime date, List<CycleSetupRecord> cycleSetupRecords, List<TestRecord> testRecords, List<SymptomRecord> symptomRecords);
    void clearAllData();
    bool hasStartedTesting(CycleSummaryRecord cycleSummaryRecord);
    CycleSummaryRecord DeriveDataForCycle(CycleSummaryRecord cycleSummaryRecord);
    CycleSummaryRecord UpdateCycleLength(CycleSummaryRecord cycleSummaryRecord);
    /// <summary>
    /// Maps a cycle length to a clamped integer, and GetTestingDay likewise maps a length to a day.
    /// </summary>
    int ClampCycleLength(int cycleLength);
    int GetTestingDay(int cycleLength);
    CycleSummaryRecord GetLastCycleSummaryRecord();
    /// <summary>
    /// The flag chooses ascending or descending order by start date.
    /// </summary>
    void SortCycleSummaryRecordsByStartDate(bool ascending);
    List<CycleSummaryRecord> GetAllCycleSummaryRecords();
    CycleSummaryRecord GetCycleSummarySpanningDayNo(int dayNo);
    CycleSummaryRecord GetCurrentCycleSummaryRecord();
    List<CycleSummaryRecord> GetPreviousCycleSummaryRecords(int quantity);
    ScreenIdEnum GetScreenId();
  }
}
