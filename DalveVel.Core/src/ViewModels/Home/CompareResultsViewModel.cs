/*
 * Builds the current cycle and the earlier cycles as lists of one-day segments, using the
 * algorithm service's cycle summaries and day records. UpdateDisplayCycles is the single entry
 * point. View appearing, new test records, update-all messages and a day change seen by the minute
 * timer all call it. It decides whether RefreshData must rebuild both lists, then sets the three
 * visibility flags from them. The reminder popups are shown only while both this view
 * (_hasAppeared) and its host (_hostAppeared from the base) are on screen.
 */
using System;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Messages;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Helpers;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.Commands;
using DalveVel.Core.Models;
using DalveVel.Core.Localisation;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using DalveVel.Core.ViewModels.Parameters;
using DalveVel.Core.Services;
using System.Linq;
using MvvmCross.UI;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Commands;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.Services.API;
using DalveVel.Core.ViewModels.Hints;

namespace DalveVel.Core.ViewModels.Home
{
    public class CompareResultsViewModel : BaseViewModel
    {
        private readonly IAlgoService _algorthimService;
        private readonly IMvxMessenger _messenger;
        private readonly ICycleWheelPopupReminders _cycleWheelPopupReminders;
        private readonly IBluetoothConnectionManager _bluetoothConnectionManager;

        /// <summary>
        /// Set in ViewAppeared and cleared in ViewDisappearing, so message handlers show reminders
        /// only while this view is visible.
        /// </summary>
        private bool _hasAppeared;
        private List<CycleViewModel> _currentCycles;
        private List<CycleViewModel> _previousCycles;
        /// <summary>
        /// Holds the time of the last minute tick, so a change of calendar date between two ticks
        /// can be detected.
        /// </summary>
        private DateTime _previousDate = SystemDate.Now;
        private bool _showPreviousCycles;
        private bool _showNoCycles;
        private bool _showNoPreviousCycles;

        /// <summary>
        /// The tokens are kept in fields because an MvvmCross messenger subscription lasts only as
        /// long as its token is referenced.
        /// </summary>
        private MvxSubscriptionToken _timerToken;
        private MvxSubscriptionToken _newTestRecordToken;
        private MvxSubscriptionToken _updateAllRecordToken;

