/*
 * View model for the home "today" screen that turns the current cycle's day records into coloured
 * wheel segments and keeps the wheel, reminder popups and notifications in step with new data.
 * Refreshes come through the messenger: a finished batch of test records, or a calendar-day change
 * seen on minute ticks, rebuilds the day records and publishes UpdateAllCalendarResultsMessage.
 * This class handles that message itself by re-running Prepare and raising property changes on
 * itself, the wheel and its centre. RefreshData has to set the screen id and copy the wheel's
 * cycle length into CycleLength before segments are built, because the segment walk closes on that
 * length. Reminder popups are shown only while both this view and its host have appeared.
 */
using MvvmCross.Plugin.Messenger;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using System.Collections.Generic;
using DalveVel.Core.Models;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Helpers;
using System.Linq;
using DalveVel.Core.Messages;
using static DalveVel.Core.Localisation.CoreText;
using DalveVel.Core.Commands;
using DalveVel.Core.Services.Notifications;
using DalveVel.Core.Services.Bluetooth;

namespace DalveVel.Core.ViewModels.Home
{
    public class TodayResultsViewModel : BaseViewModel
    {
        /// <summary>
        /// Copied from CycleWheel.CycleLength in RefreshData; the segment walk closes a segment
        /// once its End reaches this value.
        /// </summary>
        private int CycleLength;
        private readonly MvxSubscriptionToken _newTestRecordToken;
        private readonly MvxSubscriptionToken _userLoggedOutToken;
        private List<CycleSegmentViewModel> _previousCycleSegments;
        /// <summary>
        /// Re-entrancy guard: while a build is running, a nested call gets the last finished list
        /// instead of starting another build.
        /// </summary>
        private bool _updatingSegments;

