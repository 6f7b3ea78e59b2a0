/*
 * Base view model for a results calendar that colours the header of the selected day from cycle,
 * bleeding and test data held by the algorithm service, and refreshes itself when the date
 * changes. The constructor subscribes to minute-update messages on the main thread. Each message
 * compares the remembered date with the current one, and on a new day it calls Prepare and raises
 * change notifications for every property. Calendar cells come from the injected calendar handler,
 * whatever data model is passed in.
 */
using System;
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Messages;
using DalveVel.Core.Models;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels.Base;
using DalveVel.Core.ViewModels.Profile;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Xamarin.Essentials;

namespace DalveVel.Core.ViewModels.Home
{
    public class BaseCalendarResultsViewModel : CalendarViewModel
    {
        protected readonly IAlgoService AlgorithmService;
        private readonly IMvxMessenger _messenger;

        private ICalendarHandler _calendarHandler;

        /// <summary>
        /// Holding the subscription token in a field keeps the minute subscription alive for the
        /// life of this view model; disposing the token ends it.
        /// </summary>
        protected MvxSubscriptionToken _timerToken;

        /// <summary>
        /// Starts at the current time, so minute messages on the day the view model was created
        /// cause no refresh.
        /// </summary>
        private DateTime _previousDate = SystemDate.Now;

        public BaseCalendarResultsViewModel(
            IMvxNavigationService navigationService, 
            IAlertService alertService,
            IAnalyticsService analyticsService,
            IAlgoService algorithmService,
            IMvxMessenger messenger,
            ICalendarHandler calendarHandler) : base(
            navigationService, 
            alertService,
            analyticsService,
            messenger)
        {
            AlgorithmService = algorithmService;
            _messenger = messenger;

            _calendarHandler = calendarHandler;

            _timerToken = _messenger.SubscribeOnMainThread<MinuteUpdateMessage>(HandleMinuteUpdate);
        }

        private void HandleMinuteUpdate(MinuteUpdateMessage obj)
        {
            // A default date is treated as unset: it is replaced with now and no refresh happens
            // for this message.
            if (_previousDate == SystemDate.Default)
            {
                _previousDate = SystemDate.Now;
                return;
            }
            
            // Only date parts are compared: 23:59 on the 10th followed by 00:00 on the 11th gives
            // 10 < 11 and triggers a refresh, while a clock moved backwards never does.
            if (_previousDate.Date < SystemDate.Now.Date)
            {
                Prepare();
                RaiseAllPropertiesChanged();
            }
            _previousDate = SystemDate.Now;
        }

        protected override async Task ShowHelpTask()
        {
            await AlertService.ShowError("Not implemented yet", "Error").ConfigureAwait(false);
        }