        /// <summary>
        /// Summaries are walked from the latest start date back. The first one becomes the current
        /// cycle, and it is only built when its start is not a placeholder date. Every later
        /// summary becomes a previous cycle. Both lists are null when the service gives no
        /// summaries or no day records.
        /// </summary>
        private void RefreshData()
        {
            List<DayRecord> dayRecords = _algorthimService?.GetDayRecords()?.ToList();
            List<CycleSummaryRecord> cycleRecords = _algorthimService?.CycleSummaryRecords?.ToList();
            List<CycleViewModel> currentCyclesTemp = null;
            List<CycleViewModel> previousCyclesTemp = null;
            int cycleIndex = 0;

            if (cycleRecords != null && dayRecords != null)
            {
                foreach (CycleSummaryRecord cycle in cycleRecords.OrderByDescending(c => c.StartDate))
                {
                    // The day records are sorted by date so that the positional lookup for
                    // previous cycles lines up with the days of the cycle.
                    List<DayRecord> cycleDayRecords = dayRecords.Where(dayRecord => dayRecord.Date.Date.IsBetween(cycle.StartDate.Date, cycle.EndDate.Date)).OrderBy(x => x.Date).ToList();
                    // This runs on the first pass, so when any summary exists PreviousCycles ends
                    // up as an empty list rather than null.
                    if (previousCyclesTemp == null)
                    {
                        previousCyclesTemp = new List<CycleViewModel>();
                    }
                    if (cycleIndex == 0)
                    {
                        if (cycle.StartDate != AlgorithmConstants.DEFAULT_START_DATE && cycle.StartDate != SystemDate.Default)
                        {
                            currentCyclesTemp = new List<CycleViewModel>();
                            // Prepare segments
                            CycleViewModel viewModel = new CycleViewModel
                            {
                                CycleLength = cycle.PredictedCycleLength,
                                StartDate = cycle.StartDate,
                                EndDate = cycle.EndDate,
                                Segments = new List<CycleSegmentViewModel>(),
                                PreviousCycle = false
                            };

                            int localCycleIndex = 0;
                            // Stays true until the first test day is chosen. Later days can't
                            // qualify after that, so at most one segment of the current cycle has
                            // TestDay set.
                            bool withinTestingRange = true;
                            DateTime predictedEndCycle = cycle.StartDate.AddDays(cycle.PredictedCycleLength);
                            int addPastCycleDay = 0;
                            // A cycle that has run past its predicted length is stretched to
                            // today. Example: started 30 days ago with a predicted length of 28
                            // gives 3 extra days, so 31 segments, the last one being today.
                            if (predictedEndCycle.Date <= SystemDate.Now.Date)
                            {
                                addPastCycleDay = (SystemDate.Now.Date - predictedEndCycle.Date).Days + 1;
                            }

                            // When the predicted end is still ahead, addPastCycleDay stays 0 and
                            // the loop covers exactly the predicted length.
                            for (int i = 0; i < cycle.PredictedCycleLength + addPastCycleDay; i++)
                            {
                                DateTime cycleDate = cycle.StartDate.AddDays(i);
                                CycleSegment cycleSegment = null;
                                // Records are matched by calendar date. A day without one falls
                                // through to the cycle's testing window further down.
                                DayRecord dayRecord = cycleDayRecords.FirstOrDefault(item => item.Date.Date.Equals(cycleDate.Date));
                                // Gives a 1-based day number, so day 1 is the start date. Start
                                // and End are equal, so each segment spans one day.
                                localCycleIndex++;
                                bool testDay = false;
                                bool future = false;
                                bool previousResultFound = false;
                                TestResultEnum previousResultValue = TestResultEnum.None;

                                if (dayRecord != null)
                                {
                                    if (dayRecord.RelativeToToday == RelativeToTodayEnum.Future || dayRecord.RelativeToToday == RelativeToTodayEnum.Tomorrow)
                                    {
                                        future = true;
                                    }

                                    // Only a record marked Future, Tomorrow or On that is also a
                                    // test day can become the test day, and only while none has
                                    // been chosen yet.
                                    if (withinTestingRange && (future || dayRecord.RelativeToToday == RelativeToTodayEnum.On) && dayRecord.IsTestDay)
                                    {
                                        switch (dayRecord.LatestTestResult)
                                        {

                                            // When the latest result is corrupted or an error, the
                                            // segment shows an earlier valid result from the same
                                            // day if one exists.
                                            case TestResultEnum.CorruptedTestResult:
                                            case TestResultEnum.Error:

                                                if (dayRecord.TestResults.Count > 1)
                                                {
                                                    // Walks back from the second-last result, and the
                                                    // guard keeps the nearest valid one. Example:
                                                    // results [None, Error, Corrupted] skip Error at
                                                    // index 1 and take None at index 0. The Type becomes
                                                    // None, and the day is not made the test day.
                                                    for (int j = (dayRecord.TestResults.Count - 2); j >= 0; j--)
                                                    {
                                                        if (!previousResultFound)
                                                        {
                                                            KeyValuePair<DateTime, TestResultEnum> previousResult = dayRecord.TestResults[j];
                                                            if (ValidPreviousRecord(previousResult.Value))
                                                            {
                                                                previousResultValue = previousResult.Value;
                                                                previousResultFound = true;
                                                            }
                                                        }


                                                    }
                                                }

                                                // No valid earlier result, or only one result at
                                                // all: the day becomes the test day, its Type is
                                                // forced to None, and the search for a test day
                                                // stops.
                                                if (!previousResultFound)
                                                {
                                                    previousResultFound = true;
                                                    previousResultValue = TestResultEnum.None;
                                                    withinTestingRange = false;
                                                    testDay = true;
                                                }
                                                break;
                                            // No result yet on a test day makes it the test day.
                                            // Type is left as the segment sets it, because
                                            // previousResultFound stays false.
                                            case TestResultEnum.None:
                                                withinTestingRange = false;
                                                testDay = true;
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                }
                                else
                                {
                                    // A day without a record becomes the test day when it is today
                                    // or later, inside the cycle's FirstTestDate to TestingEndDate
                                    // window, and no test day was picked before it.
                                    if (cycleDate.Date >= SystemDate.Today.Date && cycleDate.Date >= cycle.FirstTestDate && cycleDate.Date <= cycle.TestingEndDate)
                                    {
                                        if (withinTestingRange)
                                        {
                                            withinTestingRange = false;
                                            testDay = true;
                                        }
                                    }

                                    // Without a record, only days after today count as future.
                                    // Today itself does not.
                                    if (cycleDate.Date > SystemDate.Today.Date)
                                    {
                                        future = true;
                                    }
                                }
                                // The record may be null here, for days that have no record.
                                cycleSegment = new CycleSegment(dayRecord)
                                {
                                    Start = localCycleIndex,
                                    End = localCycleIndex,
                                    TestDay = testDay,
                                    Future = future
                                };

                                // Type is overridden only when a fallback was chosen above.
                                // Otherwise it keeps whatever the segment sets from the record.
                                if (previousResultFound)
                                {
                                    cycleSegment.Type = previousResultValue;
                                }


                                viewModel.Segments.Add(new CycleSegmentViewModel(cycleSegment));
                            }
                            currentCyclesTemp.Add(viewModel);
                        }
                    }
                    else
                    {
                        // Prepare segments
                        CycleViewModel viewModelPrevious = new CycleViewModel
                        {
                            CycleLength = cycle.ActualCycleLength,
                            StartDate = cycle.StartDate,
                            EndDate = cycle.EndDate,
                            Segments = new List<CycleSegmentViewModel>(),
                            PreviousCycle = true
                        };
                        // Previous cycles use their actual length and never mark a test day or
                        // future day.
                        int localCycleIndex = 0;

                        for (int i = 0; i < cycle.ActualCycleLength; i++)
                        {
                            // Takes the i-th record of the cycle by position, not by date. When
                            // the cycle has fewer records than days, the remaining segments get
                            // null.
                            DayRecord dayRecord = cycleDayRecords.ElementAtOrDefault(i);
                            localCycleIndex++;
                            CycleSegment cycleSegment = new CycleSegment(dayRecord)
                            {
                                Start = localCycleIndex,
                                End = localCycleIndex,
                                TestDay = false
                            };

                            viewModelPrevious.Segments.Add(new CycleSegmentViewModel(cycleSegment));
                        }
                        previousCyclesTemp.Add(viewModelPrevious);
                    }
                    // This counts up even when the latest summary had a placeholder start. Such a
                    // summary then adds neither a current nor a previous cycle.
                    cycleIndex++;
                }
            }

            CurrentCycles = currentCyclesTemp;
            // Previous cycles of 365 days or longer are dropped. Example: lengths 28, 400 and 30
            // keep only 28 and 30.
            PreviousCycles = previousCyclesTemp != null ? previousCyclesTemp.Where(x => x.CycleLength < 365).ToList() : null;
        }

        /// <summary>
        /// Everything except corrupted and error counts as valid, including None.
        /// </summary>
        private static bool ValidPreviousRecord(TestResultEnum previousResultValue)
        {
            return previousResultValue != TestResultEnum.CorruptedTestResult && previousResultValue != TestResultEnum.Error;
        }

        #region Constructors

        public CompareResultsViewModel(IMvxNavigationService navigationService,
                                       IAlertService alertService,
                                       IAnalyticsService analyticsService,
                                       IAlgoService algorthimService,
                                       IMvxMessenger messenger,
                                       ICycleWheelPopupReminders cycleWheelPopupReminders,
                                       IBluetoothConnectionManager bluetoothConnectionManager) : base(navigationService, alertService, analyticsService, messenger)
        {
            _algorthimService = algorthimService;
            _messenger = messenger;
            _cycleWheelPopupReminders = cycleWheelPopupReminders;
            _bluetoothConnectionManager = bluetoothConnectionManager;

            // Minute ticks are handled on the main thread. The other two messages are handled on
            // whichever thread publishes them.
            _timerToken = _messenger.SubscribeOnMainThread<MinuteUpdateMessage>(HandleMinuteUpdate);
            _newTestRecordToken = _messenger.Subscribe<NewTestRecordMessage>(HandleNewTestRecord);
            _updateAllRecordToken = _messenger.Subscribe<UpdateAllCalendarResultsMessage>(HandleUpdateAllAction);
        }

        #endregion

        #region Event Observers

        private void HandleNewTestRecord(NewTestRecordMessage obj)
        {
            UpdateDisplayCycles();
        }

        /// <summary>
        /// The cycles are refreshed first, so any reminders are shown over current data.
        /// </summary>
        private async void HandleUpdateAllAction(UpdateAllCalendarResultsMessage obj)
        {
            UpdateDisplayCycles();

            if (_hasAppeared && _hostAppeared)
            {
                await _cycleWheelPopupReminders.ShowUserReminders();
            }
        }

        private async void HandleMinuteUpdate(MinuteUpdateMessage obj)
        {
            // Guard for a last-tick time that still holds the placeholder date. That first tick
            // only records the time.
            if (_previousDate == SystemDate.Default)
            {
                _previousDate = SystemDate.Now;
            }
            else
            {
                // The cycles are rebuilt only when the date changes. Example: a tick at 23:59
                // followed by one at 00:00 the next day moves today and the future flags on by one
                // day.
                if (_previousDate.Date < SystemDate.Now.Date)
                {
                    UpdateDisplayCycles();
                }
                _previousDate = SystemDate.Now;
            }

            if (_hasAppeared && _hostAppeared)
            {
                await _cycleWheelPopupReminders.ShowUserReminders();
            }
        }

        #endregion

        #region UI Properties
        public string PagedViewId => CoreText.CT_Menu_Compare;
        public List<CycleViewModel> CurrentCycles
        {
            get => _currentCycles;
            set => SetProperty(ref _currentCycles, value);
        }
        public List<CycleViewModel> PreviousCycles
        {
            get => _previousCycles;
            set => SetProperty(ref _previousCycles, value);
        }
        public bool ShowPreviousCycles
        {
            get => _showPreviousCycles;
            set => SetProperty(ref _showPreviousCycles, value);
        }
        public bool ShowNoCycles
        {
            get => _showNoCycles;
            set => SetProperty(ref _showNoCycles, value);
        }
        public bool ShowNoPreviousCycles
        {
            get => _showNoPreviousCycles;
            set => SetProperty(ref _showNoPreviousCycles, value);
        }
        #endregion


        #region Accessibility Identifiers

        private string GetAccessibilityIdentifier()
        {
            return "";
        }

        private string GetInfoAccessibilityIdentifier()
        {
            return "CT_COMPARE_NAVIGATION_INFO";
        }

        #endregion

        #region UI Functions

        public string InfoAccessibilityIdentifier { get { return GetInfoAccessibilityIdentifier(); } }
        public string AccessibilityIdentifier { get { return GetAccessibilityIdentifier(); } }

        /// <summary>
        /// A new command is built on each read, and it opens the compare hint screen.
        /// </summary>
        public IMvxAsyncCommand TopBarCommand
        {
            get => new MvxAsyncCommand(TopBarTask);
        }


        private Task TopBarTask()
        {
            return NavigationService.Navigate<CompareHintViewModel>();
        }

        public string NoCyclesTitle => CoreText.CT_Compare_NoCycles_Title;
        public string NoCyclesCaption => CoreText.CT_Compare_NoCycles_Caption;
        public string NoPreviousCyclesTitle => CoreText.CT_Compare_CurrentCycleOnly_Title;
        public string CurrentCycleCaption => CoreText.CT_Compare_CurrentCycle;
        public string PreviousCyclesCaption => CoreText.CT_Compare_PreviousCycles;
        #endregion

        public override void ViewDisappearing()
        {
            _hasAppeared = false;
            base.ViewDisappearing();
        }

        /// <summary>
        /// Background work on the Bluetooth manager is enabled before the refresh, so each
        /// appearance starts it again.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            _bluetoothConnectionManager.EnableBackgroundTask();
            UpdateDisplayCycles();
        }

        /// <summary>
        /// The flag is set before the reminder check, so message handlers that arrive later can
        /// also show reminders.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            _hasAppeared = true;

            if (_hostAppeared)
            {
                await _cycleWheelPopupReminders.ShowUserReminders();
            }
        }

