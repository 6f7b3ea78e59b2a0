/*
 * Shows an alert on the day before the cycle's first test day, at most once per day. CanExecute
 * checks tomorrow's cycle summary and the day number stored at the last showing. ExecuteAsync
 * picks one of two alerts depending on whether day-before notifications are on, can take the user
 * to the test reminder settings, and then stores today's day number.
 */
using System;
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Messages;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.ViewModels;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Core.Services;
using DalveVel.Core.ViewModels.Settings.TestReminders;

namespace DalveVel.Core.Commands
{
    public class ShowFirstTestTomorrowAlertCommand : BaseCycleWheelCommand
    {
        readonly IMvxMessenger _messenger;

        public ShowFirstTestTomorrowAlertCommand(IMvxNavigationService navigationService,   
                                              IAlgoService algorithmService,
                                              IAlertService alertService,
                                              IAppValues appValues,
                                              IMvxMessenger messenger) : base(navigationService, algorithmService, alertService, appValues)
        {
            _messenger = messenger;
        }

        public override bool CanExecute(CycleWheelViewModel cycleWheel)
        {
            if(_appValues != null)
            {                
                int todayAsDayNumber = AlgorithmExtensions.GetTodayAsDayNumber();

                // Tomorrow is taken at midnight and compared with the first test date, which is
                // also cut to its date, so times of day never affect the match.
                var tomorrowDate = SystemDate.Now.AddDays(1).Date;
                var cycleDayTomorrow = _algorithmService.GetCycleSummaryForDate(tomorrowDate);
                var tomorrowFirstTestDate = cycleDayTomorrow.FirstTestDate.Date;

                // When today's day number equals the one saved by ExecuteAsync, the alert was
                // already shown today and is skipped.
                if (tomorrowFirstTestDate.Equals(tomorrowDate) && todayAsDayNumber != _appValues.FirstTestDayTomorrowLastRequest)
                    return true;
            }

            return false;              
        }    

        public override async Task ExecuteAsync(CycleWheelViewModel cycleWheel)
        {
            if (_algorithmService.AreDayBeforeNotificationsOn())
            {
                await _alertService.Show(CoreText.CT_Alert_Today_ScreenId62_Title,
                      CoreText.CT_Alert_Today_ScreenId62_Caption,
                      new[] { CoreText.CT_Alert_Today_ScreenId62_WillDo_Button }).ConfigureAwait(false);
            }
            else
            {
                var alertResponse = await _alertService.Show(CoreText.CT_Alert_Today_ScreenId61_Title,
                                   CoreText.CT_Alert_Today_ScreenId61_Caption,
                                   new[] { CoreText.CT_Alert_Today_ScreenId61_Remember_Button,
                                    CoreText.CT_Alert_Today_ScreenId61_Reminder_Button }).ConfigureAwait(false);

                // Only a response of 1 switches to tab index 2 through the messenger and then
                // opens TestRemindersViewModel. Any other response only records the day.
                if (alertResponse == 1)
                {
                    _messenger.Publish(new SelectTabMessage(this) { TabIndex = 2 });
                    await _navigationService.Navigate<TestRemindersViewModel>().ConfigureAwait(false);
                }
            }

            if(_appValues != null)
            {                
                // This is stored after the dialogs finish, and it is what blocks a second showing
                // on the same day in CanExecute.
                _appValues.FirstTestDayTomorrowLastRequest = AlgorithmExtensions.GetTodayAsDayNumber();
            }
        }  
    }
}
