/*
 * Drives the delete-account screen: the user types their password, and the delete command sends
 * the signed-in user's email and that password to the account service, then branches on the
 * returned status type. Success logs out and navigates to the welcome screen, an error status
 * shows a try-again alert, and a locked-account status shows a reset alert and then logs out.
 * Cancel closes this view model, and display strings and colours come straight from localisation
 * and styling values.
 */
using System;
using System.Threading.Tasks;
using DalveVel.Core.Services;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Mvvm;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.Localisation;
using System.Drawing;
using DalveVel.Core.Services.API;
using MvvmCross.ViewModels;
using DalveVel.Core.Helpers.Validators;
using DalveVel.Core.Models;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels;
using MvvmCross;

namespace DalveVel.Core.ViewModels.Menu
{
    public class DeleteAccountViewModel : BaseViewModel
    {
        private readonly IAlertService _alertService;
        private readonly IMvxNavigationService _navigationService;
        private readonly IUserService _userService;
        private readonly IValuesMatchValidator _valuesMatchValidator;
        private readonly IAccountService _accountService;
        private readonly IAppValues _appValues;

        private string _confirmPassword;
        private VisualStateEnum _confirmPasswordState;

        private IMvxAsyncCommand _deleteAccountCommand;
        private IMvxAsyncCommand _cancelCommand;

        public DeleteAccountViewModel(IMvxNavigationService navigationService,
            IAlertService alertService,
            IAnalyticsService analyticsService,
            IMvxMessenger messenger,
            IUserService userService,
            IValuesMatchValidator valuesMatchValidator,
            IAccountService accountService,
            IAppValues appValues) : base(navigationService, alertService, analyticsService, messenger)
        {
            _alertService = alertService;
            _navigationService = navigationService;
            _userService = userService;
            _valuesMatchValidator = valuesMatchValidator;
            _accountService = accountService;
            _appValues = appValues;
        }

        public string ConfirmPassword
        {
            get => _confirmPassword;
            set => SetProperty(ref _confirmPassword, value);
        }

        /// <summary>
        /// The setter assigns the field directly, without SetProperty, so bindings get no change
        /// notification.
        /// </summary>
        public VisualStateEnum ConfirmPasswordState
        {
            get => _confirmPasswordState;
            set => _confirmPasswordState = value;
        }

        /// <summary>
        /// Each command is created on first access and cached, so bindings always receive the same
        /// instance.
        /// </summary>
        public IMvxAsyncCommand DeleteAccountCommand => _deleteAccountCommand
            ?? (_deleteAccountCommand = new MvxAsyncCommand(DeleteAccountTask));

        public IMvxAsyncCommand CancelCommand => _cancelCommand
           ?? (_cancelCommand = new MvxAsyncCommand(CancelTask));

        public string SorryYouAreLeaving => CoreText.CT_Delete_Title;

        public string DeleteYourAccount => CoreText.CT_Delete_Advice + Environment.NewLine + Environment.NewLine + CoreText.CT_Delete_Confirm_Password;

        public string ConfirmPasswordPlaceHolder => CoreText.CT_Delete_Enter_Password;

        public string Delete => CoreText.CT_Delete_Delete;

        public string Cancel => CoreText.CT_Delete_Cancel;

        public Color TitleColor => Colors.TitleColor;

        public Color DescriptionColor => Colors.textAndIcons;

        public override Task Initialize()
        {
            Title = string.Empty;

            return base.Initialize();
        }

        async Task DeleteAccountTask()
        {
            // An empty or whitespace-only password returns before any busy indicator or service
            // call.
            if (string.IsNullOrWhiteSpace(ConfirmPassword))
            {
                return;
            }

            var currentUser = _appValues.CurrentUser;

            // Because of ConfigureAwait(false), the steps after this await may run outside the
            // original calling context.
            await ShowIsBusy().ConfigureAwait(false);

            var result = await _accountService.DeleteAccountAsync(currentUser.EmailAddress, ConfirmPassword);
            
            // A status type that matches none of these branches only hides the busy indicator.
            if(result is ApiStatusOk)
            {
                await LogoutTask();
            }
            else if(result is ApiStatusError)
            {
                await _alertService.Show(CoreText.CT_Alert_Delete_Incorrect_Password, CoreText.CT_Alert_Delete_Advice,
                    CoreText.CT_Alert_Delete_TryAgain).ConfigureAwait(false);
            }
            else if (result is ApiAccountLocked)
            {
                await _alertService.Show(CoreText.CT_Alert_Delete_Incorrect_3times, CoreText.CT_Alert_Delete_ResetAdvice,
                    CoreText.CT_Alert_Delete_Reset).ConfigureAwait(false);

                // The alert is awaited before logging out, so the user dismisses it before leaving
                // the screen.
                await LogoutTask();
            }

            // This runs after every branch, including after logout navigation in the success and
            // locked cases.
            HideIsBusy();
        }

        async Task CancelTask()
        {
            await _navigationService.Close(this);
        }        

        Task LogoutTask()
        {
            _userService.Logout();
            return NavigationService.Navigate<WelcomeViewModel>();
        }

        /// <summary>
        /// Compares the entered password with the current user's stored password through the match
        /// validator and returns only the result's State.
        /// </summary>
        private VisualStateEnum ValidateCurrentPasswordTask()
        {
            var appValues = Mvx.IoCProvider.Resolve<IAppValues>();
            var currentUser = appValues.CurrentUser;
            
            return _valuesMatchValidator.Validate("value", ConfirmPassword, currentUser.Password).State;
        }
    }
}