        /// <summary>
        /// Checks rules in priority order and returns on the first match: cycle start day, recorded
        /// test result, bleeding, predicted next cycle start, then test days. It returns bright
        /// blue with no selection, and light blue when nothing matches, no day record is found, or
        /// any step throws.
        /// </summary>
        protected System.Drawing.Color ColorForTagHeader()
        {
            if (SelectedDateData == null)
            {
                return Colors.CBBrightBlue;
            }

            try
            {
                DayRecord dayRecord = null;

                // Fallback start date, used when the service has no current cycle summary.
                var cycleStart = AlgorithmConstants.DEFAULT_START_DATE;

                if (AlgorithmService.CurrentCycleSummary != null)
                {
                    cycleStart = AlgorithmService.CurrentCycleSummary.StartDate;
                }

                var day = (SelectedDateData as CalendarResultsDataItemViewModel);
                if (day != null)
                {
                
                    dayRecord = day.DataModel;
                }

                if (dayRecord == null)
                {
                    return Colors.CBLightBlue;
                }

                // Start day
                if (dayRecord.Date.IsSameDay(cycleStart))
                {
                    return Colors.CBPeriodLightPink;
                }
                else if (dayRecord.LatestTestResult != TestResultEnum.None)
                {
                    switch (dayRecord.LatestTestResult)
                    {
                        case TestResultEnum.Low: return Colors.CBLowLightGrey;
                        case TestResultEnum.High: return Colors.CBHighLightLilac;
                        case TestResultEnum.Peak: return Colors.CBPeakLightPurple;
                        case TestResultEnum.Missed: return Colors.CBMissedTestYellow;
                    }
                }

                var bleedEvent = dayRecord.BleedEvent;

                if (bleedEvent == SymptomRecordTypesEnum.PeriodStart ||
                    bleedEvent == SymptomRecordTypesEnum.PeriodEnd ||
                    bleedEvent == SymptomRecordTypesEnum.PeriodMiddle)
                {
                    return Colors.CBPeriodLightPink;
                }

                // Start of next cycle - actual or predicted
                var currentCycle = AlgorithmService.GetCurrentCycle();
                // The predicted next start is StartDate plus CycleLength. For example, a start on
                // the 1st with length 28 gives the 29th. The third clause covers today being the
                // 28th, the day before it, with the record marked as tomorrow.
                if (currentCycle != null
                    && AlgorithmService.TestDayNotBlockedDueToPregnancy(dayRecord.DayNo)
                    && currentCycle.StartDate != SystemDate.Default
                    && currentCycle.CycleLength > 0)
                {
                    if (dayRecord.Date.IsSameDay(currentCycle.StartDate.AddDays(currentCycle.CycleLength).DateTime)
                        && dayRecord.RelativeToToday == RelativeToTodayEnum.Future
                        || dayRecord.Date.IsSameDay(currentCycle.StartDate.AddDays(currentCycle.CycleLength).DateTime)
                        && dayRecord.RelativeToToday == RelativeToTodayEnum.On
                        || SystemDate.Today.IsSameDay(currentCycle.StartDate.AddDays(currentCycle.CycleLength - 1).DateTime)
                        && dayRecord.RelativeToToday == RelativeToTodayEnum.Tomorrow
                    )
                    {
                        // Predicted period start uses the period colour with its alpha scaled by
                        // 0.9.
                        return Colors.CBPeriodLightPink.MultiplyAlpha(0.9f);
                    }
                }

                var cycle = AlgorithmService.GetCycleSummaryForDate(dayRecord.Date);

                // Test day
                if (dayRecord.IsTestDay)
                {
                    // Today's test day is yellow and a past or yesterday test day is missed
                    // yellow. A future test day is coloured only if it is the cycle's next test
                    // date.
                    if (dayRecord.RelativeToToday == RelativeToTodayEnum.On)
                    {
                        return Colors.CBTestLightYellow.MultiplyAlpha(0.9f);
                    }
                    else if (dayRecord.RelativeToToday == RelativeToTodayEnum.Yesterday
                             || dayRecord.RelativeToToday == RelativeToTodayEnum.Past)
                    {
                        return Colors.CBMissedTestYellow.MultiplyAlpha(0.9f);
                    }
                    else if (cycle != null)
                    {
                        var testDate = AlgorithmService.GetNextDateForTest(cycle);
                        if (dayRecord.Date.IsSameDay(testDate))
                        {
                            return Colors.CBTestLightYellow.MultiplyAlpha(0.9f);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Errors are logged and the method falls through to the default light blue.
                AnalyticsService.Error(ex);
            }


            return Colors.CBLightBlue;
        }

        public override BaseCalendarDataItemViewModel CreateDataItem(object dataModel, DateTime date)
        {
            if (dataModel is DateDictionary<object>)
            {
                var myChart = (DayRecord)Data[date];
            }

            // Every cell comes from the calendar handler for the given date. The type check above
            // does not change what is returned.
            return _calendarHandler.GetCalendarResultDataItem(date);
        }

        public override void SetData(int monthIndex, int dayIndex)
        { }

        /// <summary>
        /// The day-change handler also calls this, so anything set here is re-applied at midnight.
        /// </summary>
        public override void Prepare()
        {
            HideTitleLabel = true;
        }
    }
}
