/*
 * Confirmation screen for a new email address, built on the shared account-activation flow. This
 * class supplies only two things: the text for the account-activated button and the task for that
 * step, which navigates to the welcome screen.
 */
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Services;
using DalveVel.Core.Services.API;
using DalveVel.Core.ViewModels.Base;
using DalveVel.Core.Services.Notifications;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.ViewModels.Menu
{
    public class MenuConfirmNewEmailViewModel : BaseActivateAccountViewModel
    {
        private readonly IUserService _userService;

        public MenuConfirmNewEmailViewModel(
            IMvxNavigationService navigationService,
            IAlertService alertService,
            IAnalyticsService analyticsService,
            IAccountService accountService,
            IWebLauncher webLauncher,
            IUserService userService, IMvxMessenger messenger)
            : base(navigationService, alertService, analyticsService, accountService, webLauncher, userService, messenger)
        {
            _userService = userService;
        }

        protected override string GetAccountActivatedButtonTitle()
        {
            return CoreText.CT_EmailSent_Account_Ok_Button;
        }

        /// <summary>
        /// The task for the activated-account step sends the user back to the welcome screen rather
        /// than continuing elsewhere.
        /// </summary>
        protected override Task OnAccountActivatedTask()
        {
            return NavigationService.Navigate<WelcomeViewModel>();
        }
    }
}