        /// <summary>
        /// The rebuild depends on the first summary in the service's own order. The display flags
        /// are worked out after it even when nothing was rebuilt.
        /// </summary>
        private void UpdateDisplayCycles()
        {
            List<CycleSummaryRecord> cycleRecords = _algorthimService?.CycleSummaryRecords?.ToList();

            // With no summaries at all, the lists are kept as they are and only the flags are
            // worked out again.
            if (cycleRecords != null && cycleRecords.Any())
            {
                if (!CoreExtensions.IsSameDay(cycleRecords.First().StartDate, AlgorithmConstants.DEFAULT_START_DATE)
                    && !CoreExtensions.IsSameDay(cycleRecords.First().StartDate, SystemDate.Default))
                {
                    // The first summary has a real start date, so both lists are rebuilt.
                    RefreshData();
                }
                else if (_currentCycles != null && _currentCycles.Any() && !(CoreExtensions.IsSameDay(_currentCycles.First().StartDate, cycleRecords.First().StartDate)))
                {
                    // The first summary has a placeholder start. The lists are rebuilt only when a
                    // shown current cycle no longer starts on the same day as that summary;
                    // otherwise they are kept.
                    RefreshData();
                }
            }

            // "No cycles" is the default, and it stays set when both lists are null or empty.
            bool showNoCycles = true;
            if ((_currentCycles != null && _currentCycles.Count != 0) || (_previousCycles != null && _previousCycles.Count != 0))
            {
                // A current cycle that starts on a placeholder date still counts as no cycles.
                bool defaultCurrentCycle = _currentCycles != null && _currentCycles.Any()
                    && (CoreExtensions.IsSameDay(_currentCycles.First().StartDate, AlgorithmConstants.DEFAULT_START_DATE)
                        || CoreExtensions.IsSameDay(_currentCycles.First().StartDate, SystemDate.Default));
                if (!defaultCurrentCycle)
                {
                    // With real cycles, "no cycles" shows only for a single current cycle of
                    // length 0. Example: no current list but two previous cycles gives false.
                    showNoCycles = _currentCycles != null && _currentCycles.Count == 1 && CurrentCycles[0].CycleLength == 0;
                }
            }

            ShowNoCycles = showNoCycles;
            ShowPreviousCycles = _previousCycles != null && _previousCycles.Count > 0;
            // This is true only when there is a current cycle but no previous ones.
            ShowNoPreviousCycles = !ShowPreviousCycles && !ShowNoCycles;

            // Every property is raised, so bindings also pick up the lists set directly inside
            // RefreshData.
            RaiseAllPropertiesChanged();
        }
    }
}
