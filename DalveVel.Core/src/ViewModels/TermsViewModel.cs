/*
 * Runs the terms screen, using the credentials entered on an earlier screen. Prepare stores the
 * username and password in fields. SaveStateToBundle and ReloadFromBundle also write them to the
 * state bundle as JSON and read them back under one key, so they outlive the view model being
 * rebuilt. Two cached commands open the terms and privacy pages. AgreeCommand asks for
 * confirmation, checks connectivity and creates the account behind a busy indicator. On success it
 * navigates to account activation with the same credentials. The remaining properties supply
 * localised captions and colours.
 */
using System.Drawing;
using System.Threading.Tasks;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services.API;
using DalveVel.Core.ViewModels.Parameters;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Plugin.Connectivity.Abstractions;
using static DalveVel.Core.Localisation.CoreText;
using static DalveVel.Core.Styling.Colors;
using IAlertService = DalveVel.Core.Services.IAlertService;
using IAnalyticsService = DalveVel.Core.Services.IAnalyticsService;

namespace DalveVel.Core.ViewModels
{
    public class TermsViewModel : BaseViewModelWithHelp<AccountParameters>
    {
        private readonly IConnectivity _connectivity;
        private readonly IAccountService _accountService;
        private string _username;
        private string _password;

        public TermsViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, Helpers.IWebLauncher webLauncher, IConnectivity connectivity,
                              IAccountService accountService, IMvxMessenger messenger)
            : base(navigationService, alertService, analyticsService, webLauncher, messenger)
        {
            _connectivity = connectivity;
            _accountService = accountService;
        }

        /// <summary>
        /// Created on first read and reused afterwards, whereas AgreeCommand builds a new command
        /// on every read.
        /// </summary>
        private IMvxAsyncCommand _showTermsAndConditionsCommand;

        public IMvxAsyncCommand ShowTermsAndConditionsCommand
            => _showTermsAndConditionsCommand ?? (_showTermsAndConditionsCommand = new MvxAsyncCommand(ShowTermsAndConditionsTask));

        private Task ShowTermsAndConditionsTask()
        {
            return NavigationService.Navigate<TermsAndConditionsViewModel>();
        }

        private IMvxAsyncCommand _showPrivacyPolicyCommand;

        public IMvxAsyncCommand ShowPrivacyPolicyCommand
            => _showPrivacyPolicyCommand ?? (_showPrivacyPolicyCommand = new MvxAsyncCommand(ShowPrivacyPolicyTask));

        private Task ShowPrivacyPolicyTask()
        {
            return NavigationService.Navigate<PrivacyPolicyViewModel>();
        }

        /// <summary>
        /// Each read of this property creates a new command instance.
        /// </summary>
        public IMvxAsyncCommand AgreeCommand
            => new MvxAsyncCommand(AgreeTask);

        private async Task AgreeTask()
        {
            // Nothing further happens when the alert returns false.
            bool result = await AlertService.Show(CT_Alert_Terms_Confirm_Title, CT_Alert_Terms_Confirm_Caption, CT_Alert_Common_Agree_Button,
                                                  CT_Alert_Common_Cancel_Button).ConfigureAwait(false);
            if (result)
            {
                if (_connectivity.IsConnected)
                {
                    // The busy indicator is shown before the try, so the finally block hides it
                    // even if CreateAccountAsync throws; the exception then leaves the command.
                    await ShowIsBusy(CT_Busy_CreateAccount_Caption).ConfigureAwait(false);
                    try
                    {
                        var account_created = await _accountService.CreateAccountAsync(_username, _password).ConfigureAwait(false);
                        // When creation returns false, no message is shown here: the indicator is
                        // hidden and the user stays on this screen.
                        if (account_created)
                        {
                            await NavigationService.Navigate<ActivateNewAccountViewModel, AccountParameters>(new AccountParameters
                            {
                                Username = _username,
                                Password = _password
                            }).ConfigureAwait(false);
                        }
                    }
                    finally
                    {
                        HideIsBusy();
                    }
                }
                else
                {
                    await AlertService.Show(CT_Alert_Common_InternetConnectionError_Title, CT_Alert_Common_InternetConnectionError_Caption, CT_Alert_Common_Close_Button, "").ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Line breaks in the welcome text become spaces, so the header reads as one run of text.
        /// </summary>
        public string HeaderDetails => CT_Terms_Welcome_Label.Replace("\n", " ");
        public string AgreeButton => CT_Terms_Agree_Button;
        public string ConfirmMessage => CT_Alert_Terms_Confirm_Caption;
        public string ConfirmAcceptButton => CT_Alert_Common_Agree_Button;
        public string ConfirmCancelButton => CT_Alert_Common_Cancel_Button;
        public string TermsAndConditionsButton => CT_Terms_TsAndCs_Button;
        public string PrivacyPolicyButton => CT_Terms_PrivacyPolicy_Button;
        public Color ButtonBackgroundColor => CBDarkBlue;
        public Color ButtonForegroundColor => CBBrightBlue;
        public Color SelectLabelTextColor => CBDarkBlue;

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);
            // The key is the type name plus "Parameters", and ReloadFromBundle must read the same
            // key.
            bundle.Data[GetType().Name + "Parameters"] = JsonConvert.SerializeObject(new AccountParameters
            {
                Username = _username,
                Password = _password
            });
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            // This expects the entry written by SaveStateToBundle, and the dictionary indexer
            // throws if that entry is absent.
            var parameters = JsonConvert.DeserializeObject<AccountParameters>(state.Data[GetType().Name + "Parameters"]);
            _username = parameters.Username;
            _password = parameters.Password;
        }

        /// <summary>
        /// The stored credentials are used later by AgreeTask and by the state save.
        /// </summary>
        public override void Prepare(AccountParameters parameter)
        {
            _username = parameter.Username;
            _password = parameter.Password;
        }
    }
}
