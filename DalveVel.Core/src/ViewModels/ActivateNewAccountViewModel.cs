/*
 * Adapts the shared account-activation view model to a newly created account. The base class takes
 * the injected services and runs activation. This subclass supplies only the caption shown once
 * the account is active and the step taken afterwards, which is moving on to reader setup.
 */
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Messages;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.Services.API;
using DalveVel.Core.ViewModels.Base;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.ViewModels
{
    public class ActivateNewAccountViewModel : BaseActivateAccountViewModel
    {
        public ActivateNewAccountViewModel(IMvxNavigationService navigationService,
                                           IAlertService alertService,
                                           IAnalyticsService analyticsService,
                                           IAccountService accountService,
                                           IWebLauncher webLauncher,
                                           IUserService userService,
                                           IMvxMessenger messenger) : base(navigationService,
                                                                           alertService,
                                                                           analyticsService,
                                                                           accountService,
                                                                           webLauncher,
                                                                           userService,
                                                                           messenger)
        {
        }

        /// <summary>
        /// Supplies the localised account-verified caption for the button shown in the activated
        /// state.
        /// </summary>
        protected override string GetAccountActivatedButtonTitle()
        {
            return CoreText.CT_EmailSent_Account_Verified_Button;
        }

        /// <summary>
        /// Override hook for the activated state: awaits navigation to SetupReaderViewModel so a
        /// new account goes straight on to reader setup.
        /// </summary>
        protected override async Task OnAccountActivatedTask()
        {
            await NavigationService.Navigate<SetupReaderViewModel>();
        }
    }
}
