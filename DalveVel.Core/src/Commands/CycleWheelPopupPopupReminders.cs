/*
 * Decides whether a reminder alert belongs to the current screen and runs it. The constructor
 * fills a map from screen id to the alert commands supplied by the command builder. The
 * parameterless ShowUserReminders asks the algorithm service for the screen id, gets the matching
 * cycle wheel from the factory and passes both to the overload. The overload runs the mapped
 * command when the wheel wants an alert and the command allows it. NotificationDate is passed
 * straight through to the factory.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Models;
using DalveVel.Core.ViewModels.Home;

namespace DalveVel.Core.Commands
{
    public class CycleWheelPopupPopupReminders : ICycleWheelPopupReminders
    {
        readonly IAlgoService _algorithmService;
        readonly ICycleWheelFactory _cycleWheelFactory;

        readonly Dictionary<ScreenIdEnum, IBaseCycleWheelCommand> _cycleWheelAlertFactory =
            new Dictionary<ScreenIdEnum, IBaseCycleWheelCommand>();

        bool _currentlyDisplayReminderPopup;
        ScreenIdEnum _screenId;

        public CycleWheelPopupPopupReminders(IAlgoService algorithmService,
                                              ICycleWheelCommandBuilder commandBuilder,
                                              ICycleWheelFactory cycleWheelFactory)
        {
            _algorithmService = algorithmService;
            _cycleWheelFactory = cycleWheelFactory;

            var showTestDayAlertCommand = commandBuilder.GetShowTestTodayAlertCommand();
            var showFirstPeakAlertCommand = commandBuilder.GetShowFirstPeakAlertCommand();
            var showFirstSecondAlertCommand = commandBuilder.GetShowFirstTestTomorrowAlertCommand();

            // FirstDayOfPeak and SecondDayOfPeak map to the same command instance, so both screens
            // get the same first-peak alert. Screen ids not added here never show an alert.
            _cycleWheelAlertFactory
                .Add(ScreenIdEnum.FirstDayOfPeak, showFirstPeakAlertCommand);

            _cycleWheelAlertFactory
                .Add(ScreenIdEnum.SecondDayOfPeak, showFirstPeakAlertCommand);

            _cycleWheelAlertFactory
                .Add(ScreenIdEnum.TestDay, showTestDayAlertCommand);

            _cycleWheelAlertFactory
                .Add(ScreenIdEnum.TestTomorrow, showFirstSecondAlertCommand);
        }

        public async Task ShowUserReminders()
        {
            // A call made while another is still awaiting its alert returns at once, so alerts do
            // not stack.
            if (_currentlyDisplayReminderPopup)
                return;

            var screenid = _algorithmService.GetScreenId();            
            if (screenid == ScreenIdEnum.None)
                return;
            
            var cycleWheel = _cycleWheelFactory.GetCycleWheel(screenid);
            await ShowUserReminders(cycleWheel, screenid);
        }

        public async Task ShowUserReminders(CycleWheelViewModel cycleWheel, ScreenIdEnum screenId)
        {
            if (_currentlyDisplayReminderPopup)
                return;

            if (cycleWheel == null)
                return;

            if (!cycleWheel.ShowAlert)    
                return;

            if (!_cycleWheelAlertFactory.ContainsKey(screenId))            
                return;                            

            var alertCommand = _cycleWheelAlertFactory[screenId];

            if (!alertCommand.CanExecute(cycleWheel))
                return;

            // The flag is set before the await and cleared after it, so it covers the whole time
            // the alert, any follow-up dialogs and any navigation are in progress.
            _currentlyDisplayReminderPopup = true;
            await alertCommand.ExecuteAsync(cycleWheel);
            _currentlyDisplayReminderPopup = false;
        }

        public DateTime NotificationDate 
        {
            get { return _cycleWheelFactory.NotificationDate; }
            set { _cycleWheelFactory.NotificationDate = value; }
        }

        public void SetScreenId(ScreenIdEnum screenId)
        {
            _screenId = screenId;
        }
    }
}
