/*
 * Shows the test-day alert from noon onward when nothing new has been uploaded from the holder
 * today, at most once per day. CanExecute checks the hour, the upload state and the day number
 * saved at the last showing. ExecuteAsync shows the alert, may open HowToSyncViewModel, and saves
 * today's day number.
 */
using System;
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.ViewModels;
using MvvmCross.Navigation;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services;
using DalveVel.Core.ViewModels.Home;

namespace DalveVel.Core.Commands
{
    public class ShowTestTodayAlertCommand : BaseCycleWheelCommand
    {
        /// <summary>
        /// Hour is compared with &gt;=, so the alert becomes possible from 12:00 on. At 11:59 Hour
        /// is 11 and CanExecute is false; at 12:00 it is 12.
        /// </summary>
        const int ResetHour = 12;

         public ShowTestTodayAlertCommand(IMvxNavigationService navigationService,
                                             IAlgoService algorithmService,
                                             IAlertService alertService,
                                              IAppValues appValues) : base(navigationService, algorithmService, alertService, appValues)
                                              {
                                                    
                                              }        

        public override bool CanExecute(CycleWheelViewModel cycleWheel)
        {
            if(_appValues != null)
            {                                 
                int todayAsDayNumber = AlgorithmExtensions.GetTodayAsDayNumber();

                if (SystemDate.Now.Hour >= ResetHour
                      && !_algorithmService.NewDataUploadedFromHolderToday()
                      && todayAsDayNumber != _appValues.TestDayLastRequest)
                return true;
            }

            return false;              
        }
      

        public override async Task ExecuteAsync(CycleWheelViewModel cycleWheel)
        {
            int alertResponse = await _alertService.Show(CoreText.CT_Alert_TestDay_Title,
                                   CoreText.CT_Alert_TestDay_Caption,
                                   new[] { CoreText.CT_Alert_HowToSync_Button,
                                    CoreText.CT_Alert_Common_Ok_Button }).ConfigureAwait(false);

            // A response of 0 opens HowToSyncViewModel; any other value just closes the alert.
            if (alertResponse == 0)
            {
                await _navigationService.Navigate<HowToSyncViewModel>().ConfigureAwait(false);
            }

            if(_appValues != null)
            {                
                // Saving the day number makes CanExecute false for the rest of this day.
                _appValues.TestDayLastRequest = AlgorithmExtensions.GetTodayAsDayNumber();
            }
        }       
    }
}
