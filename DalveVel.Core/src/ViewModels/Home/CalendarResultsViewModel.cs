/*
 * Drives the calendar screen: it keeps a date-keyed map of day records for a month-aligned range
 * and, for the selected day, builds a list of tag items for test results, period prediction, test
 * reminders, pregnancy tests, flow, spotting and intercourse. Prepare and the update-all message
 * set FromDate and ToDate from the algorithm service's earliest and latest records and merge day
 * records into Data. Selecting a date runs UpdateTagView, which rebuilds the tags, sets the
 * second-day-peak and fertility flags, raises change notifications and publishes
 * SelectedDataChangedMessage. Messenger subscriptions made in the constructor refresh the range,
 * the tags or the reminders. The _hasAppeared flag and the host's _hostAppeared flag together gate
 * the reminder popups.
 */
using DalveVel.Core.Commands;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Messages;
using DalveVel.Core.Models;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.Styling;
using DalveVel.Core.Target_Platform_Specific;
using DalveVel.Core.ViewModels.Base;
using DalveVel.Core.ViewModels.Profile;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using Xamarin.Essentials;
using DalveVel.Core.ViewModels.Hints;
namespace DalveVel.Core.ViewModels.Home
{
    /// <summary>
    /// Adds the per-day tag panel and reminder handling on top of the shared calendar results base,
    /// which owns Data, the date range and the current selection.
    /// </summary>
    public class CalendarResultsViewModel : BaseCalendarResultsViewModel, IMvxViewModel
    {
        private readonly IMvxMessenger _messenger;
        private readonly ICalendarHandler _calendarHandler;
        private readonly ICycleWheelPopupReminders _cycleWheelPopupReminders;
        private readonly IBluetoothConnectionManager _bluetoothConnectionManager;
        /// <summary>
        /// Kept in fields because the MvvmCross messenger drops a subscription once its token is
        /// garbage collected, so these tokens must live as long as the view model.
        /// </summary>
        private readonly MvxSubscriptionToken _updateAllAction;
        private readonly MvxSubscriptionToken _updateFromDateAction;
        /// <summary>
        /// True only between ViewAppeared and ViewDisappearing; reminder popups are shown only
        /// while this flag and the host's appeared flag are both set.
        /// </summary>
        private bool _hasAppeared;
        /// <summary>
        /// Created lazily by UpdateTag, so it stays null until the first tag rebuild; members that
        /// read it check for null or run after UpdateTag.
        /// </summary>
        private TagViewModel _tagViewModel;
        private MvxSubscriptionToken _newTestRecordAction;
        private MvxSubscriptionToken _testRecordsComplete;
        private MvxSubscriptionToken _closeAddDataAction;

