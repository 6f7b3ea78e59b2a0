/*
 * Shows the first-peak alert, which asks whether the user enjoys the app and then leads either to
 * a rate-the-app prompt or to a help prompt. CanExecute gates it on ShowRatingsPrompt and on
 * CanUserSeePrompt. CanUserSeePrompt reads the prompt history stored on the current user and takes
 * the number of cycle summary records as the current cycle. ExecuteAsync updates that history,
 * saves the user before and after the dialogs, and changes AppSettings according to the answers.
 */
using System;
using System.Threading.Tasks;
using DalveVel.Core.Localisation;
using DalveVel.Core.Services.Algorithm;
using MvvmCross.Navigation;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.ViewModels;
using DalveVel.Core.ViewModels.Menu;
using DalveVel.Core.Services;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Database.Models;
using MvvmCross;
using DalveVel.Core.Helpers;
using DalveVel.Core.ViewModels.Home;

namespace DalveVel.Core.Commands
{
    public class ShowFirstPeakAlertCommand : BaseCycleWheelCommand
    {
        readonly IUserService _userService;

        public ShowFirstPeakAlertCommand(IMvxNavigationService navigationService,
                                         IAlgoService algorithmService,
                                         IAlertService alertService,
                                         IAppValues appValues,
                                         IUserService userService) : base(navigationService, algorithmService, alertService, appValues)
        {
            _userService = userService;
        }

        public override bool CanExecute(CycleWheelViewModel cycleWheel)
        {
            // The user's last response, last cycle shown, times shown and the cycle record count
            // are passed in that order. When ShowRatingsPrompt is false, the prompt is never
            // offered.
            return _appValues.ShowRatingsPrompt && CanUserSeePrompt(_appValues.CurrentUser.EnjoyAppPromptResponse, 
                                                                    _appValues.CurrentUser.LastEnjoyAppPromptResponseCycleShown,
                                                                    _appValues.CurrentUser.TimesEnjoyAppPromptResponseShown,
                                                                    _algorithmService.CycleSummaryRecords.Count);
        }

        public override async Task ExecuteAsync(CycleWheelViewModel cycleWheel)
        {
            string alertTitle = string.Empty;
            string alertCaption = string.Empty;
            string[] AlertButtons = new string[] { };

            var user = _appValues.CurrentUser;

            // The answer is preset to Ignore and saved before the dialog, so a showing that never
            // reaches the code below stays recorded as ignored.
            user.EnjoyAppPromptResponse = PromptResponseEnum.Ignore;
            var currentCycle = _algorithmService.CycleSummaryRecords.Count;

            // Times shown goes up only once per cycle. For example, a second showing in cycle 4
            // after an earlier one in cycle 4 leaves the count unchanged.
            if (user.LastEnjoyAppPromptResponseCycleShown != currentCycle)
            {
                user.LastEnjoyAppPromptResponseCycleShown = currentCycle;
                user.TimesEnjoyAppPromptResponseShown++;                
            }                 

            _userService.UpdateUser(user);

            if (cycleWheel != null)
            {            
                alertTitle = cycleWheel.AlertTitle;
                alertCaption = cycleWheel.AlertCaption;
                AlertButtons = cycleWheel.AlertButtons;
            }

            int rememberAlertResponse = await _alertService.Show(alertTitle,
                                                        alertCaption,
                                                        AlertButtons).ConfigureAwait(false);

            // Only a response of 1 takes the enjoy path; 0 and every other value fall into the
            // else branch.
            if (rememberAlertResponse == 1)
            {
                user.EnjoyAppPromptResponse = PromptResponseEnum.Yes;
                _appValues.AppSettings.AskWhenCycleNumber = -1;

                int loveItAlertResponse = await _alertService.Show(CoreText.CT_Alert_RateApp_Title,
                                                            CoreText.CT_Alert_RateApp_Caption,
                                                            new[] { CoreText.CT_Alert_RateApp_ReviewNow, CoreText.CT_Alert_RateApp_NoThanks },
                                                            "").ConfigureAwait(false);

                // A response of 0 records the choice to review and opens the environment's Rating
                // URL through the IWebLauncher resolved from IoC.
                if (loveItAlertResponse == 0)
                {
                    _appValues.AppSettings.ChooseToReviewAppResponse = PromptResponseEnum.Yes;
                    var webLauncher = Mvx.IoCProvider.Resolve<IWebLauncher>();
                    var rating = App.CurrentEnvironment.Rating;
                    webLauncher.OpenUrl(rating);
                }
                else
                {
                    _appValues.AppSettings.ChooseToReviewAppResponse = PromptResponseEnum.No;
                    _appValues.AppSettings.AskWhenCycleNumber++;

                    if(_appValues.AppSettings.AskWhenCycleNumber > 2)
                    {
                        //3 cancel clicks to the prompt to enjoy app end the asking.
                        _appValues.AppSettings.AskWhenCycleNumber = -1;
                    }
                }
            }
            else
            {
                // This branch always ends the asking with -1, and only a response of 0 to the help
                // alert opens ContactHelplineViewModel.
                user.EnjoyAppPromptResponse = PromptResponseEnum.No;
                _appValues.AppSettings.ChooseNotHappyResponse = PromptResponseEnum.Yes;
                _appValues.AppSettings.AskWhenCycleNumber = -1;

                int contactUsAlertResponse = await _alertService.Show(CoreText.CT_Alert_HereHelp_Title,
                                                                    CoreText.CT_Alert_HereHelp_Caption,
                                                                    new[] { CoreText.CT_Alert_HereHelp_ContactCareline, CoreText.CT_Alert_Common_Close }).ConfigureAwait(false);

                if (contactUsAlertResponse == 0)
                {
                    await _navigationService.Navigate<ContactHelplineViewModel>().ConfigureAwait(false);
                }
            }

            // Saves again so that the final Yes or No set above replaces the Ignore stored before
            // the dialog.
            _userService.UpdateUser(user);            
        }

        /// <summary>
        /// Decides from the stored history whether the prompt may show. NotAsked always allows it,
        /// and Yes never does. Ignore allows it while fewer than two showings are counted, and at
        /// exactly two only within the cycle it was last shown in: shown 2, last cycle 5, count 5
        /// gives true, but count 6 gives false. No allows it only in a cycle other than the last
        /// one shown and with fewer than two showings: last 3, count 4, shown 1 gives true. Any
        /// other value, or more than two Ignore showings, gives false.
        /// </summary>
        public bool CanUserSeePrompt(PromptResponseEnum promptResponse, int lastCycleShown, int cyclesShown, int cycleCount)
        {           
            switch (promptResponse)
            {
                case PromptResponseEnum.Ignore:
                    {
                        if(cyclesShown < 2)
                        {
                            return true;
                        }
                        else if(cyclesShown == 2)
                        {
                            if(lastCycleShown == cycleCount)
                            {
                                return true;
                            }
                        }
                    }
                    break;
                case PromptResponseEnum.No:
                    {
                        if(lastCycleShown != cycleCount && cyclesShown < 2)
                        {
                            return true;
                        }
                    }
                    break;
                case PromptResponseEnum.Yes: //no longer a thing
                        return false;
                case PromptResponseEnum.NotAsked:
                    return true;
                default:
                    return false; //unknown
            }

            return false;
        }
    }
}