        /// <summary>
        /// Walks the current cycle's records in date order and starts a new segment whenever the
        /// test result, the period flag or "is today" changes between neighbours. It returns an
        /// empty list when there is no cycle, when the cycle start is the algorithm's default date,
        /// or when today is blocked due to pregnancy.
        /// </summary>
        private List<CycleSegmentViewModel> DayRecordToSegments()
        {
            if (!_updatingSegments)
            {
                try
                {
                    _updatingSegments = true;
                    List<CycleSegmentViewModel> cycleSegments = new List<CycleSegmentViewModel>();
                    if (CurrentCycle == null || CurrentCycle.StartDate.IsSameDay(AlgorithmConstants.DEFAULT_START_DATE))
                    {
                        return cycleSegments;
                    }

                    DateTime start = CurrentCycle.StartDate;

                    _algorithmService.GetDayRecords();

                    if (!_algorithmService.TestDayNotBlockedDueToPregnancy(SystemDate.Today.ConvertDateToDayNumber()))
                    {
                        return cycleSegments;
                    }

                    // Keeps only records from the cycle start up to and including today, so future
                    // days never produce segments.
                    List<DayRecord> dayRecordsInCurrentCycle = _algorithmService.GetDayRecordsFromDate(start).Where(CompareDateWithToday).ToList();

                    // Peak-day records are merged in and the list is re-sorted by date, so the
                    // neighbour comparisons below run in calendar order.
                    List<DayRecord> dayRecordsInCurrentCycleIncludePeakDayRecord = _algorithmService.AddPeakDayRecords(dayRecordsInCurrentCycle).OrderBy(dayRecord => dayRecord.Date).ToList();

                    CycleSegment currentSegment = new CycleSegment();
                    DayRecord prevRecord = null;
                    int totalCount = dayRecordsInCurrentCycleIncludePeakDayRecord.Count;
                    for (int i = 0; i < totalCount; i++)
                    {
                        DayRecord dayRecord = dayRecordsInCurrentCycleIncludePeakDayRecord[i];

                        if (i > 0)
                        {
                            prevRecord = dayRecordsInCurrentCycleIncludePeakDayRecord[i - 1];
                        }
                        else
                        {
                            // The first record sets the opening segment's type and period. Later
                            // records only extend that segment or close it.
                            currentSegment.Type = dayRecord.LatestTestResult;
                            currentSegment.Period = dayRecord.IsPeriod;
                        }

                        if (prevRecord != null)
                        {
                            // True only at the step from yesterday into today. Because records
                            // stop at today, today always starts its own segment even when its
                            // result matches yesterday's.
                            var isTodayChanged = dayRecord.Date.IsSameDay(SystemDate.Today) != prevRecord.Date.IsSameDay(SystemDate.Today);
                            if (dayRecord.LatestTestResult != prevRecord.LatestTestResult
                                || dayRecord.IsPeriod != prevRecord.IsPeriod
                                || isTodayChanged)
                            {
                                // Skips adding a segment whose end is already in the list. Any on
                                // an empty list is false, so the list has at least one entry when
                                // Last() is read below.
                                if (!cycleSegments.Any(vm => vm.EndSegment == currentSegment.End))
                                {
                                    cycleSegments.Add(new CycleSegmentViewModel(currentSegment));
                                }

                                // The next segment starts one day after the last added end and is
                                // one day long. For example, a last end of 4 gives Start 5 and End
                                // 5.
                                currentSegment = new CycleSegment { Start = cycleSegments.Last().EndSegment + 1 };
                                currentSegment.End = currentSegment.Start;
                                // The type is the latest result unless that result is Error. If
                                // every result that day is Error, the type is None. Otherwise it
                                // is the latest result that is not Error, e.g. results [High,
                                // Error] give High.
                                if (dayRecord.LatestTestResult != TestResultEnum.Error)
                                {
                                    currentSegment.Type = dayRecord.LatestTestResult;
                                }
                                else if (!dayRecord.TestResults.Any(s => s.Value != TestResultEnum.Error))
                                {
                                    currentSegment.Type = TestResultEnum.None;
                                }
                                else
                                {
                                    currentSegment.Type = dayRecord.TestResults.LastOrDefault
                                        (s => s.Value != TestResultEnum.Error).Value;
                                }
                                // Period and TestDay are only kept on segments with no result.
                                // TestDay also needs the record to be a test day falling on today.
                                currentSegment.Period = currentSegment.Type == TestResultEnum.None ? dayRecord.IsPeriod : false;
                                currentSegment.TestDay = currentSegment.Type == TestResultEnum.None ? dayRecord.IsTestDay && dayRecord.RelativeToToday == RelativeToTodayEnum.On : false;
                            }
                            else
                            {
                                // Extend end.
                                currentSegment.End += 1;
                            }
                        }
                        // Only segments with something to draw get a layer. The first record gives
                        // 2 and later ones give i + 3, so i = 4 gives 7.
                        if(currentSegment.Type != TestResultEnum.None || currentSegment.Period || currentSegment.TestDay)
                        {
                            currentSegment.ZOrder = i == 0 ? 2 : i + 3;
                        }
                        // Error segments that are not a test day are pushed to layer 0, under the
                        // others.
                        currentSegment.ZOrder = (currentSegment.Type == TestResultEnum.Error && !currentSegment.TestDay) ? 0 : currentSegment.ZOrder;

                        // A segment is closed when it reaches the cycle length or at the last
                        // record. It is kept only if it has a result, period or test day, or if
                        // the record is today.
                        if (currentSegment.End == CycleLength || (i == dayRecordsInCurrentCycleIncludePeakDayRecord.Count - 1))
                        {
                            if (currentSegment.Type != TestResultEnum.None || currentSegment.Period || currentSegment.TestDay || dayRecord.Date.RelativeToToday() == RelativeToTodayEnum.On)
                            {
                                cycleSegments.Add(new CycleSegmentViewModel(currentSegment));
                            }
                        }

                    }

                    // Stores a copy so re-entrant callers get this result.
                    _previousCycleSegments = cycleSegments.ToList();
                    return _previousCycleSegments;
                }
                finally
                {
                    // Runs on every exit, including the early returns and exceptions, so the guard
                    // never stays set.
                    _updatingSegments = false;
                }
            }
            else if (_previousCycleSegments != null)
            {
                return _previousCycleSegments;
            }
            else
            {
                return new List<CycleSegmentViewModel>();
            }
        }

