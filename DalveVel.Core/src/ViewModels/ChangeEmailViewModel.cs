/*
 * Backs a change-email form in which the user types a new email, repeats it and enters the current
 * password. Each edit to the repeat-email or password field reruns that field's validation, and
 * the submit command acts only when the email, repeat-email and password states are all Correct.
 * On submit, a busy indicator is shown and the new email is checked for availability. The change
 * request is sent only if the email is available. If the account service reports success, the app
 * navigates to the new-email confirmation screen.
 */
using System;
using DalveVel.Core.Helpers;
using DalveVel.Core.Helpers.Validators;
using DalveVel.Core.Localisation;
using DalveVel.Core.Models;
using DalveVel.Core.Services;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Database.Models;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels.Base;
using DalveVel.Core.ViewModels.Menu;
using DalveVel.Core.ViewModels.Parameters;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using System.Threading.Tasks;
using System.Drawing;

namespace DalveVel.Core.ViewModels
{
    public class ChangeEmailViewModel : BaseAccountViewModel
    {
        #region Variables

        /// <summary>
        /// Used for two checks: the repeated email against Email, and the entered password against
        /// the signed-in user's stored password.
        /// </summary>
        private readonly IValuesMatchValidator _valuesMatchValidator;
        /// <summary>
        /// Source of the signed-in user whose stored password the entry must match.
        /// </summary>
        private readonly IAppValues _appValues;
        private string _repeatEmail;
        private VisualStateEnum _repeatEmailState;
        private string _repeatEmailError;

        #endregion

        #region Constructor

        public ChangeEmailViewModel(
            IMvxNavigationService navigationService,
            IAlertService alertService,
            IAnalyticsService analyticsService,
            IAccountService accountService,
            IEmailValidator emailValidator,
            IPasswordValidator passwordValidator,
            IValuesMatchValidator valuesMatchValidator,
            IAppValues appValues,
            IWebLauncher webLauncher,
            IMvxMessenger mesenger) 
            : base(navigationService, alertService, analyticsService, accountService, emailValidator, passwordValidator, webLauncher, mesenger)
        {
            _valuesMatchValidator = valuesMatchValidator;
            _appValues = appValues;
        }

        #endregion

        #region Tasks

        private async Task ChangeEmailTaskAsync()
        {
            // The async command has no can-execute check of its own, so this guard stops a submit
            // from running while the three fields are not all Correct.
            if (CanShowButton)
            {
                var emailChanged = false;
                await ShowIsBusy().ConfigureAwait(false);
                // The finally block hides the busy indicator even when either service call throws;
                // the exception still leaves the command.
                try
                {
                    // If the email is taken, emailChanged stays false and the method ends without
                    // navigating.
                    if (await AccountService.IsEmailAvailableAsync(Email).ConfigureAwait(false))
                        emailChanged = await AccountService.SendChangeEmailAsync(Email, Password).ConfigureAwait(false);
                }
                finally
                {
                    HideIsBusy();
                }
                if (emailChanged)
                    await NavigationService.Navigate<MenuConfirmNewEmailViewModel, AccountParameters>(new AccountParameters { Username = RepeatEmailAddress, Password = Password });
            }
        }

		/// <summary>
		/// Runs the base password rules first. Then, only if a user is signed in and the base did
		/// not mark the password Wrong, it replaces the state with the result of matching the
		/// stored password. A null match result sets Neutral and keeps the previous error text.
		/// </summary>
		protected override void ValidatePasswordTask()
		{
			base.ValidatePasswordTask();
			var currentUser = _appValues.CurrentUser;
			if (currentUser != null)
			{
				var result = PasswordValidator.Validate(CoreText.CT_ChangeEmail_Password_Description_Label, Password);
				if (PasswordState != VisualStateEnum.Wrong)
				{
					result = _valuesMatchValidator.Validate(CoreText.CT_ChangeEmail_WrongPassword_Error, Password, currentUser.Password);
					PasswordState = result?.State ?? VisualStateEnum.Neutral;
					PasswordError = result?.ErrorMessage ?? PasswordError;
				}
			}
		}

		private void ValidateRepeatEmailTask()
        {
            // A null result leaves the field Neutral with no error, which still blocks the submit
            // button, since only Correct passes.
            var result = _valuesMatchValidator.Validate(CoreText.CT_ChangeEmail_EmailsDontMatch_Error, RepeatEmailAddress, Email);
            RepeatEmailState = result?.State ?? VisualStateEnum.Neutral;
            RepeatEmailError = result?.ErrorMessage ?? string.Empty;
        }

        /// <summary>
        /// Neutral counts as not passed, so an untouched field keeps the button hidden.
        /// </summary>
        protected override bool GetCanShowButton() => EmailState == VisualStateEnum.Correct 
            && RepeatEmailState == VisualStateEnum.Correct
            && PasswordState == VisualStateEnum.Correct;

        #endregion

        #region Properties

        public string RepeatEmailAddress
        {
            get => _repeatEmail;
            set
            {
                SetProperty(ref _repeatEmail, value);
                // Validation reruns on every assignment, even when the value is unchanged.
                ValidateRepeatEmailCommand.Execute();
            }
        }

        public VisualStateEnum RepeatEmailState
        {
            get => _repeatEmailState;
            set
            {
                _repeatEmailState = value;
                RaisePropertyChanged(() => RepeatEmailState);
                // CanShowButton depends on this state, so its change is raised too, letting bound
                // button visibility refresh.
                RaisePropertyChanged(() => CanShowButton);
            }
        }

        public string RepeatEmailError
        {
            get => _repeatEmailError;
            set => SetProperty(ref _repeatEmailError, value);
        }

		public override string Password
		{
			get => base.Password;
			set
			{
				base.Password = value;
				// Each new password triggers the ValidatePasswordTask override above.
				ValidatePasswordCommand.Execute();
			}
		}

        #endregion

        #region Commands

        /// <summary>
        /// Every read of these properties creates a new command instance.
        /// </summary>
        public IMvxCommand ValidateRepeatEmailCommand => new MvxCommand(ValidateRepeatEmailTask);

        public IMvxAsyncCommand ChangeEmailCommand => new MvxAsyncCommand(ChangeEmailTaskAsync);

        #endregion

        #region Texts

        public string ChangeEmailTitle => CoreText.CT_ChangeEmail_Title;

        public string ChangeEmailCaption => CoreText.CT_ChangeEmail_label;

        public override string EmailPlaceholder => CoreText.CT_ChangeEmail_Email_Placeholder;

        public string RepeatEmailPlaceholder => CoreText.CT_ChangeEmail_RepeatEmail_Placeholder;

        public string PasswordCaption => CoreText.CT_ChangeEmail_Password_Placeholder;

        public string ConfirmPasswordCaption => CoreText.CT_ChangeEmail_Password_Label;

        public string Submit => CoreText.CT_Save_Button;

        public Color TitleColor => Colors.TitleColor;

        #endregion

        public override Task Initialize()
        {
            // The title is set before base initialisation runs.
            Title = CoreText.CT_Menu_MyAccount_Email;
            return base.Initialize();
        }
    }
}
