/*
 * Drives an account-activation screen. It takes a username and password from Prepare or from the
 * saved-state bundle, lets the user resend the activation email, and checks activation by
 * attempting a login. The login result is dispatched on the runtime type of the returned
 * ApiStatus, either to the subclass's OnAccountActivatedTask hook or to an alert. Credentials are
 * saved as JSON in the state bundle under a key derived from the runtime type name, and
 * ReloadFromBundle reads them back. Subclasses supply the activated-button title and the follow-up
 * action after success.
 */
using System;
using System.Threading.Tasks;
using DalveVel.Core.Localisation;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.Services.API;
using DalveVel.Core.ViewModels.Parameters;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using DalveVel.Core.Helpers;
using DalveVel.Core.Styling;

namespace DalveVel.Core.ViewModels.Base
{
    public abstract class BaseActivateAccountViewModel : BaseViewModelWithHelp<AccountParameters>
    {
        private readonly IAccountService _accountService;
        private readonly IAlertService _alertService;
        private readonly IUserService _userService;

        /// <summary>
        /// Both async tasks read these, so Prepare or ReloadFromBundle must have set them before
        /// any command runs.
        /// </summary>
        protected string Username;
        protected string Password;

        protected BaseActivateAccountViewModel(IMvxNavigationService navigationService,
                                            IAlertService alertService,
                                            IAnalyticsService analyticsService,
                                            IAccountService accountService,
                                            IWebLauncher webLauncher,
                                            IUserService userService,
                                            IMvxMessenger messenger) : base(navigationService, alertService, analyticsService, webLauncher, messenger)
        {
            _accountService = accountService;
            _alertService = alertService;
            _userService = userService;
        }

        /// <summary>
        /// Called on every read of AccountActivatedButtonTitle, so the subclass may return a
        /// different title each time.
        /// </summary>
        protected abstract string GetAccountActivatedButtonTitle();

        /// <summary>
        /// Awaited only when the login in ActivateAccountTask returns an ApiStatusOk.
        /// </summary>
        protected abstract Task OnAccountActivatedTask();

        /// <summary>
        /// The busy indicator is hidden in finally even if sending throws. The send's result is not
        /// inspected, so no alert follows this call.
        /// </summary>
        private async Task ResendLinkTask()
		{
            await ShowIsBusy().ConfigureAwait(false);
            try
            {
                await _accountService.SendAccountActivationEmailAsync(Username)
                            .ConfigureAwait(false);
            }
            finally
            {
                HideIsBusy();
            }
        }

        /// <summary>
        /// Activation is checked by logging in with the stored credentials. A successful login
        /// counts as an activated account.
        /// </summary>
        protected virtual async Task ActivateAccountTask()
		{
            await ShowIsBusy().ConfigureAwait(false);

			try
            {
                ApiStatus status = await _accountService.LoginAsync(Username, Password).ConfigureAwait(false);

			    // Cases are matched in order by runtime type. A status that matches none of them
			    // ends the switch without any alert.
			    switch (status)
			    {
				    case ApiStatusOk ok:
					    await OnAccountActivatedTask().ConfigureAwait(false);
					    break;
				    case ApiStatusNoInternetConnection internetError:
					    await _alertService.Show(
                            CoreText.CT_Alert_Common_InternetConnectionError_Title,
                            CoreText.CT_Alert_Common_InternetConnectionError_Caption,
                            CoreText.CT_Alert_Common_Close_Button);
					    break;
				    // An unverified email and an unknown user both show the same not-verified
				    // alert.
				    case ApiStatusEmailNotVerified invalidLogin:
				    case ApiStatusUserNotFound notFoundError:
					    await _alertService.Show(
						    CoreText.CT_Alert_AccountNotVerified_Title,
						    CoreText.CT_Alert_AccountNotVerified_Caption,
						    CoreText.CT_Alert_Common_Close_Button);
					    break;
				    case ApiStatusError error:
					    await _alertService.Show(
						    CoreText.CT_Alert_ServiceCall_Error_Title,
						    CoreText.CT_Alert_ServiceCall_Error_Caption,
						    CoreText.CT_Alert_Common_Close_Button);
					    break;
			    }
            }
            finally
            {
                // Runs even if the login or the subclass hook throws, so the busy indicator is
                // always cleared.
                HideIsBusy();
            }
        }

		/// <summary>
		/// Task.Run puts the launcher call on a thread-pool thread and gives the async command a
		/// Task to await.
		/// </summary>
		private Task ShowContactHelplineTask()
        {
            return Task.Run(() => {
                WebLauncher.ShowContactHelpline();
            });
        }

		public string AccountActivatedButtonTitle => GetAccountActivatedButtonTitle();

		/// <summary>
		/// Each read of these properties builds a new command instance.
		/// </summary>
		public IMvxAsyncCommand ActivateAccountCommand => new MvxAsyncCommand(ActivateAccountTask);

		public IMvxAsyncCommand ResendLinkCommand => new MvxAsyncCommand(ResendLinkTask);

		public IMvxAsyncCommand ShowContactHelplineCommand => new MvxAsyncCommand(ShowContactHelplineTask);

		public string EmailActivationCaption => CoreText.CT_EmailSent_Welcome_Label;

        public string CheckSpamCaption => CoreText.CT_EmailSent_Account_Spam_Label;

		public string ResendEmailButtonCaption => CoreText.CT_EmailSent_Account_Resend_Label;

        public string HelpButton => CoreText.CT_EmailSent_Account_Help_Button;

        public System.Drawing.Color ResendButtonForegroundColor => Colors.CBDarkBlue;

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            // The key combines the runtime type name with "Parameters". For example, a subclass
            // named FooViewModel stores its entry under "FooViewModelParameters", so each subclass
            // gets its own entry.
            bundle.Data[GetType().Name + "Parameters"] = JsonConvert.SerializeObject(new AccountParameters { Username = Username, Password = Password });
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            // Reads the same key that SaveStateToBundle wrote, so that save must have happened for
            // this bundle.
            var parameter = JsonConvert.DeserializeObject<AccountParameters>(state.Data[GetType().Name +
                                                                                            "Parameters"]);
            Username = parameter.Username;
            Password = parameter.Password;
        }

		/// <summary>
		/// Copies the credentials from the navigation parameters. The base Prepare is not called
		/// here.
		/// </summary>
		public override void Prepare(AccountParameters parameter)
		{
            Username = parameter.Username;
            Password = parameter.Password;
		}
	}
}
