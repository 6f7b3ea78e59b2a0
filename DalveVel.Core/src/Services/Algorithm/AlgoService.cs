using System;
using System.Collections.Generic;
using System.Linq;
using DalveVel.Core.Helpers;
using DalveVel.Core.Models;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services.Notifications;
using MvvmCross;

namespace DalveVel.Core.Services.Algorithm
{
    public class AlgoService : IAlgoService
    {
        private List<CycleSetupRecord> _cycleSetupRecords;
        private List<TestRecord> _testRecords;
        private List<SymptomRecord> _symptomRecords;
        private readonly Dictionary<int, DayRecord> _storedDayRecords = new Dictionary<int, DayRecord>();
        private CycleSetupRecord _currentCycle;
        private CycleSummaryRecord _currentCycleSummary;
        private List<CycleSummaryRecord> _cycleSummaryRecords;
        private List<TestRecord> _testRecordsForCycle;
        private IAlgorithmDataProvider _algorithmDataProvider;
        private readonly IAnalyticsService _analyticsService;
        private IAppValues _appValues;
        private readonly object _cycleSummaryLock = new object();
        private readonly object _storedDayRecordLock = new object();
        private bool _updatingRecords;

        private int _todayNo => AlgorithmExtensions.GetTodayAsDayNumber();

        /// <summary>
        /// Lookup from a clamped cycle length (21 to 41) to the cycle day on which testing starts.
        /// It is used only by DeriveDataForCycle, which clamps the length first so that the indexer
        /// never sees a missing key.
        /// </summary>
        private readonly Dictionary<int, int> _testingDays = new Dictionary<int, int>
        {
            {21, 5},
            {22, 6},
            {23, 6},
            {24, 6},
            {25, 7},
            {26, 7},
            {27, 7},
            {28, 8},
            {29, 9},
            {30, 10},
            {31, 11},
            {32, 12},
            {33, 13},
            {34, 14},
            {35, 15},
            {36, 16},
            {37, 17},
            {38, 18},
            {39, 19},
            {40, 20},
            {41, 20}
        };

        public List<CycleSummaryRecord> CycleSummaryRecords => _cycleSummaryRecords;

        public AlgoService(IAppValues appValues, IAlgorithmDataProvider algorithmDataProvider,
            IAnalyticsService analyticsService)
        {
            _appValues = appValues;
            _algorithmDataProvider = algorithmDataProvider;
            _analyticsService = analyticsService;

            GetUserData();
        }

        private void GetUserData()
        {
            // Without a signed-in user nothing is loaded and all lists keep their previous values.
            var userId = _appValues.CurrentUser?.UserId;
            if (userId != null)
            {
                // Each load is separate, so one failure leaves that list as it was while the
                // others still refresh. Errors are only reported to analytics.
                try
                {
                    _cycleSetupRecords = _algorithmDataProvider.GetAllActiveCycleSetupForUser(userId);
                }
                catch (Exception ex)
                {
                    _analyticsService.Error(ex);
                }

                try
                {
                    _testRecords = _algorithmDataProvider.GetAllTestRecordsForUser(userId);
                }
                catch (Exception ex)
                {
                    _analyticsService.Error(ex);
                }

                try
                {
                    _symptomRecords = _algorithmDataProvider.GetAllSymptomsForUser(userId);
                }
                catch (Exception ex)
                {
                    _analyticsService.Error(ex);
                }

                // A summary list is created only when the setup records failed to load or were not
                // returned. A load that succeeded leaves the current list as it is.
                lock (_cycleSummaryLock)
                {
                    if (_cycleSetupRecords == null)
                    {
                        _cycleSummaryRecords = new List<CycleSummaryRecord>();
                    }
                }
            }
        }

        public TestStatusEnum DetermineTestStatus(CycleSummaryRecord summary, int dayNo)
        {
            var startDate = summary?.StartDate;
            var endDate = summary?.EndDate;
            var firstTestDate = summary?.FirstTestDate;
            var testingEndDate = summary?.TestingEndDate;
            var dayDate = dayNo.ConvertDayNumberToDate();

            if (!startDate.HasValue || !endDate.HasValue || !firstTestDate.HasValue || !testingEndDate.HasValue)
            {
                return TestStatusEnum.Unknown;
            }
            // The start day, or any day before the first test day, counts as before the range. It
            // counts as the day before the first test only when the first test is tomorrow by the
            // real clock, whatever dayNo is.
            if (dayDate.IsSameDay(startDate.Value) ||
                (dayDate.GreaterThanOrEqualTo(startDate.Value) && dayDate.LessThan(firstTestDate.Value)))
            {
                if (firstTestDate.Value.RelativeToToday() == RelativeToTodayEnum.Tomorrow)
                {
                    return TestStatusEnum.DayBeforeFirstTest;
                }
                return TestStatusEnum.BeforeTestRange;
            }
            if (dayDate.IsSameDay(firstTestDate.Value) ||
                (dayDate.GreaterThanOrEqualTo(firstTestDate.Value) &&
                 dayDate.LessThanOrEqualTo(testingEndDate.Value)))
            {
                var firstPeakDate = GetCycleFirstPeakDate(summary);
                // Inside the window, days after the first peak of the cycle report AfterTestRange.
                // DEFAULT_START_DATE stands for no peak.
                if (!firstPeakDate.IsSameDay(AlgorithmConstants.DEFAULT_START_DATE) && firstPeakDate < dayDate)
                {
                    return TestStatusEnum.AfterTestRange;
                }
                return TestStatusEnum.InsideTestRange;
            }
            if (dayDate.IsBetween(firstTestDate.Value, endDate.Value, true))
            {
                // Shouldn't ever fall in here, just a sanity check.
                return TestStatusEnum.InsideTestRange;
            }
            // Shouldn't ever fall in here, just a sanity check.
            return TestStatusEnum.Unknown;
        }

        private DateTime GetCycleFirstPeakDate(CycleSummaryRecord cycleSummaryRecord)
        {
            if (_testRecords.Any())
            {
                // The cycle end day is excluded, matching DetermineDayNoUserFoundPeak.
                var results = _testRecords.Where(t =>
                    t.TestTypeId == TestResultEnum.Peak && t.DayNo >= cycleSummaryRecord.StartDayNo &&
                    t.DayNo < cycleSummaryRecord.EndDayNo);
                var enumerable = results as IList<TestRecord> ?? results.ToList();
                if (enumerable.Any())
                {
                    return enumerable.Min(tr => tr.DateTime.DateTime);
                }
            }
            return AlgorithmConstants.DEFAULT_START_DATE;
        }

        /// <summary>
        /// Order matters: the summaries are rebuilt from fresh records and populated before the
        /// current cycle and summary are picked.
        /// </summary>
        public void Run()
        {
            GetUserData();
            GenerateCycleSummaryRecords();
            PopulateCycleSummaryRecords();
            _currentCycle = GetCurrentCycle();
            _currentCycleSummary = GetCurrentCycleSummary();
        }

        public void GenerateCycleSummaryRecords(DateTime prospectiveSummaryDate = default(DateTime))
        {
            if (_cycleSetupRecords == null)
            {
                return;
            }
            lock (_cycleSummaryLock)
            {
                if (_cycleSummaryRecords == null)
                {
                    _cycleSummaryRecords = new List<CycleSummaryRecord>();
                }
                else
                {
                    _cycleSummaryRecords.Clear();
                }
                var index = 0;
                foreach (var cycleSetupRecord in _cycleSetupRecords)
                {
                    // Create basic cycle data record
                    CycleSummaryRecord cycleSummaryRecord = new CycleSummaryRecord(cycleSetupRecord);

                    // Deleted setups produce no summary, but they still advance index, so the
                    // measured length is skipped if the first record is deleted.
                    if (!cycleSetupRecord.IsDeleted)
                    {
                        if (index == 0)
                        {
                            // Only the first setup record gets a measured length when a
                            // prospective date is given. It runs to the next non-deleted setup
                            // start, or to the prospective date if there is none.
                            if (prospectiveSummaryDate != default(DateTime))
                            {
                                var newIndexDayNode = _cycleSetupRecords.Skip(1)
                                    .FirstOrDefault(x => !x.IsDeleted)?.StartDate ?? (DateTimeOffset)prospectiveSummaryDate;

                                cycleSummaryRecord.ActualCycleLength =
                                    (newIndexDayNode.Date - cycleSummaryRecord.StartDate.Date).Days;
                            }
                        }

                        _cycleSummaryRecords.Add(cycleSummaryRecord);
                    }
                    index += 1;
                }
            }
        }

        private void PopulateCycleSummaryRecords()
        {
            try
            {
                lock (_cycleSummaryLock)
                {
                    // Stops enumeration error from occurring
                    var cuttingEdgeList = _cycleSummaryRecords.Where(x => x != null).ToList();

                    foreach (var cycleSummaryRecord in cuttingEdgeList)
                    {
                        // EndDayNo is inclusive. For example, start 100 with a length of 28 ends
                        // on 127, and the next period is due on 128.
                        var cycleEndDayNo = cycleSummaryRecord.StartDayNo + cycleSummaryRecord.PredictedCycleLength - 1;
                        var periodDueDayNo = cycleEndDayNo + 1;
                        if (cycleSummaryRecord.StartDayNo != 0)
                        {
                            // A zero predicted length means the length is unknown, so the cycle is
                            // treated as running up to today and no testing dates are derived.
                            if (cycleSummaryRecord.PredictedCycleLength == 0)
                            {
                                cycleSummaryRecord.ActualCycleLength = _todayNo - cycleSummaryRecord.StartDayNo + 1;
                                cycleSummaryRecord.EndDayNo = _todayNo;
                            }
                            else
                            {
                                // Only the testing start uses the bounded length. EndDayNo and the
                                // luteal start still use the raw prediction.
                                int cycleLength = AdjustCycleLengthWithinBounds(cycleSummaryRecord.PredictedCycleLength);
                                cycleSummaryRecord.EndDayNo = cycleEndDayNo;
                                cycleSummaryRecord.FirstTestDayNo =
                                    FindStartTestingDayNo(cycleSummaryRecord, cycleLength);
                                // Luteal phase is taken as the last 13 days of the predicted
                                // cycle. For example, a start of 100 with a predicted length of 28
                                // gives 115.
                                cycleSummaryRecord.LutealPhaseStartDayNo =
                                    cycleSummaryRecord.StartDayNo + cycleSummaryRecord.PredictedCycleLength - 13;
                                // Must run after FirstTestDayNo and LutealPhaseStartDayNo are set,
                                // because it reads both.
                                cycleSummaryRecord.TestingEndDayNo = DetermineEndTestingDayNo(cycleSummaryRecord, periodDueDayNo);
                                // Runs after the testing end is set so that a following cycle can
                                // shorten EndDayNo and pull the luteal and testing end back inside
                                // it.
                                UpdateCycleLength(cycleSummaryRecord, cuttingEdgeList);
                                // Reads FirstTestDate and TestingEndDate, so it must follow the
                                // day-number assignments above.
                                cycleSummaryRecord.NextTestDay = GetNextTestDay(cycleSummaryRecord);

                                // The record with the latest start date is marked LOCKED. Every
                                // other record is CANNOT_DELETE once it holds any test, and
                                // IN_PROGRESS otherwise.
                                if (CycleCompleted(cycleSummaryRecord))
                                {
                                    cycleSummaryRecord.Status = AlgorithmConstants.CycleSummaryStates.LOCKED;
                                }
                                else
                                {
                                    cycleSummaryRecord.Status = HasStartedTesting(cycleSummaryRecord)
                                        ? AlgorithmConstants.CycleSummaryStates.CANNOT_DELETE
                                        : AlgorithmConstants.CycleSummaryStates.IN_PROGRESS;
                                }
                            }
                        }
                    }
                    // Replaces the shared list with the filtered copy so that later readers never
                    // see null entries.
                    _cycleSummaryRecords = cuttingEdgeList;
                }
            }
            catch (Exception)
            {
            }
        }