        /// <summary>
        /// Runs on the main thread when a batch of test records is complete and repeats
        /// UpdateTagView's refresh order, but publishes no selection-changed message.
        /// </summary>
        void HandleNewTestDataComplete(TestRecordsCompleteMessage msg)
        {
            UpdateTag();
            CheckForSecondDayPeak();
            CheckForFertility();
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Opens the calendar hint screen; bound through TopBarCommand.
        /// </summary>
        private async Task ShowHintTask()
        {
            await NavigationService.Navigate<CalendarHintViewModel>();
        }

        /// <summary>
        /// Maps one test record to a tag by its TestTypeId; any type other than Low, High, Peak or
        /// Error returns null.
        /// </summary>
        private TagItemViewModel TagForTestResult(DayRecord dayRecord, TestRecord testRecord)
        {
            switch (testRecord.TestTypeId)
            {
                    // Low, high and peak tags use their fertility colour at 20% alpha and show the
                    // test's time.
                    case TestResultEnum.Low:
                    return new TagItemViewModel
                    {
                        ImageName = "cal_low_label",
                        ResultText = CoreText.CT_CalendarHelp_LowFertility,
                        AccessibilityIdentifier = "CT_CalendarHelp_LowFertility",
                        Timestamp = testRecord.DateTime.DateTime,
                        ShouldDisplayTimestamp = true,
                        Color = Colors.LowFertility.MultiplyAlpha(0.2f)
                    };


                    // Same shape as the low tag, but its image is marked to animate.
                    case TestResultEnum.High:
                    return new TagItemViewModel
                    {
                        ImageName = "cal_high_label",
                        ImageShouldAnimate = true,
                        ResultText = CoreText.CT_CalendarHelp_HighFertility,
                        AccessibilityIdentifier = "CT_CalendarHelp_HighFertility",
                        Timestamp = testRecord.DateTime.DateTime,
                        ShouldDisplayTimestamp = true,
                        Color = Colors.HighFertility.MultiplyAlpha(0.2f)

                    };
                    // Built with its timestamp shown; the check below may hide it.
                    case TestResultEnum.Peak:
                    var peakLabel = new TagItemViewModel
                        {
                            ImageName = "cal_peak_label",
                            ResultText = CoreText.CT_CalendarHelp_PeakFertility,
                            AccessibilityIdentifier = "CT_CalendarHelp_PeakFertility",
                            Color = Colors.PeakFertility.MultiplyAlpha(0.2f),
                            Timestamp = testRecord.DateTime.DateTime,
                            ShouldDisplayTimestamp = true
                    };
                    // Looks at the previous calendar day to detect a run of peak days.
                    var dayBefore = AlgorithmService.GetDayRecordForDate(dayRecord.Date.AddDays(-1));
                        // If the day before was also Peak and its latest record holds device data,
                        // this is a following peak day, so the timestamp is hidden and reset to
                        // the default date.
                        if (dayBefore?.LatestTestResult == TestResultEnum.Peak)
                        {
                                if (dayBefore.LatestTestRecord.DeviceData.Length > 0) 
                                {
                                    peakLabel.ShouldDisplayTimestamp = false;
                                    peakLabel.Timestamp = SystemDate.Default;
                                };
                        }
                    return peakLabel;
                    // Error tags use a pink tint; their text depends on ErrorTypeId.
                    case TestResultEnum.Error:
                    var errorLabel = new TagItemViewModel
                    {
                        ImageName = "cal_caution_label",
                        Color = Color.Pink.MultiplyAlpha(0.2f),
                        Timestamp = testRecord.DateTime.DateTime,
                        ShouldDisplayTimestamp = true
                    };
                    // No-error and test-error codes share the testing-error text, with the
                    // "[time]" placeholder removed so no time appears.
                    if (testRecord.ErrorTypeId == (int)DeviceError.NONE || testRecord.ErrorTypeId == (int)DeviceError.TEST_ERROR)
                    {
                        errorLabel.ResultText =CoreText.CT_Calendar_TestingError.Replace("[time]", "");
                        errorLabel.AccessibilityIdentifier = "CT_Calendar_TestingError";
                    }
                    // Holder and invalid codes share the holder-error text; any other error code
                    // leaves ResultText and AccessibilityIdentifier unset.
                    if (testRecord.ErrorTypeId == (int)DeviceError.HOLDER_ERROR || testRecord.ErrorTypeId == (int)DeviceError.INVALID)
                    {
                        errorLabel.ResultText = CoreText.CT_Calendar_HolderError.Replace("[time]", "");
                        errorLabel.AccessibilityIdentifier = "CT_Calendar_HolderError";
                    }
                    return errorLabel;
                   
                default: return null;
            }
        }

        /// <summary>
        /// Builds the bleed tag for a day. Spotting is checked before the flow levels; a BleedEvent
        /// outside spotting, light, medium and heavy still returns a non-null tag with no image or
        /// text. shouldInsert tells the caller to put the tag first.
        /// </summary>
        private TagItemViewModel TagForFlow(DayRecord dayRecord, out bool shouldInsert)
        {
            shouldInsert = false;
            // The cycle summary is used only to find out whether this day starts its cycle.
            var summary = AlgorithmService.GetCycleSummaryForDate(dayRecord.Date);
            var newTag = new TagItemViewModel();
            if (dayRecord.BleedEvent == SymptomRecordTypesEnum.Spotting)
            {
                newTag.ImageName = "cal_spotting_label";
                newTag.ResultText = CoreText.CT_Calendar_Spotting;
                newTag.AccessibilityIdentifier = "CT_Calendar_Spotting";
            }
            else
            {
                switch (dayRecord.BleedEvent)
                {
                    case SymptomRecordTypesEnum.Light:
                        newTag.ImageName = "cal_period_light_label";
                        newTag.ResultText = CoreText.CT_Calendar_LowFlow;
                        newTag.AccessibilityIdentifier = "CT_Calendar_LowFlow";
                        break;
                    case SymptomRecordTypesEnum.Medium:
                        newTag.ImageName = "cal_period_medium_label";
                        newTag.ResultText = CoreText.CT_Calendar_MediumFlow;
                        newTag.AccessibilityIdentifier = "CT_Calendar_MediumFlow";
                        break;
                    case SymptomRecordTypesEnum.Heavy:
                        newTag.ImageName = "cal_period_heavy_label";
                        newTag.ResultText = CoreText.CT_Calendar_HeavyFlow;
                        newTag.AccessibilityIdentifier = "CT_Calendar_HeavyFlow";
                        break;
                }
            }

            if (summary != null)
            {
                // On the first day of a cycle the flow tag is moved to the top of the list by
                // UpdateTag.
                if (summary.StartDate.IsSameDay(dayRecord.Date))
                {
                    shouldInsert = true;
                        
                }
            }
            return newTag;

        }

        /// <summary>
        /// Returns a period-due tag only on the day the next period is expected, counted as the
        /// current cycle's start date plus CurrentCycleSummary.ActualCycleLength; otherwise null.
        /// </summary>
        private TagItemViewModel TagPredictions(DayRecord dayRecord)
        {
            var newTag = new TagItemViewModel();
            var cycle = AlgorithmService.GetCurrentCycle();
            if (cycle != null)
            {
                // A cycle that still has the default start date has no real data, so nothing is
                // predicted.
                if (cycle.StartDate != SystemDate.Default)
                {
                    if (cycle.CycleLength > 0)
                    {
                        // Predictions are suppressed on days the algorithm blocks because of
                        // pregnancy.
                        if (AlgorithmService.TestDayNotBlockedDueToPregnancy(dayRecord.DayNo))
                        {
                            var cycleStartDate = cycle.StartDate;
                            var averegageCycleLength = AlgorithmService.CurrentCycleSummary.ActualCycleLength;
                            newTag.ImageName = "cal_perioddue_label";
                            newTag.ResultText = CoreText.CT_Today_ScreenId7_Caption;
                            newTag.AccessibilityIdentifier = "CT_Calendar_PeriodDue";
                            newTag.Color = Colors.CBPeriodLightPink.MultiplyAlpha(0.9f);
                            // Three ways to hit the due day: it is today and the record is today;
                            // today is the day before and the record is tomorrow; or the record is
                            // a future day equal to the due date. Example: start on day 0 with
                            // length 28 puts the due day at day 28, so from day 27 the tomorrow
                            // case matches the record for day 28.
                            if ((SystemDate.Today.IsSameDay(cycleStartDate.AddDays(averegageCycleLength).Date) &&
                                dayRecord.RelativeToToday == RelativeToTodayEnum.On) ||
                               (SystemDate.Today.IsSameDay(cycleStartDate.AddDays(averegageCycleLength - 1).Date) &&
                                dayRecord.RelativeToToday == RelativeToTodayEnum.Tomorrow) ||
                                (dayRecord.Date.IsSameDay(cycleStartDate.AddDays(averegageCycleLength).Date) &&
                                dayRecord.RelativeToToday == RelativeToTodayEnum.Future))
                            {
                                return newTag;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Produces a test reminder tag for a test day: "test day" for today without a valid
        /// result, "next day test" for tomorrow or the first test date, or "missed" for a past test
        /// day with no result. Returns null otherwise.
        /// </summary>
        private TagItemViewModel TagForTestDay(DayRecord dayRecord)
        {
            if (dayRecord.IsTestDay)
            {
                // Both lookups use today's date, not the record's date, and feed only the "test
                // day" check for today.
                var notDone = AlgorithmService.GetTestRecordForDate(SystemDate.Today);
                var multipleRecords = AlgorithmService.GetTestRecordsForDate(SystemDate.Today);
                var doneToday = false;
                // A High, Low or Peak result counts as a completed test; error records do not.
                foreach(var test in multipleRecords)
                    {
                    if (test.TestTypeId == TestResultEnum.High ||
                        test.TestTypeId == TestResultEnum.Low ||
                        test.TestTypeId == TestResultEnum.Peak)
                    {
                        doneToday = true;
                    }
                    }

                // Same check for the displayed day, used for the missed-test decision.
                var multipleTodayRecords = AlgorithmService.GetTestRecordsForDate(dayRecord.Date);
                var doneTestDay = false;
                foreach (var test in multipleTodayRecords)
                {
                    if (test.TestTypeId == TestResultEnum.High ||
                        test.TestTypeId == TestResultEnum.Low ||
                        test.TestTypeId == TestResultEnum.Peak)
                    {
                        doneTestDay = true;
                    }
                }

                
                var summary = AlgorithmService.GetCycleSummaryForDate(dayRecord.Date);
                var testDate = dayRecord.Date;
                    // Today shows the test-day tag when it has no record at all or no valid result
                    // yet.
                    if ((dayRecord.RelativeToToday == RelativeToTodayEnum.On && notDone == null) || 
                       (dayRecord.RelativeToToday == RelativeToTodayEnum.On && !doneToday))
                    {
                        return new TagItemViewModel
                        {
                            ImageName = "cal_test_label",
                            Color = Colors.CBTestLightYellow.MultiplyAlpha(0.9f),
                            ResultText = CoreText.CT_Calendar_TestDay,
                            AccessibilityIdentifier = "CT_Calendar_TestDay"
                        };
                    }

            


                    {
                        // Tomorrow gets the next-day tag only when its day number falls inside or
                        // after the test range of its cycle.
                        if (dayRecord.RelativeToToday == RelativeToTodayEnum.Tomorrow)
                        {
                            if (AlgorithmService.DetermineTestStatus(summary, testDate.ConvertDateToDayNumber()) ==
                                TestStatusEnum.InsideTestRange ||
                                AlgorithmService.DetermineTestStatus(summary, testDate.ConvertDateToDayNumber()) ==
                                TestStatusEnum.AfterTestRange)
                            {
                                return new TagItemViewModel
                                {
                                    ImageName = "cal_test_label",
                                    Color = Colors.CBTestLightYellow.MultiplyAlpha(0.9f),
                                    ResultText = CoreText.CT_Calendar_NextDayTest,
                                    AccessibilityIdentifier = "CT_Calendar_NextDayTest"
                                };
                            }
                        }

                        // A future day gets the next-day tag only on the current cycle's first
                        // test date.
                        if (dayRecord.RelativeToToday == RelativeToTodayEnum.Future)
                        {
                            if (AlgorithmService.CurrentCycleSummary != null)
                            {
                            var firstTestDate = AlgorithmService.CurrentCycleSummary.FirstTestDate;
                                if (dayRecord.Date.IsSameDay(firstTestDate))
                                {

                                    return new TagItemViewModel
                                    {
                                        ImageName = "cal_test_label",
                                        Color = Colors.CBTestLightYellow.MultiplyAlpha(0.9f),
                                        ResultText = CoreText.CT_Calendar_NextDayTest,
                                        AccessibilityIdentifier = "CT_Calendar_NextDayTest"
                                    };
                                }
                            }
                        }

                        else 
                        {
                            // Reached for days that are not in the future; only yesterday or
                            // earlier days without a valid result get the missed tag, so today
                            // with a result ends with null.
                            if (!doneTestDay)
                            {
                                if (dayRecord.RelativeToToday == RelativeToTodayEnum.Yesterday ||
                                    dayRecord.RelativeToToday == RelativeToTodayEnum.Past)
                                {

                                    return new TagItemViewModel
                                    {
                                        ImageName = "cal_missed_label",
                                        Color = Colors.CBTestLightYellow.MultiplyAlpha(0.9f),
                                        ResultText = CoreText.CT_Calendar_MissedTest,
                                        AccessibilityIdentifier = "CT_Calendar_MissedTest"
                                    };
                                }
                            }
                        }
                    }
                    
                }

            return null;
        }

        /// <summary>
        /// Returns a tag for a positive or negative pregnancy entry, and null for any other value.
        /// </summary>
        private TagItemViewModel TagForPregnancyDay(DayRecord dayRecord)
        {
            if (dayRecord.PregnantEvent == SymptomRecordPregnancyTypesEnum.Positive)
            {
                return new TagItemViewModel
                {
                    ImageName = "cal_pregnancy_positive_label",
                    ResultText = CoreText.CT_Calendar_PregnantResult,
                    AccessibilityIdentifier = "CT_Calendar_Pregnancy_Positive"
                };
            }
            if (dayRecord.PregnantEvent == SymptomRecordPregnancyTypesEnum.Negative)
            {
                return new TagItemViewModel
                {
                    ImageName = "cal_pregnancy_negative_label",
                    ResultText = CoreText.CT_CalendarHelp_NotPregnantResult,
                    AccessibilityIdentifier = "CT_Calendar_Pregnancy_Negative"
                };
            }
            return null;
        }

        /// <summary>
        /// Returns the intercourse tag when the day records intercourse, else null.
        /// </summary>
        private TagItemViewModel TagForIntercourse(DayRecord dayRecord)
        {
            if (dayRecord.Intercourse)
            {
                return new TagItemViewModel
                {
                    ImageName = "cal_intercourse_label",
                    ResultText = CoreText.CT_Calendar_Sex,
                    AccessibilityIdentifier = "CT_Calendar_Sex"
                };
            }
            return null;
        }

        /// <summary>
        /// Shows the test-result area only when the selected day's latest result is High, Peak or
        /// Low. Must run after UpdateTag, which creates the tag view model it dereferences. A
        /// selection of another type leaves the flag unchanged.
        /// </summary>
        private void CheckForFertility()
        {
            switch (SelectedDateData)
            {
                case CalendarResultsDataItemViewModel dataItem:
                    var dayRecordModel = dataItem.DataModel;
                    if (dayRecordModel == null)
                    {
                        TagViewModel.ShouldShowTestResult = false;
                        return;
                    }
                    TagViewModel.ShouldShowTestResult = dayRecordModel.LatestTestResult ==
                                                                TestResultEnum.High ||
                                                                dayRecordModel.LatestTestResult ==
                                                                TestResultEnum.Peak ||
                                                                dayRecordModel.LatestTestResult ==
                                                                TestResultEnum.Low;
                    break;
            }
        }

        /// <summary>
        /// Sets ShouldShow2ndDayPeak when the selected day is tomorrow and any of its test results
        /// is Peak. A null day model returns before the reset, so the previous value stays.
        /// </summary>
        private void CheckForSecondDayPeak()
        {
            switch (SelectedDateData)
            {
                case CalendarResultsDataItemViewModel dataItem:
                    var dayRecordModel = dataItem.DataModel;
                    if (dayRecordModel == null)
                    {
                        return;
                    }
                    TagViewModel.ShouldShow2ndDayPeak = false;
                    if (dayRecordModel.RelativeToToday == RelativeToTodayEnum.Tomorrow)
                    {
                        if (dayRecordModel.TestResults != null)
                        {
                            if (dayRecordModel.TestResults.Any(arg => arg.Value == TestResultEnum.Peak))
                            {
                                TagViewModel.ShouldShow2ndDayPeak = true;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Replaces the collection with a new instance and raises all properties, so bindings
        /// re-read Tags instead of tracking item changes.
        /// </summary>
        private void UpdateTagList(List<TagItemViewModel> tagList)
        {
            _tagViewModel.Tags = new MvxObservableCollection<TagItemViewModel>(tagList);
            _tagViewModel.RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Rebuilds the selected day's tag list. The order is: test results, period prediction,
        /// test reminder, pregnancy, flow (moved to the front on a cycle's first day), intercourse,
        /// then spotting. The list is always pushed to the tag view model, even when empty.
        /// </summary>
        private void UpdateTag()
        {
            if (_tagViewModel == null)
            {
                _tagViewModel = new TagViewModel();
            }
            // Copies and then clears the existing tags, so each rebuild starts from an empty list.
            var list = _tagViewModel.Tags.ToList();
            _tagViewModel.TagHeaderColor = ColorForTagHeader();
            list.Clear();
            _tagViewModel.ShouldShowCycleDay = false;
            switch (SelectedDateData)
            {
                case CalendarResultsDataItemViewModel dataItem:
                    var testRecords = AlgorithmService.GetTestRecordsForDate(dataItem.Date);
                    var dayRecordModel = dataItem.DataModel;
                    // A day with no stored record still gets tags if it belongs to a cycle,
                    // through an empty record with no bleed; outside any cycle the switch ends and
                    // the tag list stays empty.
                    if (dayRecordModel == null)
                    {
                        if (AlgorithmService.GetCycleSummaryForDate(dataItem.Date) != null)
                        {
                            dayRecordModel = new DayRecord
                            {
                                BleedEvent = SymptomRecordTypesEnum.None,
                                Date = dataItem.Date
                            };
                        }
                        else { break; }
                    }
                    var summary = AlgorithmService.GetCycleSummaryForDate(dayRecordModel.Date);
                    // The cycle day is shown only for a day inside a cycle that has a real start
                    // date, after the default date, and not past the cycle's end date.
                    _tagViewModel.ShouldShowCycleDay = summary != null
                                                       && dayRecordModel.DayNo - SystemDate.Default.ConvertDateToDayNumber() > 0
                                                       && summary.StartDate != SystemDate.Default
                                                       &&
                                                       dayRecordModel.Date.Date.LessThanOrEqualTo(summary.EndDate.Date);
                    // Counts from 1. Example: a cycle that starts on day 10, with day 14 selected,
                    // gives (14 - 10) + 1 = 5. Without a summary the value is 0, but the cycle day
                    // is hidden then.
                    int cycleDay = summary != null
                        ? (int)(dayRecordModel.Date.Date - summary.StartDate.Date).TotalDays + 1
                        : 0;
                    _tagViewModel.CycleDayNo = CoreText.CT_Calendar_CycleDay.Replace("[xx]", cycleDay.ToString());
                    _tagViewModel.TestResult = dayRecordModel.LatestTestResult.ToString();
                    // One tag per stored test record, so a day tested twice shows two result tags.
                    foreach (var testRecord in testRecords)
                    {
                        if (testRecord != null)
                        {
                            list.Add(TagForTestResult(dayRecordModel, testRecord));
                        }
                    }
                    var predicted = TagPredictions(dayRecordModel);
                    if (predicted != null)
                    {
                        list.Add(predicted);
                    }
                    var testDay = TagForTestDay(dayRecordModel);
                    if (testDay != null)
                    {
                        list.Add(testDay);
                    }
                    var pregnancyDay = TagForPregnancyDay(dayRecordModel);
                    if (pregnancyDay != null)
                    {
                        list.Add(pregnancyDay);
                    }
                    if (dayRecordModel.IsPeriod)
                    {
                        var flow = TagForFlow(dayRecordModel, out var shouldInsert);
                        if(flow != null ) {
                            if (shouldInsert) 
                            {
                                list.Insert(0, flow);
                            }
                            else
                            {
                                list.Add(flow);
                            }
                        }
                    }
                    var intercourse = TagForIntercourse(dayRecordModel);
                    if (intercourse != null)
                    {
                        list.Add(intercourse);
                    }
                    // Spotting gets its own pass here, separate from the period check above.
                    if (dayRecordModel.BleedEvent == SymptomRecordTypesEnum.Spotting)
                    {
                        var spotting = TagForFlow(dayRecordModel, out var insertSpotting);
                        if (spotting != null)
                        {
                            if (insertSpotting)
                            {
                                list.Insert(0, spotting);
                            }
                            else
                            {
                                list.Add(spotting);
                            }
                        }
                    }
                    break;
            }
            UpdateTagList(list);
        }

        /// <summary>
        /// When the only active cycle still carries the default start date, no real cycle exists,
        /// so the range is widened to begin at the first of the month one year back.
        /// </summary>
        private void UpdateFromDateIfNoCycle()
        {
            if (AlgorithmService.GetAllActiveCycles().Count == 1 && AlgorithmService.GetCurrentCycle().StartDate == AlgorithmConstants.DEFAULT_START_DATE)
            {
                FromDate = SystemDate.Today.AddYears(-1).FirstOfMonth();
            }
        }

        /// <summary>
        /// Subscriptions are made once here and live as long as the tokens. The test-complete and
        /// minute-update handlers run on the main thread because they touch bound properties or
        /// show popups.
        /// </summary>
        public CalendarResultsViewModel(IMvxNavigationService navigationService,
                                        IAlertService alertService,
                                        IAnalyticsService analyticsService,
                                        IAlgoService algorithmService,
                                        IMvxMessenger messenger,
                                        ICalendarHandler calendarHandler,
                                        ICycleWheelPopupReminders cycleWheelPopupReminders,
                                        IBluetoothConnectionManager bluetoothConnectionManager)
            : base(navigationService, alertService, analyticsService, algorithmService, messenger, calendarHandler)
        {
            _messenger = messenger;
            _calendarHandler = calendarHandler;
            _cycleWheelPopupReminders = cycleWheelPopupReminders;
            _bluetoothConnectionManager = bluetoothConnectionManager;
            _updateAllAction = _messenger.Subscribe<UpdateAllCalendarResultsMessage>(HandleUpdateAllAction);
            _updateFromDateAction = _messenger.Subscribe<UpdateFromDateMessage>(HandleUpdateFromDate);
            _testRecordsComplete = _messenger.SubscribeOnMainThread<TestRecordsCompleteMessage>(
                HandleNewTestDataComplete);
            _closeAddDataAction = _messenger.Subscribe<AndroidBackFromAddDataScreen>(HandleAddDataClose);
            _timerToken = _messenger.SubscribeOnMainThread<MinuteUpdateMessage>(HandleMinuteUpdate);
        }

        /// <summary>
        /// Rebuilds the tags for the current selection after the add-data screen closes, so newly
        /// entered data appears; this also republishes the selection message.
        /// </summary>
        private void HandleAddDataClose(AndroidBackFromAddDataScreen obj)
        {
            UpdateTagView(base.SelectedDateData);
        }

        /// <summary>
        /// Shows reminders each minute, but only while this view and its host are both visible.
        /// </summary>
        private async void HandleMinuteUpdate(MinuteUpdateMessage obj)
        {
            if (_hasAppeared)
            {
                if (_hostAppeared)
                {
                    await _cycleWheelPopupReminders.ShowUserReminders();
                }
            }
        }

        /// <summary>
        /// Recomputes the range the same way Prepare does. It does not extend ToDate to the
        /// predicted cycle end or apply the no-cycle FromDate rule. It then merges the records,
        /// asks the calendar handler to redraw its known dates and shows reminders without awaiting
        /// them.
        /// </summary>
        public void HandleUpdateAllAction(UpdateAllCalendarResultsMessage obj)
        {
            var lastRecord = AlgorithmService.GetLastRecordDate();
            var firstRecord = AlgorithmService.GetEarliestRecordDate();
            // With no real records the range starts at the current month.
            FromDate = firstRecord != AlgorithmConstants.DEFAULT_START_DATE ? firstRecord.FirstOfMonth() : SystemDate.Today.FirstOfMonth();
            ToDate = lastRecord.LastOfMonth();
            UpdateDataRecords();
            var dates = _calendarHandler.GetKnownDates();
            _calendarHandler.UpdateMultipleDates(dates);
            if (_hasAppeared)
            {
                if (_hostAppeared)
                {
                    _cycleWheelPopupReminders.ShowUserReminders();
                }
            }
        }

        public void HandleUpdateFromDate(UpdateFromDateMessage msg)
        {
            UpdateFromDateIfNoCycle();
        }

        /// <summary>
        /// The localised calendar menu text is used as this page's identifier in the paged
        /// container.
        /// </summary>
        public string PagedViewId => CoreText.CT_Menu_Calendar;

        /// <summary>
        /// False until the tag view model exists; true only while the container is expanded and a
        /// second-day peak is flagged.
        /// </summary>
        public bool ShouldShow2ndDayPeakWhenExpanded => _tagViewModel != null && (ContainerIsExpanded && _tagViewModel.ShouldShow2ndDayPeak);

        /// <summary>
        /// Expansion changes affect only this combined property here, so it is the one re-raised.
        /// </summary>
        protected override void RaiseExpandedPropertyChanged()
        {
            RaisePropertyChanged(() => ShouldShow2ndDayPeakWhenExpanded);
        }
 
        public TagViewModel TagViewModel
        {
            get => _tagViewModel;
            set => SetProperty(ref _tagViewModel, value);
        }

        /// <summary>
        /// The base value is set first, because UpdateTag and the check methods read the selection
        /// back through this getter.
        /// </summary>
        public override BaseCalendarDataItemViewModel SelectedDateData
        {
            get => base.SelectedDateData;
            set
            {
                base.SelectedDateData = value;
                UpdateTagView(value);
            }

        }

        

        /// <summary>
        /// Runs the tag rebuild before the flag checks, which need the tag view model, then
        /// notifies the UI. It publishes the selection to other listeners only when a value is
        /// selected.
        /// </summary>
        private void UpdateTagView(BaseCalendarDataItemViewModel value)
        {
            UpdateTag();
            CheckForSecondDayPeak();
            CheckForFertility();
            RaiseAllPropertiesChanged();
            if (value != null)
            {

                _messenger.Publish(new SelectedDataChangedMessage(value));
            }
        }


        /// <summary>
        /// Each read creates a new command instance.
        /// </summary>
        public IMvxAsyncCommand TopBarCommand => new MvxAsyncCommand(ShowHintTask);

        public override void ViewAppearing()
        {
            base.ViewAppearing();
        }

        /// <summary>
        /// Starts the Bluetooth background task on every appearance, then marks the view visible
        /// and shows reminders only if the host has also appeared.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            _bluetoothConnectionManager.StartBackgroundTask();
            _hasAppeared = true;
            if (_hostAppeared)
            {
                await _cycleWheelPopupReminders.ShowUserReminders();
            }
        }

        public override void ViewDisappearing()
        {
            // Cleared before the base call so no minute or update message can show a reminder
            // while the view is leaving.
            _hasAppeared = false;
            base.ViewDisappearing();
        }

        /// <summary>
        /// Hides the title and sets up the initial range and data before the view appears.
        /// </summary>
        public override void Prepare()
        {
            HideTitleLabel = true;

            var lastRecord = AlgorithmService.GetLastRecordDate();
            var firstRecord = AlgorithmService.GetEarliestRecordDate();
            FromDate = firstRecord != AlgorithmConstants.DEFAULT_START_DATE ? firstRecord.FirstOfMonth() : SystemDate.Today.FirstOfMonth();
            ToDate = lastRecord.LastOfMonth();
            UpdateDataRecords();
            var currentCycle = AlgorithmService.GetCurrentCycleSummary();
            if (currentCycle != null)
            {
                // A cycle whose end date is still the default is skipped.
                if (currentCycle.EndDate.Date != SystemDate.Default.Date)
                {
                    // Extends ToDate to the end of the month holding the predicted cycle end when
                    // that is later than today. Example: start on day 0 with predicted length 28
                    // extends the range to the month containing day 28.
                    if (currentCycle.StartDate.AddDays(currentCycle.PredictedCycleLength).LastOfMonth() > SystemDate.Today.Date)
                    {
                        ToDate = currentCycle.StartDate.AddDays(currentCycle.PredictedCycleLength).LastOfMonth();
                    }
                }
            }

            // Runs last, so the no-cycle rule can replace the FromDate set above.
            UpdateFromDateIfNoCycle();
        }

        /// <summary>
        /// Upserts every day record from the algorithm service into Data by date; existing entries
        /// are overwritten, and entries the service no longer returns are kept.
        /// </summary>
        private void UpdateDataRecords()
        {
            foreach (var day in AlgorithmService.GetDayRecords())
            {
                if (!Data.ContainsKey(day.Date))
                {
                    Data.Add(day.Date, day);
                }
                else
                {
                    Data[day.Date] = day;
                }
            }
        }
    }

}
