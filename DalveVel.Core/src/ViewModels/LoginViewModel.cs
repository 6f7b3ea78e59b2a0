/*
 * Drives the sign-in screen. The login command calls the account service and branches on the type
 * of the returned status object. On success it syncs data with the cloud, publishes a sync message
 * and updates day records. It then either sends the user to change a breached password or runs
 * NavigationStrategy. Each failure status maps to its own alert, and some of those alerts lead on
 * to the forgot-password, account-activation, helpline or device-settings screens. The busy
 * indicator wraps the whole sequence.
 */
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Helpers.Validators;
using DalveVel.Core.Localisation;
using DalveVel.Core.Messages;
using DalveVel.Core.Models;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Services.API;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels.Base;
using DalveVel.Core.ViewModels.Parameters;
using DalveVel.Core.CustomControls.PasswordStrength;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.ViewModels
{
	public class LoginViewModel : BaseAccountViewModel
	{
		private readonly IDataSyncService _dataSyncService;
		private readonly ILauncher _launcher;
		private readonly IAlgoService _algoService;
		private readonly IMvxMessenger _messenger;
		private readonly IPasswordStrengthCalculator _passwordStrengthCalculator;

		private async Task LoginTask()
		{
			// This repeats the button rule, so the command does nothing without a Correct email
			// and a password of at least six characters.
			if (CanShowButton)
			{
				await ShowIsBusy().ConfigureAwait(false);

				try
				{
					// Starts at Ok, so only a failed cloud sync after a successful login changes
					// it.
					var userSynched = DataSyncResult.Ok;

					var loginResult = await AccountService.LoginAsync(Email, Password).ConfigureAwait(false);

					if (loginResult is ApiStatusOk)
					{
						userSynched = await _dataSyncService.SyncDataWithCloudAsync().ConfigureAwait(false);
						if (userSynched == DataSyncResult.Ok)
						{
							// The message is published on the main thread with the sync result,
							// which is always Ok at this point.
							InvokeOnMainThread(() => _messenger.Publish(new DataSyncRunMessage(userSynched)));

							_algoService.UpdateDayRecords();

							// The breach check runs only after the sync and record update have
							// completed.
							if (await _passwordStrengthCalculator.IsPasswordBreached(Password))
							{
								ShowChangePasswordTask();
								return;
							}

							// With no strategy set, a successful login stays on this screen.
							if (NavigationStrategy != null)
							{
								await NavigationStrategy?.Execute();
							}
						}
						else
						{
							await AlertService.ShowError(
									CoreText.CT_Alert_ServiceCall_Error_Caption,
									CoreText.CT_Alert_ServiceCall_Error_Title)
								.ConfigureAwait(false);
						}
					}
					else if (loginResult is ApiStatusNoInternetConnection)
					{
						await AlertService.Show(
								CoreText.CT_Alert_Common_InternetConnectionError_Title,
								CoreText.CT_Alert_Common_InternetConnectionError_Caption,
								CoreText.CT_Alert_Common_Close_Button);
					}
					else if (loginResult is ApiStatusTimeMismatch)
					{
						var timeMismatchResult = await AlertService.Show(
								"",
								CoreText.CT_Alert_PhoneTimeMismatch_Caption,
								CoreText.CT_Alert_Common_Ok_Button,
								CoreText.CT_Alert_Common_Settings_Button)
							.ConfigureAwait(false);

						// A false result from the two-button alert opens the device's
						// date-and-time settings.
						if (!timeMismatchResult)
						{
							await _launcher.GotoSettings("DateAndTime").ConfigureAwait(false);
						}
					}
					else if (loginResult is ApiStatusUserNotFound)
					{
						await AlertService.Show(
								CoreText.CT_Alert_LoginAttempt_SignInFailedError_Title,
								CoreText.CT_Alert_LoginAttempt_SignInFailedError_Caption,
								CoreText.CT_Alert_Common_TryAgain_Button)
							.ConfigureAwait(false);
					}
					else if (loginResult is ApiStatusError || userSynched == DataSyncResult.Error)
					{
						await AlertService.ShowError(
								CoreText.CT_Alert_ServiceCall_Error_Caption,
								CoreText.CT_Alert_ServiceCall_Error_Title)
							.ConfigureAwait(false);
					}
					else if (loginResult is ApiStatusEmailNotVerified)
					{
						var result = await AlertService.Show(
								CoreText.CT_Alert_AccountNotVerifiedError_Title,
								CoreText.CT_Alert_AccountNotVerifiedError_Caption,
								CoreText.CT_Alert_Common_Close_Button)
							.ConfigureAwait(false);

						// A true result from the alert opens account activation, carrying the
						// entered email and password.
						if (result)
						{
							await NavigationService.Navigate<ActivateNewAccountViewModel, AccountParameters>(
									new AccountParameters
									{
										Username = Email,
										Password = Password
									})
								.ConfigureAwait(false);
						}
					}
					else if (loginResult is ApiAccountLocked)
					{
						var result = await AlertService.Show(
								CoreText.CT_Alert_LoginAttempt_3SignInFailedError_Title,
								CoreText.CT_Alert_LoginAttempt_3SignInFailedError_Caption,
								new[]
								{
									CoreText.CT_Alert_Common_Help_Button,
									CoreText.CT_Alert_Common_Reset_Button
								})
							.ConfigureAwait(false);

						// The result is compared with the button list: 1 pairs with Reset, which
						// opens forgot-password, and 0 pairs with Help, which opens the helpline.
						if (result == 1)
						{
							await ShowForgotPasswordTask();
						}
						else if (result == 0)
						{
							WebLauncher.ShowContactHelpline();
						}
					}
				}
				finally
				{
					HideIsBusy();
				}
			}
		}

		private async Task ShowChangePasswordTask()
		{
			// After navigation the stored password is cleared.
			await NavigationService
				.Navigate<ChangePasswordViewModel, ChangePasswordParameter>(new ChangePasswordParameter { FromStartup = true }).ConfigureAwait(false);
			Password = string.Empty;
		}

		private async Task ShowForgotPasswordTask()
		{
			await NavigationService
					.Navigate<ForgotPasswordViewModel>()
				.ConfigureAwait(false);
			Password = string.Empty;
		}

		public LoginViewModel(
			IMvxNavigationService navigationService,
			IAlertService alertService,
			IAnalyticsService analyticsService,
			IAccountService accountService,
			IEmailValidator emailValidator,
			IPasswordValidator passwordValidator,
			IDataSyncService dataSyncService,
			IWebLauncher webLauncher,
			ILauncher launcher,
			IMvxMessenger messenger,
			IAlgoService algoService,
			IPasswordStrengthCalculator passwordStrengthCalculator)
			: base(navigationService, alertService, analyticsService, accountService, emailValidator, passwordValidator, webLauncher, messenger)
		{
			_dataSyncService = dataSyncService;
			_launcher = launcher;
			_algoService = algoService;
			_messenger = messenger;
			_passwordStrengthCalculator = passwordStrengthCalculator;
		}

		/// <summary>
		/// For example, a five-character password keeps the button hidden even with a Correct
		/// email, while six characters show it.
		/// </summary>
		protected override bool GetCanShowButton()
		{
			return Password != null && EmailState == VisualStateEnum.Correct && Password.Length >= 6;
		}

		/// <summary>
		/// This uses the same six-character threshold as GetCanShowButton. An empty or null
		/// password shows Neutral instead of Wrong, and PasswordError is set only on the
		/// short-password path.
		/// </summary>
		protected override void ValidatePasswordTask()
		{
			if (string.IsNullOrEmpty(Password))
			{
				PasswordState = VisualStateEnum.Neutral;
			}
			else
			{
				if (Password.Length < 6)
				{
					PasswordState = VisualStateEnum.Wrong;
					PasswordError = CoreText.CT_SignIn_Password_Description_Label;
				}
				else
				{
					PasswordState = VisualStateEnum.Correct;
				}
			}
		}

		/// <summary>
		/// Each read builds a new command instance.
		/// </summary>
		public IMvxAsyncCommand LoginCommand => new MvxAsyncCommand(LoginTask);

		public IMvxAsyncCommand ShowForgotPasswordCommand => new MvxAsyncCommand(ShowForgotPasswordTask);

		public string WelcomeMessage => CoreText.CT_SignIn_Welcome_Label;

		public string EmailCaption => CoreText.CT_SignIn_Email_Placeholder;

		public string PasswordCaption => CoreText.CT_SignIn_Password_Placeholder;

		public string SignInCaption => CoreText.CT_SignIn_SignIn_Button;

		public string ForgotPasswordCaption => CoreText.CT_SignIn_ForgotPassword_Link;

		public System.Drawing.Color ForgotPasswordForegroundColor => Colors.CBDarkBlue;
	}
}