        private bool HasStartedTesting(CycleSummaryRecord cycleSummaryRecord)
        {
            // Reloads when the list is empty, but still throws if loading left it null.
            if (_testRecords == null || _testRecords.Count == 0)
            {
                GetUserData();
            }

            // Any record type counts, including Errors. The cycle end day is excluded.
            return _testRecords.Count(t => t.DayNo >= cycleSummaryRecord.StartDayNo &&
                                           t.DayNo < cycleSummaryRecord.EndDayNo) > 0;
        }

        private bool CycleCompleted(CycleSummaryRecord cycleSummaryRecord)
        {
            // True for the record with the latest start, so the newest cycle is the one marked
            // LOCKED.
            return cycleSummaryRecord.StartDate == _cycleSummaryRecords.Max(cs => cs.StartDate);
        }

        /// <summary>
        /// Find the last day of testing, starting from the day before the luteal phase.
        /// Then there are some value checks to make sure no information has been missed.
        /// Tests days can be extended during this method if the user keeps submitting low/high/peak results.
        /// </summary>
        /// <param name="cycleSummaryRecord">Cycle being scanned</param>
        /// <param name="periodDueDayNo">Date that this cycle can now start</param>
        /// <returns>The day on which testing will cease</returns>
        private int DetermineEndTestingDayNo(CycleSummaryRecord cycleSummaryRecord, int periodDueDayNo)
        {
            // Testing is first assumed to end on the day before the luteal phase. Each later step
            // can only move that end as described.
            int endTestingDayNo = cycleSummaryRecord.LutealPhaseStartDayNo - 1;
            int firstMissedTestDayNo =
                FindDayNoOfFirstMissedTestDayAfterTestRange(cycleSummaryRecord, endTestingDayNo);

            // If the luteal phase starts on or before the first test day, testing runs to the day
            // after the cycle end instead.
            if (endTestingDayNo <= cycleSummaryRecord.FirstTestDayNo)
            {
                endTestingDayNo = cycleSummaryRecord.EndDayNo + 1;
            }

            // A missed test day after the nominal end pushes the end out to that day, so that the
            // gap is still asked for.
            if (firstMissedTestDayNo > endTestingDayNo)
            {
                endTestingDayNo = firstMissedTestDayNo;
            }

            // CarryOnTesting may roll the end to tomorrow while the user keeps testing. It must
            // run before the peak check so that a found peak can still cut the end short.
            CarryOnTesting(cycleSummaryRecord, periodDueDayNo, ref endTestingDayNo);

            // If the user found peak before testing was due to end, end testing on that day.
            int dayNoUserFoundPeak = DetermineDayNoUserFoundPeak(cycleSummaryRecord);
            // A peak strictly after the cycle start day ends testing on the first peak day. A
            // result of 0 means no peak and is ignored.
            if (dayNoUserFoundPeak < endTestingDayNo && dayNoUserFoundPeak > cycleSummaryRecord.StartDayNo &&
                dayNoUserFoundPeak > 0)
            {
                endTestingDayNo = dayNoUserFoundPeak;
            }

            // Ten or more High results can push the end past a peak cut, to the day after the
            // tenth High.
            int dayNoReceivedTenthHighResult = DetermineDayNoReceivedTenthHighResult(cycleSummaryRecord);
            if (dayNoReceivedTenthHighResult > endTestingDayNo)
            {
                endTestingDayNo = dayNoReceivedTenthHighResult + 1;
            }
            return endTestingDayNo;
        }

        private void UpdateCycleLength(CycleSummaryRecord cycleSummaryRecord, List<CycleSummaryRecord> currentSummaryRecords)
        {
            DateTime max = currentSummaryRecords.Max(cs => cs.StartDate);

            if (cycleSummaryRecord.StartDate == max)
            {
                // The latest cycle stretches to today once today reaches its predicted end, and
                // its predicted length grows to match. For example, start 100 with today 135 gives
                // 36.
                if (_todayNo >= cycleSummaryRecord.EndDayNo)
                {
                    cycleSummaryRecord.EndDayNo = _todayNo;
                    cycleSummaryRecord.PredictedCycleLength =
                        cycleSummaryRecord.EndDayNo - cycleSummaryRecord.StartDayNo + 1;
                }
            }
            else
            {
                var nextCycle = GetNextCycleSummaryRecord(cycleSummaryRecord, currentSummaryRecords);

                // An earlier cycle ends the day before the next cycle starts. This relies on a
                // later record existing, which holds because this record's start is not the
                // maximum.
                cycleSummaryRecord.EndDayNo = nextCycle.StartDayNo - 1;
                cycleSummaryRecord.ActualCycleLength =
                    cycleSummaryRecord.EndDayNo - cycleSummaryRecord.StartDayNo + 1;
                // If the real end falls before the luteal start, the luteal start moves to the day
                // after the end and testing ends on the last day.
                if (cycleSummaryRecord.LutealPhaseStartDayNo > cycleSummaryRecord.EndDayNo)
                {
                    cycleSummaryRecord.LutealPhaseStartDayNo = cycleSummaryRecord.EndDayNo + 1;
                    cycleSummaryRecord.TestingEndDayNo = cycleSummaryRecord.EndDayNo;
                }
            }
        }

        private CycleSummaryRecord GetNextCycleSummaryRecord(CycleSummaryRecord cycleSummaryRecord, List<CycleSummaryRecord> currentSummaryRecords)
        {
            return currentSummaryRecords.Where(cs => cs.StartDate > cycleSummaryRecord.StartDate)
                .OrderBy(cs => cs.StartDate).FirstOrDefault();
        }

        private void CarryOnTesting(CycleSummaryRecord cycleSummaryRecord, int periodDueDayNo, ref int endTestingDayNo)
        {
            // Consecutive tests from the current end up to yesterday or later move the end to
            // tomorrow.
            if (HasConsecutiveTestsAfterStartOfTesting(cycleSummaryRecord, endTestingDayNo))
            {
                endTestingDayNo = _todayNo + 1;
            }

            // Extends by one more day only when today is the day right after the end, yesterday
            // held a Low, High or Peak result, and the period is not yet due.
            if (YesterdayResultIsLowHighOrPeak() && _todayNo == endTestingDayNo + 1 && _todayNo < periodDueDayNo)
            {
                endTestingDayNo = _todayNo + 1;
            }
        }

