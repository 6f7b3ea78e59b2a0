/*
 * Keeps the email and password input state for account screens. Each field has a value, an error
 * text and a visual state. The validation commands pass the current value and a localised error
 * message to the injected validators, then copy the result's state and message back into the
 * properties. Setting either state raises a change for CanShowButton, which by default needs both
 * fields Correct. Subclasses can change that rule, the error wording and the password validation
 * step through the virtual members. The password state also picks the colour of the password
 * description text.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.Helpers;
using DalveVel.Core.Helpers.Validators;
using DalveVel.Core.Localisation;
using DalveVel.Core.Models;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.Services.API;
using DalveVel.Core.Styling;

namespace DalveVel.Core.ViewModels.Base
{
    public class BaseAccountViewModel : BaseViewModelWithHelp
    {
        protected readonly IEmailValidator			EmailValidator;
        protected readonly IPasswordValidator		PasswordValidator;
        protected readonly IAccountService			AccountService;

        public BaseAccountViewModel(
            IMvxNavigationService		navigationService,
            IAlertService					alertService,
            IAnalyticsService				analyticsService,
            IAccountService				accountService,
            IEmailValidator				emailValidator,
            IPasswordValidator			passwordValidator,
			IWebLauncher					webLauncher,
			IMvxMessenger                     messenger) : base(navigationService, alertService, analyticsService, webLauncher, messenger)
        {
            EmailValidator      = emailValidator;
            PasswordValidator   = passwordValidator;
            AccountService      = accountService;
        }

        private string _email;
        public virtual string Email
        {
            get => _email?.ToLower().Trim();
            set => SetProperty(ref _email, value);
        }

        private string _emailError;
        public string EmailError
        {
            get => _emailError;
            set => SetProperty(ref _emailError, value);
        }

        private VisualStateEnum _emailState;
        public VisualStateEnum EmailState
        {
            get => _emailState;
            // Notifications are raised by hand so that CanShowButton, a computed property, is
            // re-read by bindings whenever the email state is assigned, even when the value is
            // unchanged.
            set
            {
                _emailState = value;
                RaisePropertyChanged(() => EmailState);
                RaisePropertyChanged(()=>CanShowButton);
            }
        }

        private string _password;
        public virtual string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        /// <summary>
        /// Only the Wrong state switches the description to the error colour; every other state
        /// restores the default dark blue. Both PasswordState and CanShowButton are then raised so
        /// a bound button updates.
        /// </summary>
        private void SetPasswordState(VisualStateEnum value)
        {
            _passwordState = value;
            if (_passwordState == VisualStateEnum.Wrong)
            {
                PasswordDescriptionColor = Colors.ErrorsAndWarnings;
            }
            else
            {
                PasswordDescriptionColor = Colors.CBDarkBlue;
            }

            RaisePropertyChanged(() => PasswordState);
            RaisePropertyChanged(()=>CanShowButton);
        }

        private VisualStateEnum _passwordState;
        public VisualStateEnum PasswordState
        {
            get => _passwordState;
            set => SetPasswordState(value);
        }

        private string _passwordError;
        public string PasswordError
        {
            get => _passwordError;
            set => SetProperty(ref _passwordError, value);
        }

        /// <summary>
        /// Starts with the same colour SetPasswordState uses for any state other than Wrong, so the
        /// text looks the same before and after a first successful validation.
        /// </summary>
        private System.Drawing.Color _passwordDescriptionColor = Colors.CBDarkBlue;
        public System.Drawing.Color PasswordDescriptionColor
        {
            get => _passwordDescriptionColor;
            set => SetProperty(ref _passwordDescriptionColor , value);
        }

		/// <summary>
		/// Virtual so that screens with more fields can add their own conditions; the default needs
		/// both states to be exactly Correct, so Neutral or Wrong on either field hides the button.
		/// </summary>
		protected virtual bool GetCanShowButton()
		{
			return EmailState == VisualStateEnum.Correct && PasswordState == VisualStateEnum.Correct;
		}

		public bool CanShowButton => GetCanShowButton();

		private void ValidateEmailTask()
        {
            // The error text is supplied by the virtual EmailValidationError, so subclasses can
            // change the wording without changing the validator.
            var result = EmailValidator.Validate(EmailValidationError, Email);

            // A null result from the validator resets the field to Neutral with an empty error
            // rather than leaving the previous state.
            EmailState = result?.State ?? VisualStateEnum.Neutral;

            EmailError = result?.ErrorMessage ?? string.Empty;
        }

        public IMvxCommand ValidateEmailCommand => new MvxCommand(ValidateEmailTask);

        /// <summary>
        /// Virtual so subclasses can extend password validation. A null result falls back to
        /// Neutral and an empty message, in the same way as the email path.
        /// </summary>
        protected virtual void ValidatePasswordTask()
        {
            var result = PasswordValidator.Validate(PasswordValidationError, Password);

            PasswordState = result?.State ?? VisualStateEnum.Neutral;

            PasswordError = result?.ErrorMessage ?? string.Empty;
        }

        public IMvxCommand ValidatePasswordCommand => new MvxCommand(ValidatePasswordTask);

        public virtual string EmailPlaceholder => CoreText.CT_SignIn_Email_Placeholder;
        public virtual string EmailValidationError => CoreText.CT_SignIn_Email_Error_Label;
        public virtual string PasswordValidationError => CoreText.CT_ChangeEmail_WrongPassword_Error;
        public System.Drawing.Color ErrorColor => Colors.ErrorsAndWarnings;
    }
}
