/*
 * Drives the create-account form: it rates the password as it is typed, checks that the repeated
 * password matches, and decides when the create button may show. Every Password change passes
 * through the RaisePropertyChanged override. That override recomputes PasswordStrength from
 * Password and Email, and re-checks the repeat field once it holds text. PasswordStrength,
 * EmailState and RepeatPasswordState together feed GetCanShowButton. The create command asks the
 * user to confirm the email, validates it, and checks connectivity, address availability and
 * breach status. Only then does it pass the credentials on to the terms screen.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Helpers.Validators;
using DalveVel.Core.Localisation;
using DalveVel.Core.Models;
using DalveVel.Core.Services;
using DalveVel.Core.Services.API;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels.Base;
using DalveVel.Core.ViewModels.Parameters;
using DalveVel.Core;
using DalveVel.Core.CustomControls.PasswordStrength;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Plugin.Connectivity.Abstractions;

namespace DalveVel.Core.ViewModels
{
	public class CreateAccountViewModel : BaseAccountViewModel
	{
		private readonly IConnectivity _connectivity;
		private readonly IValuesMatchValidator _valuesMatchValidator;
		private readonly IPasswordStrengthCalculator _passwordStrengthCalculator;

		private string _repeatPassword;
		private VisualStateEnum _repeatPasswordState;
		private string _repeatPasswordError;
		/// <summary>
		/// Written only through the PasswordStrength setter. It is read both to colour the password
		/// field and to gate the create button.
		/// </summary>
		private PasswordStrengthEnum _passwordStrength;

		private async Task ShowPasswordTipsModalTask()
		{
			await PasswordTipsModal.Show(AlertService);
		}

		private void ValidateRepeatPasswordTask()
		{
			// The repeat field is compared with Password. A null result is treated as Neutral with
			// an empty message, so the field shows no error.
			var result = _valuesMatchValidator.Validate(CoreText.CT_CreateAccount_RepeatPassword_Error_Label, RepeatPassword, Password);
			RepeatPasswordState = result?.State ?? VisualStateEnum.Neutral;
			RepeatPasswordError = result?.ErrorMessage ?? string.Empty;
		}

		private async Task CreateAccountTask()
		{
			// The prompt is pre-filled with the current Email, and its return value replaces Email
			// before any check runs.
			Email = await AlertService
				.ShowPrompt(
					CoreText.CT_Alert_CreateAccount_VerifyEmail_Title,
					EmailPlaceholder, Email,
					CoreText.CT_Alert_CreateAccount_VerifyEmail_Button,
					"", KeyboardTypeEnum.Email)
				.ConfigureAwait(false);

			// EmailState is read on the next line, so this check depends on the validation command
			// having updated it by the time Execute returns.
			ValidateEmailCommand.Execute();

			if (EmailState == VisualStateEnum.Correct)
			{
				if (_connectivity.IsConnected)
				{
					try
					{
						// When the address is not available, nothing further in this method runs
						// and no alert is raised here.
						if (await AccountService.IsEmailAvailableAsync(Email).ConfigureAwait(false))
						{
							// Setting Weak makes ValidatePasswordTask-style rules and
							// GetCanShowButton treat the password as unusable. The setter also
							// re-raises CanShowButton, so the button hides while the alert shows.
							if (await _passwordStrengthCalculator.IsPasswordBreached(Password))
							{
								PasswordStrength = PasswordStrengthEnum.Weak;

								await AlertService.Show(
										"",
										CoreText.CT_Alert_Password_breach,
										"OK",
										"", false, true)
									.ConfigureAwait(false);

								return;
							}
							await NavigationService.Navigate<TermsViewModel, AccountParameters>(
									new AccountParameters
									{
										Username = Email,
										Password = Password
									})
								.ConfigureAwait(false);
						}
					}
					catch (Exception)
					{
						var result = await AlertService
							.Show(
								CoreText.CT_Alert_ServiceCall_Error_Title,
								CoreText.CT_Alert_ServiceCall_Error_Caption,
								new[]
								{
									CoreText.CT_Alert_Common_Help_Button,
									CoreText.CT_Alert_Common_Close_Button
								})
							.ConfigureAwait(false);

						// The result is compared with the button list above: 0 pairs with the
						// first entry, Help, which opens the helpline.
						if (result == 0)
						{
							WebLauncher.ShowContactHelpline();
						}
					}
				}
				else
				{
					await AlertService.Show(
							CoreText.CT_Alert_Common_InternetConnectionError_Title,
							CoreText.CT_Alert_Common_InternetConnectionError_Caption,
							CoreText.CT_Alert_Common_Close_Button)
						.ConfigureAwait(false);
				}
			}
		}

		public CreateAccountViewModel(
			IMvxNavigationService navigationService,
			IAlertService alertService,
			IAnalyticsService analyticsService,
			IConnectivity connectivity,
			IAccountService accountService,
			IEmailValidator emailValidator,
			IPasswordValidator passwordValidator,
			IPasswordStrengthCalculator passwordStrengthCalculator,
			IValuesMatchValidator valuesMatchValidator,
			IWebLauncher webLauncher,
			IMvxMessenger messenger)
			: base(navigationService, alertService, analyticsService, accountService, emailValidator, passwordValidator, webLauncher, messenger)
		{
			_connectivity = connectivity;
			_valuesMatchValidator = valuesMatchValidator;
			_passwordStrengthCalculator = passwordStrengthCalculator;
		}

		/// <summary>
		/// All three conditions must hold. For example, a Strong password whose repeat field is
		/// still Wrong keeps the button hidden, and so does a matching but Weak password.
		/// </summary>
		protected override bool GetCanShowButton()
		{
			var temp = PasswordStrength == PasswordStrengthEnum.Medium || PasswordStrength == PasswordStrengthEnum.Strong;
			return EmailState == VisualStateEnum.Correct &&
					RepeatPasswordState == VisualStateEnum.Correct
					   && temp;
		}

		/// <summary>
		/// Maps the computed strength onto the field state. DontMeetMinimumCriteria and Weak show
		/// Wrong, Medium and Strong show Correct, and None shows Neutral.
		/// </summary>
		protected override void ValidatePasswordTask()
		{
			switch (PasswordStrength)
			{
				case PasswordStrengthEnum.DontMeetMinimumCriteria:
				case PasswordStrengthEnum.Weak:
					PasswordState = VisualStateEnum.Wrong;
					break;

				case PasswordStrengthEnum.Medium:
				case PasswordStrengthEnum.Strong:
					PasswordState = VisualStateEnum.Correct;
					break;

				case PasswordStrengthEnum.None:
					PasswordState = VisualStateEnum.Neutral;
					break;
			}
		}

		public string RepeatPassword
		{
			get => _repeatPassword;
			set
			{
				// Matching is checked again on every edit of the repeat field. Editing Password
				// also runs this check once the repeat field has a value.
				SetProperty(ref _repeatPassword, value);
				ValidateRepeatPasswordCommand.Execute();
			}
		}

		public VisualStateEnum RepeatPasswordState
		{
			get => _repeatPasswordState;
			// The value is stored and raised without an equality check. CanShowButton is raised
			// too, so the button re-evaluates on every match result.
			set
			{
				_repeatPasswordState = value;
				RaisePropertyChanged(() => RepeatPasswordState);
				RaisePropertyChanged(() => CanShowButton);
			}
		}

		public string RepeatPasswordError
		{
			get => _repeatPasswordError;
			set => SetProperty(ref _repeatPasswordError, value);
		}

		public PasswordStrengthEnum PasswordStrength
		{
			get => _passwordStrength;
			set
			{
				SetProperty(ref _passwordStrength, value);
				RaisePropertyChanged(() => CanShowButton);
			}
		}

		/// <summary>
		/// Each read of these command properties builds a new command instance.
		/// </summary>
		public IMvxAsyncCommand ShowPasswordTipsModalCommand => new MvxAsyncCommand(ShowPasswordTipsModalTask);

		public IMvxCommand ValidateRepeatPasswordCommand => new MvxCommand(ValidateRepeatPasswordTask);

		public IMvxAsyncCommand CreateAccountCommand => new MvxAsyncCommand(CreateAccountTask);

		public string WelcomeMessage => CoreText.CT_CreateAccount_Welcome_Label;

		public override string EmailPlaceholder => CoreText.CT_CreateAccount_Email_Placeholder;

		public string StrongPasswordTipButtonText => CoreText.CT_CreateAccount_Password_Tips;

		public override string EmailValidationError => CoreText.CT_CreateAccount_Email_Error_Label;

		public string PasswordCaption => CoreText
			.CT_CreateAccount_Password_Placeholder;

		public string PasswordDescription => CoreText
			.CT_CreateAccount_Password_Description_Label;

		public string RepeatPasswordCaption => CoreText
			.CT_CreateAccount_RepeatPassword_Placeholder;

		public string CreateAccountCaption => CoreText
			.CT_CreateAccount_Create_Button;

		public override Task Initialize()
		{
			// The validator's message is set before base initialisation runs.
			_valuesMatchValidator.ErrorMessage = CoreText.CT_CreateAccount_RepeatPassword_Error_Label;

			return base.Initialize();
		}

		/// <summary>
		/// Every property-change notification passes through here; only the one for Password
		/// triggers extra work.
		/// </summary>
		public override Task RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string whichProperty = "")
		{
			if (whichProperty == "Password")
			{
				// Strength is recomputed with Email passed alongside the password. The repeat
				// check runs only when that field has text, so an empty repeat field is not marked
				// Wrong while the user is still typing the first password.
				PasswordStrength = _passwordStrengthCalculator.GetPasswordStrength(Password, Email);
				if (!string.IsNullOrEmpty(RepeatPassword))
				{
					ValidateRepeatPasswordTask();
				}
			}

			return base.RaisePropertyChanged(whichProperty);
		}
	}
}