        private bool YesterdayResultIsLowHighOrPeak()
        {
            foreach (var testRecord in _testRecords.Where(t => t.DayNo == _todayNo - 1))
            {
                if (TestIsLowHighOrPeak(testRecord))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Works out if the user has tested three, or more, days in a row after we thought testing should end.
        /// If so, roll over endTestingDate to tomorrow.
        /// </summary>
        /// <param name="cycleSummaryRecord">Cycle we are scanning</param>
        /// <param name="endTestingDayNo">When will we end testing</param>
        private bool HasConsecutiveTestsAfterStartOfTesting(CycleSummaryRecord cycleSummaryRecord, int endTestingDayNo)
        {
            // Error results count toward the streak here even though they do not count as a test
            // elsewhere.
            var testResults = _testRecords.Where(t => t.DayNo >= endTestingDayNo &&
                                             t.DayNo <= cycleSummaryRecord.EndDayNo &&
                                             (TestIsLowHighOrPeak(t) ||
                                              t.TestTypeId == TestResultEnum.Error))
                .OrderBy(t => t.DayNo);

            if (!testResults.Any())
            {
                return false;
            }

            // The streak must begin exactly on the current end day. Otherwise no extension is
            // made.
            if (testResults.First().DayNo != endTestingDayNo)
            {
                return false;
            }

            int consecutiveDayCheck = testResults.First().DayNo;
            // Each result extends the streak only if it falls on the next day. Several results on
            // one day leave it unchanged, and a gap stops further growth.
            foreach (var testResult in testResults)
            {
                if (testResult.DayNo == consecutiveDayCheck + 1)
                {
                    consecutiveDayCheck = testResult.DayNo;
                }
            }

            // The streak counts only if it reaches at least yesterday.
            return consecutiveDayCheck >= _todayNo - 1;
        }

        private bool TestIsLowHighOrPeak(TestRecord testRecord)
        {
            return new[] {TestResultEnum.Low, TestResultEnum.High, TestResultEnum.Peak}.Contains(testRecord.TestTypeId);
        }

        /// <summary>
        /// Finds the day that the user received a tenth 'High' result.
        /// This may extend the luteal phase, otherwise we would be testing into the period.
        /// </summary>
        /// <param name="cycleSummaryRecord">Cycle we are scanning</param>
        /// <returns>The Day No that the user received the tenth high result.</returns>
        private int DetermineDayNoReceivedTenthHighResult(CycleSummaryRecord cycleSummaryRecord)
        {
            var results = _testRecords.Where(t => t.TestTypeId == TestResultEnum.High &&
                                                  t.DayNo >= cycleSummaryRecord.StartDayNo &&
                                                  t.DayNo <= cycleSummaryRecord.EndDayNo)
                .OrderBy(t => t.DayNo);
            // Returns 0 with fewer than ten Highs. The caller treats 0 as never beyond the end.
            if (results.Count() < 10)
            {
                return 0;
            }

            // Uses index 9 of the results ordered by day, which is the tenth High record. Two
            // Highs on one day count twice.
            return results.ElementAt(9).DayNo;
        }

        /// <summary>
        /// Given the last day of testing, find the next testing day where the user hasn't tested.
        /// e.g. if the user skipped a testing day (LH/H/P/E), we know this day needs to be tested.
        /// </summary>
        /// <param name="cycleSummaryRecord"></param>
        /// <param name="endTestingDate"></param>
        private int FindDayNoOfFirstMissedTestDayAfterTestRange(CycleSummaryRecord cycleSummaryRecord, int endTestingDate)
        {
            int dayNo = endTestingDate;
            // Walks forward over days with any test record, stopping at the cycle end. The first
            // untested day reached is the result.
            while (UserTestedOnDayNo(dayNo) && dayNo < cycleSummaryRecord.EndDayNo)
            {
                dayNo++;
            }

            // A day that is today or later has not been missed yet, so 0 is returned and never
            // moves the end.
            if (dayNo >= _todayNo)
            {
                return 0;
            }

            return dayNo;
        }

        private int DetermineDayNoUserFoundPeak(CycleSummaryRecord cycleSummaryRecord)
        {
            // The upper bound is exclusive of EndDayNo, unlike the High search, which includes it.
            var results = _testRecords.Where(t => t.TestTypeId == TestResultEnum.Peak && t.DayNo >= cycleSummaryRecord.StartDayNo &&
                                                  t.DayNo < cycleSummaryRecord.EndDayNo);
            var result = results as IList<TestRecord> ?? results.ToList();
            if (result.Any())
            {
                return result.Min(tr => tr.DayNo);
            }

            return 0;
        }

        private bool UserTestedOnDayNo(int dayNo)
        {
            return _testRecords.Count(t => t.DayNo == dayNo) > 0;
        }

        /// <summary>
        /// Find first day that the user will receive a valid result (first high typically).
        /// </summary>
        /// <param name="cycleSummaryRecord">The cycle we will use to generate the data</param>
        /// <param name="cycleLength">The cycle length of the method</param>
        /// <returns></returns>
        private int FindStartTestingDayNo(CycleSummaryRecord cycleSummaryRecord, int cycleLength)
        {
            // At 41 days the first test day counts back from the end of the predicted cycle
            // instead of forward from its start. For example, StartDayNo 100 with
            // PredictedCycleLength 41 gives 100 + 41 - 21 = 120.
            if (cycleLength == 41)
            {
                return cycleSummaryRecord.StartDayNo + cycleSummaryRecord.PredictedCycleLength -
                       GetTestingDay(cycleLength);
            }

            // For shorter cycles the first test day is the testing day of the cycle counted from
            // StartDayNo, where day 1 is the start day. For example, StartDayNo 100 and length 30
            // give 100 + 10 - 1 = 109.
            return cycleSummaryRecord.StartDayNo + GetTestingDay(cycleLength) - 1;
        }

        /// <summary>
        /// Works out which day (within the cycle) that testing will start.
        /// This is defined within the Methods prime directive.
        /// </summary>
        /// <param name="cycleLength">The cycle length of the method</param>
        /// <returns>The day of the cycle (from first day of period to the day expected to get wet) when testing will start</returns>
        private int GetTestingDay(int cycleLength)
        {
            // Lengths of 21 or less all map to day 5, and lengths of 28 and over map to length
            // minus 20. For example, 30 gives 10 and 41 gives 21.
            switch (cycleLength)
            {
                case var i when i <= 21:
                    return 5;
                case var i when i >= 22 && i <= 24:
                    return 6;
                case var i when i >= 25 && i <= 27:
                    return 7;
                default:
                    return cycleLength - 20;
            }
        }

        /// <summary>
        /// Ensures cycle length is within method bounds.
        /// </summary>
        /// <param name="cycleLength">The cycle length of the method</param>
        /// <returns>A cycle length that is within the bounds configured for the method</returns>
        private int AdjustCycleLengthWithinBounds(int cycleLength)
        {
            if (cycleLength > AlgorithmConstants.MAX_CYCLE_LENGTH)
            {
                return AlgorithmConstants.MAX_CYCLE_LENGTH;
            }

            if (cycleLength < AlgorithmConstants.MIN_CYCLE_LENGTH)
            {
                return AlgorithmConstants.MIN_CYCLE_LENGTH;
            }

            return cycleLength;
        }

        /// <summary>
        /// Called when the app opens.
        /// First determines whether today is a day when a cycle should be started, If not various other statuses are checked in order that we
        /// return the appropriate screen id based on specific conditions defined within the GetScreenId method. If the app is closed and
        /// reopened then this method is called again and the appropriate screen id is returned based on the users current position within their
        /// cycle
        /// </summary>
        /// <returns>The appropriate screen-id based on the users current position in their cycle</returns>
        public ScreenIdEnum GetScreenId()
        {
            // Refreshes all records and summaries first, because every check below reads the
            // cached state.
            Run();
            _testRecordsForCycle = GetTestRecordsForCycle();


            // If today is the first day of a period then we are in the correct screen so no changes are required
            if (IsTodayFirstPeriodDay())
            {
                return SetDependingOnCycleLengthKnown();
            }

            // Show the pregnancy screen based on conditions checked in the below method.
            if (PregnancyIndication())
            {
                return SetDependingOnPregnancy();
            }

            // If the user has holder data since the device last closed then check other more specific conditions in 
            // order to return the correct screen based on this test tipe. Otherwise, ignore this and checks other related conditions and set the screen id accordingly
            if (NewDataUploadedFromHolderToday())
            {
                var testResult = GetTodaysUploadedResult();

                if (NewResultIsError())
                {
                    // Unlisted error types fall through to the peak and range checks.
                    switch (GetLatestTestErrorType())
                    {
                            case CycleDayErrorTypeEnum.Unknown:
                                return ScreenIdEnum.UnknownError;
                            case CycleDayErrorTypeEnum.ErrorB:
                                return ScreenIdEnum.ErrorB;
                            case CycleDayErrorTypeEnum.ErrorC:
                                return ScreenIdEnum.ErrorC;
                    }
                }

                if (TodayIsSecondDayOfPeak())
                {
                    return ScreenIdEnum.SecondDayOfPeak;
                }

                // After an earlier peak, today's result picks an after-peak screen. A value with
                // no match returns None rather than continuing.
                if (PeakPreviouslyFoundThisCycle())
                {
                    return GetScreenIdFromTestResult(testResult);
                }

                if (TodayResultIsPeak())
                {
                    return ScreenIdEnum.FirstDayOfPeak;
                }

                switch (GetTestingRangeStatus())
                {                                
                    case TestingRangeStatusEnum.Unknown:
                        switch (GetCycleInformationMissing())
                        {
                            case CycleMissingEnum.UnknownRecentPeriod:
                                if (testResult == TestResultEnum.Low)
                                {
                                    return ScreenIdEnum.LowNoRecentPeriod;
                                }

                                return ScreenIdEnum.HighNoRecentPeriod;

                            case CycleMissingEnum.UnknownCycleLength:
                                if (testResult == TestResultEnum.Low)
                                {
                                    return ScreenIdEnum.LowNoCycleLength;
                                }

                                return ScreenIdEnum.HighNoCycleLength;

                            case CycleMissingEnum.NoCycleInformation:
                                if (testResult == TestResultEnum.Low)
                                {
                                    return ScreenIdEnum.LowNoCycleInfo;
                                }

                                return ScreenIdEnum.HighNoCycleInfo;
                        }

                        // CycleMissingEnum.Unknown leaves the switch and goes on to the general
                        // checks below.
                        break;

                    case TestingRangeStatusEnum.Before:
                                if (testResult == TestResultEnum.Low)
                                {
                                    return ScreenIdEnum.LowTooEarlyToTest;
                                }

                                if (TodayIsFirstHighResult())
                                {
                                    return ScreenIdEnum.FirstHighTooEarlyToTest;
                                }

                                return ScreenIdEnum.HighTooEarlyToTest;

                    case TestingRangeStatusEnum.Within:
                                if (testResult == TestResultEnum.Low)
                                {
                                    return ScreenIdEnum.LowFertilityTest;
                                }

                                if (TodayIsFirstHighResult())
                                {
                                    return ScreenIdEnum.FirstHighFertilityTest;
                                }

                                // Counts Highs from the newest record back to the first non-High.
                                // More than 9 in a row switches screens.
                                if (NoOfConsecutiveHighDays() <= 9)
                                {
                                    return ScreenIdEnum.HighFertilityTest;
                                }

                                return ScreenIdEnum.HighMoreThan9HighResult;



                        case TestingRangeStatusEnum.After:
                                if (testResult == TestResultEnum.Low)
                                {
                                    return ScreenIdEnum.LowTooLateToTest;
                                }

                                if (TodayIsFirstHighResult())
                                {
                                    return ScreenIdEnum.FirstHighTooLateToTest;
                                }

                                return ScreenIdEnum.HighTooLateToTest;
                }
            }

            // As above, check for specific screens related to peak found in previous days this cycle
            if (PeakPreviouslyFoundThisCycle())
            {
                return ScreenIdEnum.NoNeedToTestAnymore;
            }

            // Checks this conditions, nothing will display if today is the first day of the period
            // We do not care about tests found at this stage, before running this method the app will run its normal flow to find any tests 
            if (TodayIsPeriodDay())
            {
                return SetDependingOnCycleLengthKnown();
            }

            // Check any cycle information related to their current position in the cycle.
            if (CycleInformationMissing())
            {
                switch (GetCycleInformationMissing())
                {
                    case CycleMissingEnum.UnknownRecentPeriod:
                        return ScreenIdEnum.MissingPeriod;
                    case CycleMissingEnum.UnknownCycleLength:
                        return ScreenIdEnum.MissingCycleLength;
                    case CycleMissingEnum.NoCycleInformation:
                        return ScreenIdEnum.MissingCycleInfo;
                }
            }

            // Due once today reaches start + ActualCycleLength. For example, start 100 with length
            // 28 is due from 128 onward.
            if (PeriodDueToday())
            {
                return ScreenIdEnum.PeriodIsDue;
            }
            if (TodayIsTestDay())
            {
                return ScreenIdEnum.TestDay;
            }

            if (TodayIsInLutealPhase())
            {
                return ScreenIdEnum.TooLateToStartTesting;
            }
            if (TodayIsDayBeforeFirstTest())
            {
                return ScreenIdEnum.TestTomorrow;
            }

            return ScreenIdEnum.FirstTestOnDateX;
        }

        /// <summary>
        /// Returns the users latest test record for the current cycle
        /// </summary>
        /// <returns></returns>
        private TestRecord GetLatestTest()
        {
            if (_testRecordsForCycle != null)
            {
                if (!_testRecordsForCycle.Any())
                {
                    return new TestRecord();
                }
                // The cycle list is sorted newest first, so First is the latest test.
                return _testRecordsForCycle.First();
            }

            return new TestRecord();
        }

        private int NoOfConsecutiveHighDays()
        {
            int result = 0;
            foreach (TestRecord test in _testRecordsForCycle)
            {
                if (test.TestTypeId == TestResultEnum.High)
                {
                    result++;
                }
                else
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// using linq determines if the current test is the users first high result of the cycle.
        /// </summary>
        /// <returns>True on false</returns>
        private bool TodayIsFirstHighResult()
        {
            if (_testRecordsForCycle != null)
            {
                // True when exactly one distinct day in the cycle has High results.
                return _testRecordsForCycle.Where(t => t.TestTypeId == TestResultEnum.High).GroupBy(t => t.DayNo).Count() == 1;
            }

            return false;
        }

        /// <summary>
        /// Uses linq to find the TestTypeRecord date that matches todays date.
        /// </summary>
        /// <returns>TestResultEnum based on the test type recived from the holder</returns>
        private TestResultEnum GetTodaysUploadedResult()
        {
            // The newest record of today, whatever its type. None is returned if there is no
            // record today.
            var test = _testRecords.Where(t => t.DayNo == _todayNo).OrderByDescending(t => t.DateTime).ToList().FirstOrDefault();

            return test?.TestTypeId ?? TestResultEnum.None;
        }

        /// <summary>
        /// Checks if the today falls within method testing range
        /// </summary>
        /// <returns>The status of the testing range</returns>
        private TestingRangeStatusEnum GetTestingRangeStatus()
        {
            if (_currentCycleSummary == null || _currentCycleSummary.FirstTestDayNo == 0 ||
                _currentCycleSummary.TestingEndDayNo == 0)
            {
                return TestingRangeStatusEnum.Unknown;
            }
            bool afterStartCheck = _todayNo >= _currentCycleSummary.FirstTestDayNo;
            if (_todayNo > _currentCycleSummary.TestingEndDayNo)
            {
                return TestingRangeStatusEnum.After;
            }

            if (!afterStartCheck)
            {
                return TestingRangeStatusEnum.Before;
            }

            return TestingRangeStatusEnum.Within;
        }

        /// <summary>
        /// Uses linq to get the users todays test records. Checks if any of the returned records have a result of peak.
        /// </summary>
        /// <returns>True of false</returns>
        private bool TodayResultIsPeak()
        {
            var records = _testRecords.Where(t => t.DayNo == _todayNo);
            var result = records as IList<TestRecord> ?? records.ToList();
            if (result.Any())
            {
                return result.Any(t => t.TestTypeId == TestResultEnum.Peak);
            }

            return false;
        }

        /// <summary>
        /// Returns the corresponding screen id depending on the test result
        /// </summary>
        /// <param name="testResult">Todays test result</param>
        /// <returns>The corresponding screen id</returns>
        private ScreenIdEnum GetScreenIdFromTestResult(TestResultEnum testResult)
        {
            switch (testResult)
            {
                case TestResultEnum.Low:
                    return ScreenIdEnum.LowAfterPeak;
                case TestResultEnum.High:
                    if (TodayIsFirstHighAfterPeak())
                    {
                        return ScreenIdEnum.FirstHighAfterPeak;
                    }

                    return ScreenIdEnum.HighAfterPeak;
                case TestResultEnum.Peak:
                    return ScreenIdEnum.FirstDayOfPeak; // This isn't meant to be hit.
                default:
                    return ScreenIdEnum.None;
            }
        }

        /// <summary>
        /// Checks if the users result today is the first high result of the day after a peak has been recorded.
        /// </summary>
        /// <returns>Returns true if today is the first high result of the day, otherwise false</returns>
        private bool TodayIsFirstHighAfterPeak()
        {
            // Throws if no Peak exists. Callers reach this only after PeakPreviouslyFoundThisCycle
            // is true.
            DateTimeOffset peakResultDate = _testRecordsForCycle.First(t => t.TestTypeId == TestResultEnum.Peak).DateTime;
            int count = _testRecordsForCycle.Count(t => t.DateTime > peakResultDate && t.TestTypeId == TestResultEnum.High);
            return count == 1;
        }

        /// <summary>
        /// Checks the all the users test records and determine if the user has tested a peak previous this cycle
        /// </summary>
        /// <returns>True if the user has found peak before, false if not</returns>
        private bool PeakPreviouslyFoundThisCycle()
        {
            if (_testRecordsForCycle == null)
            {
                return false;
            }

            // Only peaks before today count, so today's first peak still shows FirstDayOfPeak.
            return _testRecordsForCycle.Any(t => t.TestTypeId == TestResultEnum.Peak && t.DayNo < _todayNo);
        }

        /// <summary>
        /// Given an unknown error, work out what the error was by using the test record error type.
        /// </summary>
        /// <returns>Whether it's an unknown/ErrorB/ErrorC</returns>
        private CycleDayErrorTypeEnum GetLatestTestErrorType()
        {
            TestRecord latestTestRecord = GetLatestTest();

            // An Error record with no error type maps to Unknown. A non-error record casts its
            // ErrorTypeId as it is.
            if (latestTestRecord == null || (latestTestRecord.TestTypeId == TestResultEnum.Error && latestTestRecord.ErrorTypeId == 0))
            {
                return CycleDayErrorTypeEnum.Unknown;
            }

            return (CycleDayErrorTypeEnum) latestTestRecord.ErrorTypeId;
        }

        /// <summary>
        /// Determines if the latest test result is an error or not.
        /// </summary>
        /// <returns>If the latest test is an error or not</returns>
        private bool NewResultIsError()
        {
            TestRecord latestTestRecord = GetLatestTest();

            if (latestTestRecord == null || latestTestRecord.TestTypeId != TestResultEnum.Error)
            {
                return false;
            }

            return latestTestRecord.TestTypeId == TestResultEnum.Error;
        }

        /// <summary>
        /// Method to determine if the user has Test Day BEFORE alerts turned on or off.
        /// </summary>
        /// <returns>True on false</returns>
        public bool AreDayBeforeNotificationsOn()
        {
            var notificationRecord = Mvx.IoCProvider.Resolve<INotificationService>().NotificationRecord;

            return notificationRecord != null && notificationRecord.TestDayBeforeActive;
        }

        /// <summary>
        /// Method to determine if the user has Test Day alerts turned on or off.
        /// </summary>
        /// <returns>True on false</returns>

        public bool AreOnDayNotificationsOn()
        {
            var notificationRecord = Mvx.IoCProvider.Resolve<INotificationService>().NotificationRecord;

            return notificationRecord != null && notificationRecord.TestDayActive;
        }

        /// <summary>
        /// Determines if today is the day before the first test day.
        /// </summary>
        /// <returns>True if today is the day before the first test day, otherwise false.</returns>
        private bool TodayIsDayBeforeFirstTest()
        {
            return _todayNo == _currentCycleSummary.FirstTestDayNo - 1;
        }

        /// <summary>
        /// Uses linq to determine if today within the users lhute phase.
        /// </summary>
        /// <returns>true or false</returns>
        private bool TodayIsInLutealPhase()
        {
            // The luteal start must come after the cycle start, so a zero or invalid luteal start
            // is not counted.
            return _todayNo >= _currentCycleSummary.LutealPhaseStartDayNo &&
                   _currentCycleSummary.StartDayNo < _currentCycleSummary.LutealPhaseStartDayNo &&
                   _todayNo <= _currentCycleSummary.EndDayNo;
        }

        /// <summary>
        /// Uses linq to determine if today the period due day.
        /// </summary>
        /// <returns>true or false</returns>
        private bool PeriodDueToday()
        {
            return _todayNo >= _currentCycleSummary.StartDayNo + _currentCycleSummary.ActualCycleLength;
        }

        /// <summary>
        /// Uses linq to determine if today is a period day.
        /// </summary>
        /// <returns>True or false</returns>
        private bool TodayIsPeriodDay()
        {
            return _symptomRecords != null && _symptomRecords.Any(s =>
                       s.DayNo == _todayNo && s.SymptomTypeId != 4 &&
                       s.SymptomTypeId != 5);
        }

        /// <summary>
        /// Determines how much information is missing about the current cycle.
        /// </summary>
        /// <returns>Appropriate type of missing information</returns>
        private CycleMissingEnum GetCycleInformationMissing()
        {
            // No setup, or a zero length with the EPOCH start, means nothing is known. The checks
            // below then test each part alone.
            if (_currentCycle == null || (_currentCycle.CycleLength == 0 && _currentCycle.StartDate.DateTime.IsSameDay(AlgorithmConstants.EPOCH)))
            {
                return CycleMissingEnum.NoCycleInformation;
            }

            if (_currentCycle.CycleLength == 0)
            {
                return CycleMissingEnum.UnknownCycleLength;
            }

            if (_currentCycle.StartDate.DateTime.IsSameDay(AlgorithmConstants.DEFAULT_START_DATE))
            {
                return CycleMissingEnum.UnknownRecentPeriod;
            }

            return CycleMissingEnum.Unknown;
        }

        /// <summary>
        /// Checks if the users current cycle includes cycle length and start date.
        /// </summary>
        /// <returns>True or false</returns>
        private bool CycleInformationMissing()
        {
            // Uses EPOCH here, while GetCycleInformationMissing treats DEFAULT_START_DATE as the
            // missing-period marker. The two can disagree.
            if (_currentCycle == null || _currentCycle.CycleLength == 0 || _currentCycle.StartDate.DateTime.IsSameDay(AlgorithmConstants.EPOCH))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if the users cycles length is known or unknown for their current cycle.
        /// </summary>
        /// <returns>A screen id relevant to the condition a period day is found</returns>
        private ScreenIdEnum SetDependingOnCycleLengthKnown()
        {
            if (CycleLengthKnown())
            {
                return ScreenIdEnum.PeriodDayAllInfo;
            }

            return ScreenIdEnum.PeriodDayNoCycleLength;
        }

        /// <summary>
        /// Checks if today is a day that is within the users testing range. 
        /// </summary>
        /// <returns>true of false</returns>
        private bool TodayIsTestDay()
        {
            CycleSummaryRecord currentSummary = GetCurrentCycleSummary();

            // The status result is not used. Only the day-number range below decides.
            DetermineTestStatus(currentSummary, AlgorithmExtensions.ConvertDateToDayNumber(SystemDate.Today));
            return _todayNo >= _currentCycleSummary.FirstTestDayNo &&
                   _todayNo <= _currentCycleSummary.TestingEndDayNo;
        }

        /// <summary>
        /// Checks if the current test result is the users second day of peak.
        /// </summary>
        /// <returns>true or false</returns>
        private bool TodayIsSecondDayOfPeak()
        {
            if (_testRecordsForCycle != null)
            {
                var minusTwo = _testRecordsForCycle.Where(t => t.DayNo == _todayNo - 2).ToList();
                var minusOne = _testRecordsForCycle.Where(t => t.DayNo == _todayNo - 1).ToList();
                var current = _testRecordsForCycle.Where(t => t.DayNo == _todayNo).ToList();

                // With no record two days back, peaks yesterday and today are enough. Otherwise
                // some non-Peak two days back plus peaks yesterday and today are needed.
                if (!minusTwo.Any())
                {
                    return minusOne.Any(t => t.TestTypeId == TestResultEnum.Peak) && current.Any(t => t.TestTypeId == TestResultEnum.Peak);
                }
                else if (minusTwo.Any(t => t.TestTypeId != TestResultEnum.Peak) && minusOne.Any(t => t.TestTypeId == TestResultEnum.Peak))
                {
                    return current.Any(t => t.TestTypeId == TestResultEnum.Peak);
                }
            }
            return false;
        }

        /// <summary>
        /// Checks if today is the users first period day.
        /// </summary>
        /// <returns>True if today is the users first period day, otherwise false.</returns>
        private bool IsTodayFirstPeriodDay()
        {
            if (_cycleSetupRecords == null || _cycleSetupRecords?.Count == 0)
            {
                GetUserData();
            }
            
            // Compares against the real current date, not the summary day numbers.
            return _cycleSetupRecords.Any(cycleSetupRecord => !cycleSetupRecord.IsDeleted && cycleSetupRecord.StartDate.Date == SystemDate.Now.Date);
        }

        /// <summary>
        /// Checks this conditions below to determine if the app if the user is pregnant this cycle.
        /// Pregnancy Conditions:
        /// If the user received a positive result today that they have received the positive result this cycle, or, if they have received a positive result today, but this is the second positive result, but they also received a negative result that was sent before the positive result.
        /// If this pregnant event is after today then no pregnancy tip is displayed. 
        /// </summary>
        /// <returns>True or false</returns>
        private bool PregnancyIndication()
        {
            // Refresh the user data
            this.GetUserData();

            // Get the current cycle records
            var currentCycleSetupRecord = GetCurrentCycle();

            if (currentCycleSetupRecord != null && _symptomRecords != null)
            {
                // Get the most recent record where the user has said they are pregnant (this cycle)
                var lastPositiveRecord = _symptomRecords.Where(x =>
                    {
                        if (x.Pregnant != null)
                        {
                            if (x.Pregnant == (int) SymptomRecordPregnancyTypesEnum.PositiveIndication)
                            {
                                return x.DayNo >= currentCycleSetupRecord.StartDayNo;
                            }
                        }
                        return false;
                    }).OrderByDescending(x => x.DayNo).FirstOrDefault();

                // Check whether there is a pregnant record today
                if (lastPositiveRecord != null)
                {
                    // Get the most recent record where the user has said they are not pregnant (this cycle)
                    var lastNegativeRecord = _symptomRecords.Where(x =>
                    {
                        if (x.Pregnant != null)
                        {
                            if (x.Pregnant == (int) SymptomRecordPregnancyTypesEnum.NotPregnant)
                            {
                                return x.DayNo >= currentCycleSetupRecord.StartDayNo;
                            }
                        }
                        return false;
                    }).OrderByDescending(x => x.DayNo).FirstOrDefault();

                    // Check if there is a negative record after a positive record
                    if (lastNegativeRecord == null)
                    {
                        return true;
                    }

                    return lastPositiveRecord.DayNo > lastNegativeRecord.DayNo;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks this condition to see if the user has indicated the have noticed a pregnancy today or do not have
        /// an indication.
        /// </summary>
        /// <returns>The correct screen id based on that above condition</returns>
        private ScreenIdEnum SetDependingOnPregnancy()
        {
            GetUserData();
            if (_symptomRecords.Any(x =>
            {
                if (x.Pregnant != null)
                {
                    if (x.Pregnant == (int) SymptomRecordPregnancyTypesEnum.PositiveIndication)
                    {
                        // A positive dated today or later shows the "today" screen. Otherwise the
                        // "this cycle" screen is shown.
                        return x.DayNo >= _todayNo;
                    }
                }
                return false;
            }))
            {
                return ScreenIdEnum.PositivePregnancyIndicationToday;
            }
                

            return ScreenIdEnum.PositivePregnancyIndicationThisCycle;
        }

        /// <summary>
        /// Checks for new data uploaded from the holder based on the most recent copy of the current user's test records.
        /// If there are none then a fresh copy is retrieved.
        /// </summary>
        /// <returns>True if a new result has been uploaded, otherwise false.</returns>
        public bool NewDataUploadedFromHolderToday()
        {
            if (_testRecords == null || _testRecords?.Count == 0)
            {
                GetUserData();
            }

            // Matches on the date part of the record's DateTimeOffset, not on DayNo.
            return _testRecords.Any(t => t.DateTime.Date == SystemDate.Today.Date);
        }

        /// <summary>
        /// Checks if the cycle length of the users current cycle is not equal to zero.
        /// </summary>
        /// <returns>True or false</returns>
        private bool CycleLengthKnown()
        {
            // A null current cycle compares as not equal to 0, so it counts as known.
            return _currentCycle?.CycleLength != 0;
        }

        /// <summary>
        /// Returns DateTime object representing the earliest record date.
        /// </summary>
        /// <returns>DateTime object containing the earliest record date for the current authenticated user.</returns>
        private DateTime GetFirstRecordDateForUser()
        {
            List<DateTime> earliestRecordDates = new List<DateTime>();
            DateTime recordDate;

            if (_symptomRecords != null)
            {
                IEnumerable<SymptomRecord> records = _symptomRecords?.Where(s => s.SymptomTypeId != (int) SymptomRecordTypesEnum.CycleSetup);

                if (records != null && records.Any())
                {
                    earliestRecordDates.Add(records.Min(s => s.UtcDate.DateTime));
                }
            }

            if (_testRecords != null && _testRecords.Any())
            {
                recordDate = _testRecords.Min(t => t.DateTime.DateTime);
                earliestRecordDates.Add(recordDate);
            }

            if (!earliestRecordDates.Any())
            {
                return SystemDate.Today.FirstOfMonth().AddYears(-1);
            }
            return earliestRecordDates.Min(d => d);
        }

        /// <summary>
        /// Returns DateTime object representing the latest record date.
        /// </summary>
        /// <returns>DateTime object containing the latest record date for the current authenticated user.</returns>
        private DateTime GetLastRecordDateForUser()
        {
            // The result is the day after the current cycle end while that is still in the future,
            // and today otherwise.
            if (this.CurrentCycleSummary?.EndDate.AddDays(1) > SystemDate.Today)
            {
                return CurrentCycleSummary.EndDate.AddDays(1);
            }

            return SystemDate.Today;
        }

        private DateTime GetNextTestDay(CycleSummaryRecord summaryRecord)
        {
            DateTime upcomingTestDay = SystemDate.Default, startDayForEvaluation = summaryRecord.FirstTestDate;

            // The loop reaches the first day after today within the testing window. If the window
            // has ended, Default is returned.
            if (summaryRecord.TestingEndDate.Date > SystemDate.Today && summaryRecord.StartDate != SystemDate.Default)
            {
                for (var day = startDayForEvaluation.Date; day <= summaryRecord.TestingEndDate.Date; day = day.AddDays(1))
                {
                    if (day > SystemDate.Today)
                    {
                        upcomingTestDay = day;
                        break;
                    }
                }
            }

            return upcomingTestDay;
        }

        /// <summary>
        /// Returns a cycle setup record based on the most recent single event dated.
        /// </summary>
        /// <returns>CycleSetupRecord most recent in order of date.</returns>
        public CycleSetupRecord GetCurrentCycle()
        {
            // The starting point for the current cycle; the most recent cycle setup start date
            if (_cycleSetupRecords == null || _cycleSetupRecords?.Count == 0)
            {
                GetUserData();
            }

            // Picks the setup with the latest start, including deleted ones.
            var firstOrDefault =
                _cycleSetupRecords?.FirstOrDefault(csr => csr.StartDate == _cycleSetupRecords.Max(cycleRecord => cycleRecord.StartDate));

            var currentCycle = firstOrDefault;

            // A record belonging to another user means the cache is stale, so the data is reloaded
            // for the current user.
            if (currentCycle != null && currentCycle.UserId != this._appValues.CurrentUser?.UserId)
            {
                this.GetUserData();
                return _cycleSetupRecords?.FirstOrDefault(csr => csr.StartDate == _cycleSetupRecords.Max(cycleRecord => cycleRecord.StartDate));
            }

            return currentCycle;
        }

        /// <summary>
        /// Returns a list of cycle setup records.
        /// </summary>
        public List<CycleSetupRecord> GetAllActiveCycles()
        {
            string userId = _appValues.CurrentUser?.UserId;
            _cycleSetupRecords = _algorithmDataProvider.GetAllActiveCycleSetupForUser(userId);

            return _cycleSetupRecords;
        }

        /// <summary>
        /// Returns a list of all cycle setup records.
        /// </summary>
        public List<CycleSetupRecord> GetAllCycles()
        {
            string userId = _appValues.CurrentUser?.UserId;
            List<CycleSetupRecord> cycleSetupRecords = _algorithmDataProvider.GetAllCycleSetupForUser(userId);

            return cycleSetupRecords;
        }

        /// <summary>
        /// Returns a CycleSummaryRecord based on the users most recent cycle.
        /// </summary>
        public CycleSummaryRecord GetCurrentCycleSummary()
        {
            lock (_cycleSummaryLock)
            {
                if (_cycleSummaryRecords != null)
                {
                    // Stops enumeration error from occurring.
                    var cuttingEdgeList = _cycleSummaryRecords.Where(x => x != null).ToList();

                    if (cuttingEdgeList.Any())
                    {
                        // The current summary is the one with the largest StartDayNo. Ties go to
                        // the first one in the list.
                        int? lastStartDay = cuttingEdgeList?.Max(cycleSummary => cycleSummary.StartDayNo);
                        return cuttingEdgeList?.FirstOrDefault(cs => cs.StartDayNo == lastStartDay);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns SymptomRecord corresponding to the day number given as an int.
        /// </summary>
        /// <param name="dayNo">Zero-indexed day number used to select SymptomRecord.</param>
        /// <returns></returns>
        private SymptomRecord GetSymptomRecordForDay(int dayNo)
        {
            return _symptomRecords?.FirstOrDefault(s => s.DayNo == dayNo && !s.IsDeleted);
        }

        /// <summary>
        /// Returns relevant cycle summary record for a given calendar date.
        /// </summary>
        /// <param name="date"></param>
        public CycleSummaryRecord GetCycleSummaryForDate(DateTime date)
        {
            lock (_cycleSummaryLock)
            {
                foreach (var cycleSummaryRecord in _cycleSummaryRecords.Where(x => x != null).ToList())
                {
                    if (cycleSummaryRecord != null)
                    {
                        var endDate = cycleSummaryRecord.EndDate;
                        if (endDate != SystemDate.Default)
                        {
                            // The end date is inclusive. Summaries with a Default end are never
                            // matched.
                            if (date.IsSameDay(cycleSummaryRecord.StartDate) || date.IsSameDay(endDate) ||
                                date.IsBetween(cycleSummaryRecord.StartDate, endDate, false))
                            {
                                return cycleSummaryRecord;
                            }
                            else if (cycleSummaryRecord.StartDate != SystemDate.Default &&
                                     date.IsSameDay(cycleSummaryRecord.StartDate) &&
                                     date.GreaterThanOrEqualTo(cycleSummaryRecord.StartDate))
                            {
                                return cycleSummaryRecord;
                            }
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Determines if a day is a new cycle or whether not the last symptom record is more than 5 days away and the symptom type is not spotting.
        /// </summary>
        /// <param name="date"></param>
        /// <returns>A boolean value stating whether today is a seperate cycle or not.</returns>
        public bool IsSeparateCycle(DateTime date, SymptomRecordTypesEnum symptom)
        {
            GetUserData();

            // Takes the last matching record in list order, not the latest by date.
            DateTimeOffset lastSymptomDate = _symptomRecords.LastOrDefault(s =>
                                                 s.SymptomTypeId != (int) SymptomRecordTypesEnum.CycleSetup &&
                                                 s.SymptomTypeId != (int) SymptomRecordTypesEnum.Spotting)?.UtcDate ?? ((DateTimeOffset)SystemDate.Default);
            if (lastSymptomDate != (DateTimeOffset) SystemDate.Default)
            {
                int dayDifference = (date.Date - lastSymptomDate.Date).Days;

                // A record within 5 days of the last non-spotting symptom stays in the same cycle,
                // and spotting never starts a new cycle.
                if (dayDifference <= 5)
                {
                    return false;
                }

                return symptom != SymptomRecordTypesEnum.Spotting;
            }

            return false;
        }

        /// <summary>
        /// Returns today's cycle summary (if aplicable).
        /// </summary>
        public CycleSummaryRecord CurrentCycleSummary => _currentCycleSummary;

        public List<TestRecord> GetTestRecordsForCycle()
        {
            var currentSummary = GetCurrentCycleSummary();

            if (currentSummary == null)
            {
                return null;
            }

            // An EndDayNo of 0 leaves the cycle open-ended. The result is sorted newest first,
            // which GetLatestTest and NoOfConsecutiveHighDays rely on.
            return _testRecords.Where(t => t.DayNo >= GetCurrentCycleSummary()?.StartDayNo &&
                                           (t.DayNo <= currentSummary.EndDayNo || currentSummary.EndDayNo == 0))
                .OrderByDescending(t => t.DateTime).ToList();
        }

        /// <summary>
        /// Returns the earliest date of any record associated with the current authenticated user.
        /// </summary>
        /// <returns>The earliest date of any record associated with the current authenticated user.</returns>
        public DateTime GetEarliestRecordDate()
        {
            GetUserData();
            return GetFirstRecordDateForUser();
        }

        /// <summary>
        /// Returns the latest date of any record associated with the current authenticated user.
        /// </summary>
        /// <returns>The latest date of any record associated with the current authenticated user.</returns>
        public DateTime GetLastRecordDate()
        {
            GetUserData();
            return GetLastRecordDateForUser();
        }

        /// <summary>
        /// Date record relevant to the provided date.
        /// </summary>
        /// <param name="date"></param>
        public DayRecord GetDayRecordForDate(DateTime date)
        {
            int dayRecordDayNo = date.ConvertDateToDayNumber();
            lock (_storedDayRecordLock)
            {
                if (_storedDayRecords != null && _storedDayRecords.ContainsKey(dayRecordDayNo))
                {
                    return _storedDayRecords[dayRecordDayNo];
                }
            }

            // A date with no record caches an empty DayRecord, so later calls return it from the
            // cache while this call returns null.
            var dayRecord = GetDayRecords().FirstOrDefault(record => record.Date.IsSameDay(date));
            if (dayRecord == null)
            {
                lock (_storedDayRecordLock)
                {
                    _storedDayRecords?.Add(dayRecordDayNo, new DayRecord(date.Date));
                }
            }

            return dayRecord;
        }

        /// <summary>
        /// List of all relevant date records.
        /// </summary>
        public List<DayRecord> GetDayRecords()
        {
            bool shouldUpdate;
            lock (_storedDayRecordLock)
            {
                // Builds day records only on first use. Later changes need an explicit
                // UpdateDayRecords.
                shouldUpdate = _storedDayRecords.Count == 0;
            }
            if (shouldUpdate)
            {
                UpdateDayRecords();
            }

            List<DayRecord> result;
            lock (_storedDayRecordLock)
            {
                result = _storedDayRecords.Values.OrderBy(x => x.Date).ToList();
            }

            return result;
        }

        /// <summary>
        /// Loads history records from the current authenticated users records.
        /// </summary>
        /// <param name="fromDate">The date from which records will be populated.</param>
        /// <param name="toDate">The date to which records will be populated.</param>
        public void UpdateDayRecords(DateTime? fromDate = null, DateTime? toDate = null)
        {
            // Re-entrant calls return at once because Run and the fill helpers can lead back here.
            // The flag is not synchronised between threads.
            if (!_updatingRecords)
            {
                try
                {
                    // Reset in finally so that a failure does not block later updates.
                    _updatingRecords = true;

                    // Get active cycles (isDeleted = 0)
                    var cycles3 = GetAllActiveCycles();

                    // Generate CycleSummaryRecords objects pre-flight.
                    Run();

                    // A missing or default fromDate starts from the user's earliest record. If
                    // there are no records it starts from the first of this month a year back.
                    DateTime startDate = fromDate == default(DateTime) || !fromDate.HasValue
                        ? GetFirstRecordDateForUser()
                        : fromDate.Value;

                    // Dates before 1 January 2016 are raised to that date.
                    DateTime minimumStartDate = new System.DateTime(2016, 1, 1);
                    if (startDate < minimumStartDate)
                    {
                        startDate = minimumStartDate;
                    }
                    int firstDayNumber = startDate.ConvertDateToDayNumber();

                    int dayCount;
                    if (toDate == null)
                    {
                        // Without toDate the range runs to six days after today, because the loop
                        // is exclusive.
                        dayCount = (_todayNo - firstDayNumber) + 7;
                    }
                    else
                    {
                        dayCount = toDate.Value.ConvertDateToDayNumber() - firstDayNumber;
                    }

                    DateTime endDate = startDate.AddDays(dayCount);
                    for (int i = 0; i <
                                    dayCount; i++) // add a week onto the dayCount to fill in some gap. don't do in cycle data as its unnecessary.
                    {
                        UpdateCycleDay(startDate, i, cycles3);
                    }

                        // When the first test date is a week or more away, the days after today +
                        // 7 up to it are also filled, and the first test day itself is flagged as
                        // a test day.
                        var cycleSummaryTestingStartDay = CurrentCycleSummary?.FirstTestDate;
                        // If the first test day for the upcoming cycle is more than a week away, update day records
                        // to add those days and everything until then.
                        if (cycleSummaryTestingStartDay != null &&
                            cycleSummaryTestingStartDay >= SystemDate.Today.AddDays(7))
                        {
                            var dayNo = CurrentCycleSummary.FirstTestDate.ConvertDateToDayNumber();
                            bool containsDay;
                            lock (_storedDayRecordLock)
                            {
                                containsDay = _storedDayRecords.ContainsKey(dayNo);
                            }

                            if (!containsDay)
                            {
                                var dayRecord = GetDayRecord(dayNo,
                                    CurrentCycleSummary.FirstTestDate.ToMidday());
                                var setup = GetCycleSetupForDate(dayRecord.Date, cycles3);

                                UpdateDayRecordCycleSetup(dayRecord, setup);
                                UpdateDayRecordCycleSummary(GetCycleSummaryForDate(dayRecord.Date), dayRecord);
                                dayRecord.IsTestDay = true;
                                dayRecord.CycleStartDate = CurrentCycleSummary.StartDate;
                                dayRecord.CycleEndDate = CurrentCycleSummary.EndDate;
                                // For example, a first test date ten days away gives 3 days of
                                // fill starting at today + 7.
                                var differenceBetween = (CurrentCycleSummary.FirstTestDate - SystemDate.Today.AddDays(7)).Days;
                                for (int i = 0;
                                    i < differenceBetween;
                                    i++)
                                {
                                    UpdateCycleDay(SystemDate.Today.AddDays(7), i, cycles3);
                                }

                                endDate = CurrentCycleSummary.FirstTestDate;
                            }
                        }

                        // If the day after the end of the current cycle summary is more than a week away, update day records
                        // to add those days and everything until then.

                        DateTime? cycleSummaryEndDate = CurrentCycleSummary?.EndDate.AddDays(1);
                        // The same fill up to the day after the current cycle end.
                        if (cycleSummaryEndDate >= SystemDate.Today.AddDays(7))
                        {
                            var dayNo = CurrentCycleSummary.EndDate.AddDays(1).ConvertDateToDayNumber();
                            bool containsDay;

                            lock (_storedDayRecordLock)
                            {
                                containsDay = _storedDayRecords.ContainsKey(dayNo);
                            }

                            if (!containsDay)
                            {
                                var dayRecord = GetDayRecord(dayNo,
                                    CurrentCycleSummary.EndDate.AddDays(1).ToMidday());
                                var setup = GetCycleSetupForDate(dayRecord.Date, cycles3);

                                UpdateDayRecordCycleSetup(dayRecord, setup);
                                UpdateDayRecordCycleSummary(GetCycleSummaryForDate(dayRecord.Date), dayRecord);
                                dayRecord.CycleStartDate = CurrentCycleSummary.StartDate;
                                dayRecord.CycleEndDate = CurrentCycleSummary.EndDate;
                                var differenceBetween =
                                    (CurrentCycleSummary.EndDate.AddDays(1) - SystemDate.Today.AddDays(7)).Days;
                                for (int i = 0;
                                    i < differenceBetween;
                                    i++)
                                {
                                    UpdateCycleDay(SystemDate.Today.AddDays(7), i, cycles3);
                                }

                                endDate = CurrentCycleSummary.EndDate.AddDays(1);
                            }
                        }

                        int lastDay = endDate.ConvertDateToDayNumber();

                        // Get all days
                        List<int> storedDayNumbers;
                        lock (_storedDayRecordLock)
                        {
                            storedDayNumbers = _storedDayRecords.Keys.ToList();
                        }
                        storedDayNumbers.Sort();
                        var lastStoredDayNumber = storedDayNumbers.LastOrDefault();
                        // Days stored earlier beyond the new end are rebuilt so that they do not
                        // keep stale data.
                        if (lastStoredDayNumber > lastDay)
                        {
                            // Last day is before the last day of the stored records, so update history till then
                            dayCount = (lastStoredDayNumber - lastDay) + 1;

                            for (int i = 0; i < dayCount; i++)
                            {
                                UpdateCycleDay(endDate, i, cycles3);
                            }
                        }

                        var lastCyleSummaryForUser = GetCurrentCycleSummary();
                        if (lastCyleSummaryForUser != null)
                        {
                            lock (_storedDayRecordLock)
                            {
                                // Days after the first peak of the latest cycle but inside its
                                // testing window are candidates for clearing their test-day flag.
                                var invalidTestDays = _storedDayRecords
                                .Where(day =>
                                DetermineTestStatus(lastCyleSummaryForUser,
                                        day.Key) == TestStatusEnum.AfterTestRange);
                                var toRemove = _storedDayRecords
                                .Where(day => day.Key >= lastCyleSummaryForUser.TestingEndDate.AddDays(-1).ConvertDateToDayNumber() && day.Key <= SystemDate.Today.ConvertDateToDayNumber());
                                foreach (var remove in invalidTestDays)
                                {
                                    // This condition looks at any day in the window from the day
                                    // before the testing end to today, not at the candidate day
                                    // itself.
                                    if (toRemove.Any(day =>
                                        day.Value.LatestTestResult == TestResultEnum.None ||
                                        day.Value.LatestTestResult == TestResultEnum.Error))
                                    {
                                        remove.Value.IsTestDay = false;
                                    }
                                }
                            }
                        }
                }
                finally
                {
                    _updatingRecords = false;
                }
            }
        }

        private void UpdateCycleDay(DateTime startDate, int i, List<CycleSetupRecord> currentActiveCycles)
        {
            DateTime curDay = startDate.AddDays(i);
            var cycle = GetCycleSetupForDate(curDay, currentActiveCycles);
            var dayNo = curDay.ConvertDateToDayNumber();
            var curDayRecord = GetDayRecord(dayNo, curDay.ToMidday());

            // Add test records
            var tests = GetTestRecordsForDay(dayNo).ToList();

            var symptomRecord = GetSymptomRecordForDay(dayNo);
            if (symptomRecord != null)
            {
                curDayRecord.BleedEvent = (SymptomRecordTypesEnum) symptomRecord.SymptomTypeId;
                curDayRecord.Intercourse = symptomRecord.Intercourse;
                curDayRecord.Spotting = symptomRecord.SymptomTypeId == (int) SymptomRecordTypesEnum.Spotting;
                curDayRecord.PregnantEvent = symptomRecord.Pregnant.HasValue
                    ? (SymptomRecordPregnancyTypesEnum) symptomRecord.Pregnant.Value
                    : SymptomRecordPregnancyTypesEnum.None;
            }
            else
            {
                curDayRecord.BleedEvent = SymptomRecordTypesEnum.None;
                curDayRecord.Intercourse = false;
                curDayRecord.Spotting = false;
                curDayRecord.PregnantEvent = SymptomRecordPregnancyTypesEnum.None;
            }

            if (tests.Any())
            {
                List<KeyValuePair<DateTime, TestResultEnum>> list = tests
                    .Select(testRecord => new KeyValuePair<DateTime, TestResultEnum>(testRecord.DateTime.DateTime,
                        testRecord.TestTypeId)).ToList();
                curDayRecord.TestResults = list;
                // LatestTestResult prefers the newest non-Error result, and falls back to the
                // newest record only when all records on the day are Errors.
                var firstOrDefault = tests.OrderByDescending(t => t.DateTime)
                    .Where(tr => tr.TestTypeId != TestResultEnum.Error).FirstOrDefault();

                curDayRecord.LatestTestResult = firstOrDefault?.TestTypeId ?? tests
                    .OrderByDescending(t => t.DateTime)
                    .First().TestTypeId;
                curDayRecord.LatestTestRecord = tests
                    .OrderByDescending(t => t.DateTime).FirstOrDefault();
            }
            else
            {
                curDayRecord.TestResults = new List<KeyValuePair<DateTime, TestResultEnum>>();
                curDayRecord.LatestTestResult = TestResultEnum.None;
                curDayRecord.LatestTestRecord = null;
            }

            // Check if it's in the test range
            curDayRecord.IsTestDay = IsInTestRange(dayNo);

            // Add cycle setup and summary records
            UpdateDayRecordCycleSetup(curDayRecord, cycle);
            var currentSummary = GetCycleSummaryForDate(curDayRecord.Date);
            UpdateDayRecordCycleSummary(currentSummary, curDayRecord);
            if (currentSummary != null)
            {
                curDayRecord.FirstDayOffTest = currentSummary.FirstTestDate;
            }
            else
            {
                curDayRecord.FirstDayOffTest = SystemDate.Default;
            }

            // Check if missed
            if (dayNo < _todayNo)
            {
                // Past days count as missed only when a Low, High or Peak result is absent. Errors
                // alone still count as missed.
                curDayRecord.MissedTest = curDayRecord.IsTestDay && !UserTestedOnDay(dayNo);
            }
            else
            {
                // Today and future days stay test days only while the predicted length does not
                // exceed the actual length. Without a summary they are never test days.
                curDayRecord.IsTestDay = curDayRecord.IsTestDay && (currentSummary != null &&
                                                                    !(currentSummary.PredictedCycleLength >
                                                                      currentSummary.ActualCycleLength));
                curDayRecord.MissedTest = false;
            }

            if (currentSummary != null)
            {
                curDayRecord.CycleStartDate = currentSummary.StartDate;
                curDayRecord.CycleEndDate = currentSummary.EndDate;
            }
            else
            {
                curDayRecord.CycleStartDate = SystemDate.Default;
                curDayRecord.CycleEndDate = SystemDate.Default;
            }

            var summary = GetCurrentCycleSummary();
            if (summary != null)
            {
                // A day is current if it falls on or after the current start and not later than
                // the cycle end or today, whichever is later.
                curDayRecord.IsCurrentCycle = curDayRecord.Date.Date >= summary.StartDate.Date &&
                                              (curDayRecord.Date.Date <= summary.EndDate.Date ||
                                               curDayRecord.Date.Date <= SystemDate.Today.Date);
            }
            else
            {
                curDayRecord.IsCurrentCycle = false;
            }
        }

        public bool TestDayNotBlockedDueToPregnancy(int dayNo)
        {
            if (_symptomRecords != null)
            {
                SymptomRecord symptomRecord = null;
                if (dayNo >= CurrentCycleSummary.StartDayNo)
                {
                    // Only positive or NotPregnant records from the cycle start up to the day
                    // match. The last match in list order decides.
                    symptomRecord = _symptomRecords.LastOrDefault(s => s.DayNo >= CurrentCycleSummary.StartDayNo
                                                                       && s.DayNo <= dayNo && (s.Pregnant?.Equals((int)SymptomRecordPregnancyTypesEnum.PositiveIndication) == true ||
                                                                      s.Pregnant?.Equals((int)SymptomRecordPregnancyTypesEnum.NotPregnant) == true));

                }
                else
                {
                    CycleSummaryRecord cycleSummaryRecordForDate =
                        GetCycleSummaryForDate(dayNo.ConvertDayNumberToDate());
                    if (cycleSummaryRecordForDate != null)
                    {
                        symptomRecord = GetSymptomRecordsForCycle(cycleSummaryRecordForDate).LastOrDefault(
                            s => s.DayNo <= dayNo && (s.Pregnant?.Equals((int) SymptomRecordPregnancyTypesEnum.PositiveIndication) == true ||
                                 s.Pregnant?.Equals((int) SymptomRecordPregnancyTypesEnum.NotPregnant) == true));
                    }
                }

                if (symptomRecord != null)
                {
                    // Blocking happens only when the deciding record is a positive indication.
                    // With no record, testing is not blocked.
                    return symptomRecord.Pregnant?.Equals((int) SymptomRecordPregnancyTypesEnum.NotPregnant) == true;
                }
                else
                {
                    return true;
                }
            }

            return true;
        }

        private IEnumerable<SymptomRecord> GetSymptomRecordsForCycle(CycleSummaryRecord summaryRecord)
        {
            return _symptomRecords.Where(s =>
                s.DayNo >= summaryRecord.StartDayNo &&
                s.DayNo <= summaryRecord.EndDayNo);
        }

        private CycleSetupRecord GetCycleSetupForDate(DateTime date, List<CycleSetupRecord> currentActiveCycles)
        {
            // Newest setup first, so a date maps to the latest setup that started on or before it.
            foreach (CycleSetupRecord cycleSetupRecord in currentActiveCycles.OrderByDescending(x => x.StartDate))
            {
                if (date.Date >= cycleSetupRecord.StartDate.Date)
                {
                    return cycleSetupRecord;
                }
            }

            return null;
        }

        private static void UpdateDayRecordCycleSetup(DayRecord dayRecord, CycleSetupRecord cycleSetup)
        {
            if (cycleSetup != null)
            {
                dayRecord.HasCycleSetup = true;
                dayRecord.CycleSetupCycleLength = cycleSetup.CycleLength;
                dayRecord.CycleSetupStartDate = cycleSetup.StartDate.Date;
            }
            else
            {
                dayRecord.HasCycleSetup = false;
                dayRecord.CycleSetupCycleLength = 0;
                dayRecord.CycleSetupStartDate = SystemDate.Default;
            }
        }

        private static void UpdateDayRecordCycleSummary(CycleSummaryRecord cycleSummaryRecord, DayRecord dayRecord)
        {
            if (cycleSummaryRecord != null)
            {
                dayRecord.HasCycleSummary = true;
                dayRecord.CycleSummaryStartDate = cycleSummaryRecord.StartDate;
                dayRecord.CycleSummaryEndDate = cycleSummaryRecord.EndDate;
                dayRecord.CycleSummaryFirstTestDate = cycleSummaryRecord.FirstTestDate;
                dayRecord.CycleSummaryPredictedCycleLength = cycleSummaryRecord.PredictedCycleLength;
            }
            else
            {
                dayRecord.HasCycleSummary = false;
                dayRecord.CycleSummaryStartDate = SystemDate.Default;
                dayRecord.CycleSummaryEndDate = SystemDate.Default;
                dayRecord.CycleSummaryFirstTestDate = SystemDate.Default;
                dayRecord.CycleSummaryPredictedCycleLength = 0;
            }
        }

        /// <summary>
        /// Returns an existing, or a new, DayRecord for given MidDayNumber and calendar date.
        /// </summary>
        /// <param name="dayNo"></param>
        /// <param name="date"></param>
        private DayRecord GetDayRecord(int dayNo, DateTime date)
        {
            lock (_storedDayRecordLock)
            {
                // Adds and returns under one lock so that two threads get the same instance for a
                // day.
                if (!_storedDayRecords.ContainsKey(dayNo))
                {
                    DayRecord newDayRecord = new DayRecord(date);
                    _storedDayRecords.Add(dayNo, newDayRecord);
                }

                return _storedDayRecords[dayNo];
            }
        }

        /// <summary>
        /// Returns a list of DayRecord object based on a given date.
        /// </summary>
        public List<DayRecord> GetDayRecordsFromDate(System.DateTime date)
        {
            var res = GetDayRecords().Where(d => d.Date.Date >= date.Date).OrderBy(d => d.Date).ToList();
            return res;
        }

        public List<DayRecord> AddPeakDayRecords(List<DayRecord> dayRecords)
        {
            DayRecord latest = dayRecords.FirstOrDefault(dr => dr.Date.IsSameDay(SystemDate.Today));
            DayRecord oneDayBeforeLatest = dayRecords.FirstOrDefault(dr => dr.Date.IsSameDay(SystemDate.Today.AddDays(-1)));
            DayRecord twoDaysBeforeLatest = dayRecords.FirstOrDefault(dr => dr.Date.IsSameDay(SystemDate.Today.AddDays(-2)));
            DateTime tomorrow = SystemDate.Today.AddDays(1).ToMidday();

            // Three peaks ending today, or a first peak today after a non-peak yesterday, add a
            // Peak placeholder for tomorrow. Two peaks in a row add nothing.
            if (latest != null &&
                latest.LatestTestResult == TestResultEnum.Peak &&
                oneDayBeforeLatest != null &&
                oneDayBeforeLatest.LatestTestResult == TestResultEnum.Peak &&
                twoDaysBeforeLatest != null &&
                twoDaysBeforeLatest.LatestTestResult == TestResultEnum.Peak)
            {
                var newDayRecord = GetDayRecord(tomorrow.ConvertDateToDayNumber(), tomorrow);

                newDayRecord.LatestTestResult = TestResultEnum.Peak;
                newDayRecord.BleedEvent = SymptomRecordTypesEnum.None;
                dayRecords.Add(newDayRecord);
            }
            else if (latest != null && latest.LatestTestResult == TestResultEnum.Peak &&
                     oneDayBeforeLatest != null && oneDayBeforeLatest.LatestTestResult != TestResultEnum.Peak)
            {
                var newDayRecord = GetDayRecord(tomorrow.ConvertDateToDayNumber(), tomorrow);

                newDayRecord.LatestTestResult = TestResultEnum.Peak;
                newDayRecord.BleedEvent = SymptomRecordTypesEnum.None;
                dayRecords.Add(newDayRecord);
            }

            return dayRecords;
        }

        /// <summary>
        /// Returns test record for a given DateTime object.
        /// </summary>
        /// <param name="date"></param>
        public TestRecord GetTestRecordForDate(DateTime date)
        {
            int dayNo = date.ConvertDateToDayNumber();
            return GetTestRecordsForDay(dayNo).OrderByDescending(t => t.DateTime).FirstOrDefault();
        }

        /// <summary>
        /// Returns test records for a given DateTime object.
        /// </summary>
        /// <param name="date"></param>
        public List<TestRecord> GetTestRecordsForDate(DateTime date)
        {
            int dayNo = date.ConvertDateToDayNumber();
            return GetTestRecordsForDay(dayNo).OrderByDescending(t => t.DateTime).ToList();
        }

        /// <summary>
        /// Returns test records for a given day number.
        /// </summary>
        /// <param name="dayNo"></param>
        private IEnumerable<TestRecord> GetTestRecordsForDay(int dayNo)
        {
            if (_testRecords != null)
            {
                return _testRecords.Where(t => t.DayNo == dayNo);
            }

            return new List<TestRecord>();
        }

        /// <summary>
        /// Returns today if it falls within the given cycle, otherwise the default date.
        /// </summary>
        /// <param name="summaryRecord"></param>
        public DateTime GetNextDateForTest(CycleSummaryRecord summaryRecord)
        {
            // The end date is inclusive.
            if (!SystemDate.Today.IsBetween(summaryRecord.StartDate, summaryRecord.EndDate, true))
            {
                return SystemDate.Default;
            }
            return SystemDate.Today;
        }

        /// <summary>
        /// Determines variance, if any, between user's predicted, given and measured cycles.
        /// </summary>
        /// <param name="inputDate"></param>
        public Tuple<bool, CycleSummaryRecord> DetermineCycleVariance(DateTime inputDate = default(DateTime))
        {
            List<int> cycleSummaries = new List<int>();
            bool isPersonalizedPrediction = false;

            // If no arguments passed, start from the most recent cycle summary
            if (inputDate == default(DateTime))
            {
                inputDate = CurrentCycleSummary.StartDate;
                isPersonalizedPrediction = true;
            }

            // Takes the first active setup record in the provider's order. Only a user-entered
            // length joins the samples.
            CycleSetupRecord cycleSetupRecord = _algorithmDataProvider
                .GetAllActiveCycleSetupForUser(_appValues.CurrentUser.UserId).FirstOrDefault();

            if (cycleSetupRecord != null)
            {
                if (cycleSetupRecord.Source == (int)AlgorithmConstants.CycleSetupSources.USER)
                {
                    cycleSummaries.Add(cycleSetupRecord.CycleLength);
                }
                
                // Rebuilds the summaries, giving the first record an ActualCycleLength that runs
                // up to the next active setup start or to inputDate.
                GenerateCycleSummaryRecords(prospectiveSummaryDate: inputDate);
            }

            var summary = new CycleSummaryRecord(Guid.NewGuid().ToString())
            {
                StartDate = inputDate
            };

            int index = 0;

            lock (_cycleSummaryLock)
            {
                // Stops enumeration error from occurring.
                var cuttingEdgeList = _cycleSummaryRecords.Where(x => x != null).ToList();

                // For a personalised prediction the last summary is dropped from the samples, as
                // long as more than one remains.
                if (isPersonalizedPrediction && cuttingEdgeList.Count > 1)
                {
                    // If we are at the stage where we select a PERSONALIZED prediction, we need to remove
                    // the placeholder cycle.
                    cuttingEdgeList.RemoveAt(cuttingEdgeList.Count - 1);
                }

                bool cyclesUpdated = false;

                foreach (var record in cuttingEdgeList)
                {
                    // The first record keeps the length just computed. Later ones are re-ended
                    // against their next cycle.
                    if (index != 0)
                    {
                        UpdateCycleLength(record, cuttingEdgeList);
                        cyclesUpdated = true;
                    }

                    // Add or update the measured actual cycle records because:
                    // 1. we haven't added the new cycle yet
                    // 2. It's the first time we've used the app
                    // 3. The user has reset their cycle information
                    // Because of the above we need to generate the cycle summaries on the fly but only to find predicted cycle length
                    DateTime startDate = summary.StartDate;
                    DateTime endDate = record.EndDate;
                    int actualCycleLength = record.ActualCycleLength;
                    // If the record ends on or after the new start, the sample becomes the
                    // distance between the record's start and the new start.
                    if (endDate.Date.GreaterThanOrEqualTo(startDate.Date))
                    {
                            actualCycleLength = (int) Math
                                .Abs((record.StartDate.Date - startDate.Date).TotalDays);
                    }

                    cycleSummaries.Add(actualCycleLength);
                    index++;
                }

                if (cyclesUpdated)
                {
                    _cycleSummaryRecords = cuttingEdgeList;
                }
            }

            var lastSixCycleSummaries = new List<int>();
            // Only the six most recent samples are used.
            lastSixCycleSummaries.AddRange(cycleSummaries.Count > 6
                ? cycleSummaries.Skip(cycleSummaries.Count - 6)
                : cycleSummaries);

            int shortestCycle = lastSixCycleSummaries.Any() ? lastSixCycleSummaries.Min() : 0;
            // A spread of 5 or more days across those samples uses the shortest length. For
            // example, 26, 28 and 31 give 26. Otherwise the average is truncated, so 27, 28 and 28
            // give 27.
            bool varianceFlag = lastSixCycleSummaries.Any() && (lastSixCycleSummaries.Max() - shortestCycle) >= 5;

            // Stays 0 when there are no samples, which DeriveDataForCycle then leaves underived.
            var predictedCycleLength = 0;

            if (varianceFlag)
            {
                summary.Source = (int)AlgorithmConstants.CycleSetupSources.SHORTEST_OF_LAST_6_WITH_VARIANCE;
                predictedCycleLength = shortestCycle;
            }
            else if (cycleSummaries.Count > 0)
            {
                summary.Source = (int) AlgorithmConstants.CycleSetupSources.AVERAGE_OF_LAST_6;
                predictedCycleLength = (int)lastSixCycleSummaries.Average();
            }

            summary.PredictedCycleLength = predictedCycleLength;
            
            DeriveDataForCycle(ref summary);

            return new Tuple<bool, CycleSummaryRecord>(varianceFlag, summary);
        }

        /// <summary>
        /// Derive key dates for a cycle using LH calculated cycle length assumption.
        /// </summary>
        /// <param name="prospectiveSummary"></param>
        private void DeriveDataForCycle(ref CycleSummaryRecord prospectiveSummary)
        {
            // Leaves the summary with only its start date and predicted length when there is no
            // start or no measured length.
            if (prospectiveSummary.StartDate.IsSameDay(SystemDate.Default) ||
                prospectiveSummary.ActualCycleLength == 0)
            {
                return;
            }

            // Clamps to the 21 to 41 range so that _testingDays always holds the key. The
            // unclamped PredictedCycleLength is still used for EndDayNo below.
            var cycleLength = prospectiveSummary.PredictedCycleLength > 41 ? 41
                : prospectiveSummary.PredictedCycleLength < 21 ? 21 : prospectiveSummary.PredictedCycleLength;

            prospectiveSummary.EndDayNo = (prospectiveSummary.StartDate
                    .AddDays((double) (prospectiveSummary.PredictedCycleLength - 1))).ConvertDateToDayNumber();

            // At the 41-day bound the first test day counts back from the predicted end instead of
            // forward from the start. For example, a start of 1 March with a predicted length of
            // 41 and a table value of 20 gives 1 March plus 20 days.
            if (cycleLength == 41)
            {
                prospectiveSummary.FirstTestDayNo =
                    (prospectiveSummary.StartDate
                        .AddDays((double) (prospectiveSummary.PredictedCycleLength - 1 - _testingDays[cycleLength])))
                    .ConvertDateToDayNumber();
            }
            else
            {
                prospectiveSummary.FirstTestDayNo =
                    prospectiveSummary.StartDate.AddDays((double) (_testingDays[cycleLength] - 1))
                        .ConvertDateToDayNumber();
            }

            // Testing ends the day before the luteal phase, taken as the last 13 days of the
            // predicted cycle. For example, a predicted length of 28 gives StartDate + 14.
            prospectiveSummary.TestingEndDayNo = prospectiveSummary.StartDate
                .AddDays((double) (prospectiveSummary.PredictedCycleLength - 13 - 1)).ConvertDateToDayNumber();

            // Keeps the testing window at least two days long and never inverted.
            if (prospectiveSummary.TestingEndDayNo < prospectiveSummary.FirstTestDayNo)
            {
                prospectiveSummary.TestingEndDayNo = prospectiveSummary.FirstTestDayNo + 1;
            }
        }

        /// <summary>
        /// Checks day number against expected date range.
        /// </summary>
        /// <param name="dayNo"></param>
        private bool IsInTestRange(int dayNo)
        {
            lock (_cycleSummaryLock)
            {
                // Runs with the summary lock held. The pregnancy check can call
                // GetCycleSummaryForDate, which takes the same lock again, and Monitor allows that
                // on the same thread.
                if (_cycleSummaryRecords != null &&
                    _cycleSummaryRecords.Any() &&
                    this.TestDayNotBlockedDueToPregnancy(dayNo))
                {
                    // Stops enumeration error from occurring.
                    var cuttingEdgeList = _cycleSummaryRecords.Where(x => x != null).ToList();

                    if (cuttingEdgeList.Any())
                    {
                        // Takes the first cycle in list order that contains the day. If ranges
                        // overlap, the earlier record wins.
                        var dayTestingPeriod =
                            cuttingEdgeList.FirstOrDefault(cs => cs.StartDayNo <= dayNo && cs.EndDayNo >= dayNo);

                        if (dayTestingPeriod != null)
                        {
                            return dayNo >= dayTestingPeriod.FirstTestDayNo && dayNo <= dayTestingPeriod.TestingEndDayNo;
                        }
                    }
                }
            }
            return false;
        }

        private bool UserTestedOnDay(int dayNo)
        {
            // Only Low, High and Peak count as tested. Errors do not.
            if (_testRecords.Any(t => t.DayNo == dayNo))
            {
                if (_testRecords.Any(x =>
                    x.DayNo == dayNo && (x.TestTypeId == TestResultEnum.Low ||
                                         x.TestTypeId == TestResultEnum.High ||
                                         x.TestTypeId == TestResultEnum.Peak)))
                {
                    return true;
                }
            }

            return false;
        }

        public IAlgorithmDataProvider DataProvider => _algorithmDataProvider;
    }
}
