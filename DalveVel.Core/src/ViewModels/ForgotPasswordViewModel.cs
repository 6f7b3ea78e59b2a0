/*
 * Drives the forgot-password screen. The reset button is allowed only when the email validates.
 * Sending the reset shows a busy indicator around the service call and closes this screen when the
 * service reports success.
 */
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Helpers.Validators;
using DalveVel.Core.Localisation;
using DalveVel.Core.Models;
using DalveVel.Core.Services;
using DalveVel.Core.Services.API;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.ViewModels
{
	public class ForgotPasswordViewModel : BaseAccountViewModel
	{
		private async Task SendResetPasswordTask()
		{
			// This re-checks the button rule, so the command does nothing unless EmailState is
			// Correct.
			if (CanShowButton)
			{
				var result = false;

				await ShowIsBusy().ConfigureAwait(false);

				try
				{
					result = await AccountService.SendPasswordResetAsync(Email).ConfigureAwait(false);
				}
				finally
				{
					HideIsBusy();
				}

				// A false result leaves the screen open, and this code shows no message for it.
				if (result)
				{
					await NavigationService.Close(this).ConfigureAwait(false);
				}
			}
		}

		public ForgotPasswordViewModel(
			IMvxNavigationService navigationService,
			IAlertService alertService,
			IAnalyticsService analyticsService,
			IAccountService accountService,
			IEmailValidator emailValidator,
			IPasswordValidator passwordValidator,
			IWebLauncher webLauncher,
			IMvxMessenger messenger)
			: base(navigationService, alertService, analyticsService, accountService, emailValidator, passwordValidator, webLauncher, messenger)
		{
		}

		protected override bool GetCanShowButton()
		{
			return EmailState == VisualStateEnum.Correct;
		}

		public IMvxAsyncCommand SendResetPasswordCommand => new MvxAsyncCommand(SendResetPasswordTask);

		public string ForgotPasswordWelcome => CoreText.CT_ForgotPassword_Welcome_Label;

		public string ForgotPasswordReset => CoreText.CT_ForgotPassword_EmailReset_Label;

		public override string EmailPlaceholder => CoreText.CT_ForgotPassword_Email_Plaiceholder;

		public override string EmailValidationError => CoreText.CT_ForgotPassword_Email_Error_Label;

		public string ResendLink => CoreText.CT_ForgotPassword_ResendEmail_Button;

		public string ResetPassword => CoreText.CT_ForgotPassword_Reset_Button;

		public System.Drawing.Color ResendLinkForegroundColor => Colors.CBDarkBlue;
	}
}