        /// <summary>
        /// Compares date parts only, so any time today counts as today.
        /// </summary>
        private static bool CompareDateWithToday(DayRecord arg)
        {
            return arg.Date.Date <= SystemDate.Today.Date;
        }

        private readonly IAlgoService _algorithmService;
        private readonly IBackgroundingService _backgroundingService;
        private readonly ICycleWheelPopupReminders _cycleWheelPopupReminders;
        private readonly IMvxMessenger _messenger;
        private readonly ICycleWheelFactory _cycleWheelFactory;
        private readonly INotificationService _notificationService;
        private readonly IBluetoothConnectionManager _bluetoothConnectionManager;
        private readonly IPermissions _permissions;
        private bool _hasAppeared;
        /// <summary>
        /// Starts at construction time. The minute handler compares it with the current date to
        /// spot a day change.
        /// </summary>
        private DateTime _previousDate = SystemDate.Now;
        private CycleWheelViewModel _cycleWheel;

        public TodayResultsViewModel
        (
            IMvxNavigationService navigationService,
            IAlertService alertService,
            IAnalyticsService analyticsService,
            IPermissions permissions,
            IAlgoService algorithmService,
            IBackgroundingService backgroundingService,
            IMvxMessenger messenger,
            ICycleWheelPopupReminders cycleWheelPopupReminders,
            ICycleWheelFactory cycleWheelFactory,
            INotificationService notificationService,
            IBluetoothConnectionManager bluetoothConnectionManager
        ) : base
            (
                navigationService,
                alertService,
                analyticsService,
                messenger
            )
        {
            _algorithmService = algorithmService;
            // The algorithm service is run before any message subscription is made.
            _algorithmService.Run();
            _backgroundingService = backgroundingService;
            _cycleWheelPopupReminders = cycleWheelPopupReminders;
            _messenger = messenger;
            _cycleWheelFactory = cycleWheelFactory;
            _notificationService = notificationService;
            _bluetoothConnectionManager = bluetoothConnectionManager;
            _permissions = permissions;
            // The returned tokens are kept in fields because MvvmCross messenger subscriptions are
            // weak by default and end once their token is collected. Test-record and minute
            // handlers run on the main thread; the other two do not.
            _userLoggedOutToken = _messenger.Subscribe<UserLoggedOutMessage>(HandleUserLogoutAction);
            _testRecordsComplete = _messenger.SubscribeOnMainThread<TestRecordsCompleteMessage>(HandleNewTestDataComplete);
            _timerToken = _messenger.SubscribeOnMainThread<MinuteUpdateMessage>(HandleMinuteUpdate);
            _updateAllAction = _messenger.Subscribe<UpdateAllCalendarResultsMessage>(HandleUpdateAllAction);
        }

        /// <summary>
        /// Rebuilds every day record, then broadcasts a full update, which HandleUpdateAllAction in
        /// this class also receives.
        /// </summary>
        private void HandleNewTestDataComplete(TestRecordsCompleteMessage obj)
        {
            _algorithmService.UpdateDayRecords(null, null);

            _messenger.Publish(new UpdateAllCalendarResultsMessage(this));
        }

        /// <summary>
        /// Prepare rebuilds the wheel and segments first, so listeners to
        /// TestRecordsUpdateCompleteMessage see fresh data. Notification registration runs on every
        /// update, while reminders run only when both view and host have appeared.
        /// </summary>
        private async void HandleUpdateAllAction(UpdateAllCalendarResultsMessage obj)
        {
            Prepare();
            _messenger.Publish(new TestRecordsUpdateCompleteMessage(this));
            RaiseAllPropertiesChanged();
            if (CycleWheel != null)
            {
                CycleWheel.RaiseAllPropertiesChanged();
                CycleWheel.Center.RaiseAllPropertiesChanged();
            }

            if (_hasAppeared && _hostAppeared)
            {
                await _cycleWheelPopupReminders.ShowUserReminders();
            }
            await _notificationService.Register(_notificationService.NotificationRecord);
        }
        /// <summary>
        /// The first tick after the date equals SystemDate.Default only seeds _previousDate. After
        /// that, a day change (e.g. 23:59 then 00:00 the next day) rebuilds records and broadcasts
        /// once. Reminders are re-checked on every tick while visible.
        /// </summary>
        private async void HandleMinuteUpdate(MinuteUpdateMessage obj)
        {
            if (_previousDate == SystemDate.Default)
            {
                _previousDate = SystemDate.Now;
            }
            else
            {
                // Only publish it once per day
                if (_previousDate.Date < SystemDate.Now.Date)
                {
                    _algorithmService.UpdateDayRecords(null, null);

                    _messenger.Publish(new UpdateAllCalendarResultsMessage(this));
                }

                _previousDate = SystemDate.Now;
            }
            if (_hasAppeared && _hostAppeared)
            {
                await _cycleWheelPopupReminders.ShowUserReminders();
            }
        }


        private void HandleUserLogoutAction(UserLoggedOutMessage obj)
        {

        }

        public override void ViewDisappearing()
        {
            // Clearing the flag stops the minute and update handlers from showing reminders while
            // the view is hidden.
            _hasAppeared = false;
            base.ViewDisappearing();
        }

        /// <summary>
        /// The base call runs before the inherited _hostAppeared flag is checked.
        /// </summary>
        public override async void HostAppearing(bool appeared, bool activatedByHost)
        {
            base.HostAppearing(appeared, activatedByHost);
            if (_hostAppeared && _hasAppeared)
            {
                await _cycleWheelPopupReminders.ShowUserReminders();
            }
        }

        /// <summary>
        /// Enables the Bluetooth background task on each appearance and sets the flag before
        /// reminders are shown.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            _bluetoothConnectionManager.EnableBackgroundTask();
            _hasAppeared = true;
            if (_hostAppeared)
            {
                await _cycleWheelPopupReminders.ShowUserReminders();
            }
        }

        public string PagedViewId => CT_Menu_Today;

        public CycleWheelViewModel CycleWheel
        {
            get { return _cycleWheel; }
            set
            {
                SetProperty(ref _cycleWheel, value);
            }
        }
        /// <summary>
        /// Stores the id, then updates or creates the wheel for that screen, then shows reminders
        /// tied to this wheel and screen when visible.
        /// </summary>
        private async void SetScreenId(ScreenIdEnum screenId)
        {
            SetProperty(ref _screenId, screenId);
            UpdateCycleWheel(screenId);
            if (CycleWheel != null)
            {
                if (_hasAppeared && _hostAppeared)
                {
                    await _cycleWheelPopupReminders.ShowUserReminders(CycleWheel, screenId);
                }
            }
        }
        /// <summary>
        /// On the first call the factory's wheel becomes CycleWheel. On later calls its display
        /// fields are copied into the existing instance, which leaves Segments and CycleLength as
        /// RefreshData set them. The `as` cast gives null for other types, and a null result leaves
        /// the current wheel unchanged.
        /// </summary>
        private void UpdateCycleWheel(ScreenIdEnum screenId)
        {
            CycleWheelViewModel wheel = _cycleWheelFactory.GetCycleWheel(screenId) as CycleWheelViewModel;
            try
            {
                if (CycleWheel == null)
                {
                    CycleWheel = wheel;
                }
                else
                {
                    if (wheel != null)
                    {
                        CycleWheel.DayNumber = wheel.DayNumber;
                        CycleWheel.DayLabel = wheel.DayLabel;
                        CycleWheel.DayColor = wheel.DayColor;
                        CycleWheel.Notification = wheel.Notification;
                        CycleWheel.NotificationIcon = wheel.NotificationIcon;
                        CycleWheel.NotificationColor = wheel.NotificationColor;
                        CycleWheel.AlertCaption = wheel.AlertCaption;
                        CycleWheel.AlertTitle = wheel.AlertTitle;
                        CycleWheel.AlertButtons = wheel.AlertButtons;
                        CycleWheel.ShowAlert = wheel.ShowAlert;
                        CycleWheel.Center = wheel.Center;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private ScreenIdEnum _screenId;
        /// <summary>
        /// Setting this also updates the wheel and may show reminders through SetScreenId.
        /// </summary>
        public ScreenIdEnum ScreenId
        {
            get { return _screenId; }
            set
            {
                SetScreenId(value);
            }
        }
        public CycleSummaryRecord CurrentCycle { get; set; }
        /// <summary>
        /// These setters write the flags directly and raise no change notification.
        /// </summary>
        public bool HasAppeared { get => _hasAppeared; set { _hasAppeared = value; } }
        public bool HostAppeared { get => _hostAppeared; set { _hostAppeared = value; } }
        MvxSubscriptionToken _timerToken;
        MvxSubscriptionToken _updateAllAction;
        MvxSubscriptionToken _testRecordsComplete;

        /// <summary>
        /// Returns an empty string while the wheel has no segments.
        /// </summary>
        public string CycleWheelString
        {
            get
            {
                if (CycleWheel.Segments == null)
                    return "";

                return CycleWheel.AccessibilityIdentifier;
            }
        }

        private bool _notificationIsExpanded;

        /// <summary>
        /// Changed only by ExpandNotificationViewCommand. Each change publishes the new state to
        /// other listeners.
        /// </summary>
        public bool NotificationIsExpanded
        {
            get { return _notificationIsExpanded; }
            private set
            {
                SetProperty(ref _notificationIsExpanded, value);
                _messenger.Publish(new ExpandCollapseTodayNotificationMessage(this) { IsExpanded = value });
            }
        }

        public void NavigateToAddDataViewModel()
        {
            NavigationService.Navigate<AddDataViewModel>();
        }

        #region Commands

        public IMvxCommand ExpandNotificationViewCommand
        {
            get
            {
                // A new command object is built on every read of this property.
                return new MvxCommand(() =>
                {
                    NotificationIsExpanded = !NotificationIsExpanded;
                });
            }
        }
        #endregion
        public override void Prepare()
        {
            base.Prepare();
            RefreshData();
        }
        /// <summary>
        /// ScreenId is set first because its setter makes sure CycleWheel exists before its cycle
        /// length is written. The wheel length is the larger of the actual and predicted lengths,
        /// with 28 when the prediction is 0 or there is no cycle. For example, actual 31 and
        /// predicted 29 give 31; actual 25 and predicted 0 give 28.
        /// </summary>
        private void RefreshData()
        {
            _cycleWheelPopupReminders.NotificationDate = SystemDate.Today;
            ScreenId = _algorithmService.GetScreenId();
            _cycleWheelPopupReminders.SetScreenId(ScreenId);
            CurrentCycle = _algorithmService.CurrentCycleSummary;
            if (CurrentCycle != null)
            {
                if (CurrentCycle.PredictedCycleLength == 0)
                {
                    CycleWheel.CycleLength = CurrentCycle.ActualCycleLength > 28 ? CurrentCycle.ActualCycleLength : 28;
                }
                else
                {
                    CycleWheel.CycleLength = CurrentCycle.ActualCycleLength > CurrentCycle.PredictedCycleLength ? CurrentCycle.ActualCycleLength : CurrentCycle.PredictedCycleLength;
                }
            }
            else
            {
                CycleWheel.CycleLength = 28;
            }

            // Must run before DayRecordToSegments, which closes segments on this length.
            CycleLength = CycleWheel.CycleLength;
            CycleWheel.Segments = DayRecordToSegments();
            RaiseAllPropertiesChanged();
            CycleWheel.RaiseAllPropertiesChanged();
            CycleWheel.Center.RaiseAllPropertiesChanged();
        }
        public override void ViewAppearing()
        {
            // Data is refreshed and bindings notified before the base appearing logic runs; a
            // location permission request follows with a null argument.
            RefreshData();
            RaiseAllPropertiesChanged();
            CycleWheel.RaiseAllPropertiesChanged();
            CycleWheel.Center.RaiseAllPropertiesChanged();
            base.ViewAppearing();
            _permissions.LocationPermission(null);
        }
    }
}
