/*
 * Backs the change-password screen: it checks three password fields as the user types and submits
 * the new password once all of them pass. Each password setter stores its value and runs a
 * validate command, which sets that field's VisualStateEnum state and error text. The state
 * setters then raise CanShowButton, which gates submission. When NewPassword changes, the
 * RaisePropertyChanged override recomputes the password strength before the setter's validation
 * reads it. Submission rejects a breached password, sends the update through the account service,
 * and returns to the welcome screen if the user is no longer logged in.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using DalveVel.Core.CustomControls.PasswordStrength;
using DalveVel.Core.Helpers.Validators;
using DalveVel.Core.Localisation;
using DalveVel.Core.Messages;
using DalveVel.Core.Models;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Database.Models;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels.Parameters;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Plugin.Connectivity.Abstractions;

namespace DalveVel.Core.ViewModels
{
    public class ChangePasswordViewModel : BaseViewModel,
                                           IMvxViewModel<ChangePasswordParameter>
    {
        private readonly IConnectivity _connectivity;
        private readonly IValuesMatchValidator _valuesMatchValidator;
        private readonly IUserService _userService;
        private readonly IPasswordValidator _passwordValidator;
        private readonly IAccountService _accountService;
        private readonly IAppValues _appValues;
        private readonly IPasswordStrengthCalculator _passwordStrengthCalculator;
        private readonly IAlertService _alertService;

        /// <summary>
        /// Set by Prepare when the parameter says the screen was opened from startup; ViewAppeared
        /// reads it to decide whether to show the update advice.
        /// </summary>
        public bool FromStartup { get; set; }

        async Task ShowPasswordTipsModalTask()
        {
            await PasswordTipsModal.Show(AlertService);
        }

        Task SignOutTask()
        {
            _userService.Logout();
            return NavigationService.Navigate<WelcomeViewModel>();
        }

        /// <summary>
        /// Runs only when there is a current user and CanShowButton holds, so a submit with any
        /// field still invalid does nothing. The busy indicator covers both the breach check and
        /// the update request. The finally block hides it on every exit, including the early return
        /// and any exception, which then propagates out of the command.
        /// </summary>
        async Task ChangePasswordTaskAsync()
        {
            var user = _appValues.CurrentUser;
            
            if (user != null && CanShowButton)
            {
                await ShowIsBusy().ConfigureAwait(false);

                try
                {
                    // A breached password is refused before any update request is sent.
                    // PasswordStrength becomes Weak, which on its own makes GetCanShowButton
                    // false, and the user sees the breach alert.
                    var breached = await _passwordStrengthCalculator.IsPasswordBreached(NewPassword);

                    if (breached)
                    {
                        PasswordStrength = PasswordStrengthEnum.Weak;
                        await AlertService.Show(string.Empty,
                                                CoreText.CT_Alert_Password_breach,
                                                "OK",
                                                string.Empty,
                                                false,
                                                true).ConfigureAwait(false);
                        // Returning here also skips the logged-in check below, so the screen stays
                        // open for another attempt.
                        return;
                    }

                    await _accountService.SendUpdatePasswordAsync(user.EmailAddress, NewPassword, CurrentPassword).ConfigureAwait(false);

                }
                finally
                {
                    HideIsBusy();
                }

                // After the request, the screen goes back to WelcomeViewModel only if the user
                // service reports that no user is logged in; otherwise it stays where it is.
                if (!_userService.UserLoggedIn())
                    await NavigationService.Navigate<WelcomeViewModel>();
            }
        }

        /// <summary>
        /// Maps the strength computed for NewPassword to the field's state. Weak and
        /// DontMeetMinimumCriteria give Wrong, Medium and Strong give Correct, and None gives
        /// Neutral. Any other value leaves the state unchanged. Setting the state also recolours
        /// the description and raises CanShowButton.
        /// </summary>
        void ValidateNewPasswordTask()
        {
            switch(PasswordStrength)
            {
                case PasswordStrengthEnum.Weak:
                    NewPasswordState = VisualStateEnum.Wrong;
                    break;
                case PasswordStrengthEnum.DontMeetMinimumCriteria:
                    NewPasswordState = VisualStateEnum.Wrong;
                    break;
                case PasswordStrengthEnum.Medium:
                    NewPasswordState = VisualStateEnum.Correct;
                    break;
                case PasswordStrengthEnum.Strong:
                    NewPasswordState = VisualStateEnum.Correct;
                    break;
                case PasswordStrengthEnum.None:
                    NewPasswordState = VisualStateEnum.Neutral;
                    break;
            }
        }

        /// <summary>
        /// Compares RepeatNewPassword with NewPassword through the match validator and passes the
        /// mismatch text to use as the error message.
        /// </summary>
        void ValidateRepeatPasswordTask()
        {
            var validationResult = _valuesMatchValidator.Validate(CoreText.CT_ChangePassword_PasswordsDontMatch_Error, RepeatNewPassword, NewPassword);
            // A null validator result counts as no verdict: the state becomes Neutral and the
            // error empty, which keeps submission blocked because it needs Correct.
            RepeatNewPasswordState = validationResult?.State ?? VisualStateEnum.Neutral;
            RepeatNewPasswordError = validationResult?.ErrorMessage ?? string.Empty;
        }

        /// <summary>
        /// Checks the typed current password against the password stored on the current user, using
        /// the same validator and the same null handling as the repeat field.
        /// </summary>
        void ValidateCurrentPasswordTask()
        {
            var user = _appValues.CurrentUser;
            var validationResult = _valuesMatchValidator.Validate(CoreText.CT_ChangePassword_WrongPassword_Error, CurrentPassword,user.Password);
            CurrentPasswordState = validationResult?.State ?? VisualStateEnum.Neutral;
            CurrentPasswordError = validationResult?.ErrorMessage ?? string.Empty;
        }

        public ChangePasswordViewModel(IMvxNavigationService navigationService,
                                       IAlertService alertService,
                                       IAnalyticsService analyticsService,
                                       IConnectivity connectivity,
                                       IAccountService accountService,
                                       IEmailValidator emailValidator,
                                       IPasswordValidator passwordValidator,
                                       IPasswordStrengthCalculator passwordStrengthCalculator,
                                       IValuesMatchValidator valuesMatchValidator,
                                       IAppValues appValues,
                                       IUserService userService,
                                       IMvxMessenger messenger) : base(navigationService,
                                                                           alertService,
                                                                           analyticsService,
                                                                           messenger)
        {
            _connectivity = connectivity;
            _valuesMatchValidator = valuesMatchValidator;
            _userService = userService;
            _passwordValidator = passwordValidator;
            _accountService = accountService;
            _appValues = appValues;
            _passwordStrengthCalculator = passwordStrengthCalculator;
            _alertService = alertService;
        }

        public bool CanShowButton
        {
            get { return GetCanShowButton(); }
        }

        /// <summary>
        /// All three conditions must hold together. For example, current Correct, repeat Correct
        /// and strength Medium gives true, while the same states with strength Weak, None or
        /// DontMeetMinimumCriteria give false. For the new password only PasswordStrength is read,
        /// not NewPasswordState.
        /// </summary>
        protected bool GetCanShowButton()
        {
            var newPasswordStrengtValid = PasswordStrength == PasswordStrengthEnum.Medium ||
                                          PasswordStrength == PasswordStrengthEnum.Strong;
            
            return CurrentPasswordState == VisualStateEnum.Correct
                && RepeatNewPasswordState == VisualStateEnum.Correct
                && newPasswordStrengtValid;
        }

        private string _newPassword;
        /// <summary>
        /// Storing the value raises a NewPassword change, and the RaisePropertyChanged override
        /// recomputes PasswordStrength from it. The validate command that follows then maps that
        /// fresh strength to NewPasswordState, so reversing the two steps would validate against
        /// the previous strength.
        /// </summary>
        public string NewPassword
        {
            get { return _newPassword; }
            set
            {
                SetProperty(ref _newPassword, value);
                ValidateNewPasswordCommand.Execute();
            }
        }

        private VisualStateEnum _newPasswordState;
        /// <summary>
        /// Writes the backing field directly rather than through SetProperty, so the notifications
        /// are raised on every set, even when the value is unchanged. A Wrong state selects the
        /// ErrorsAndWarnings colour for the description; any other state selects CBDarkBlue.
        /// </summary>
        private void SetNewPasswordState(VisualStateEnum value)
        {
            _newPasswordState = value;

            if(NewPasswordState == VisualStateEnum.Wrong)
            {
                NewPasswordDescriptionColor = Colors.ErrorsAndWarnings;
            }
            else
            {
                NewPasswordDescriptionColor = Colors.CBDarkBlue;
            }

            RaisePropertyChanged(() => NewPasswordState);
            // CanShowButton has no backing field, so it is raised here after each state change to
            // make bound views read it again.
            RaisePropertyChanged(() => CanShowButton);

        }
        public VisualStateEnum NewPasswordState
        {
             get { return _newPasswordState; }
             set { SetNewPasswordState(value); }
        }

        string _newPasswordError;
        public string NewPasswordError
        {
            get { return _newPasswordError; }
            set { SetProperty(ref _newPasswordError, value); }
        }

        Color _newPasswordDescriptionColor;
        public Color NewPasswordDescriptionColor
        {
            get { return _newPasswordDescriptionColor; }
            set { SetProperty(ref _newPasswordDescriptionColor, value); }
        }

        private string _repeatNewPassword;
        /// <summary>
        /// Revalidated on every edit of this field. The RaisePropertyChanged override also
        /// revalidates it when NewPassword changes, so editing either field keeps the match state
        /// current.
        /// </summary>
        public string RepeatNewPassword
        {
            get { return _repeatNewPassword; }
            set
            {
                SetProperty(ref _repeatNewPassword, value);
                ValidateRepeatPasswordCommand.Execute();
            }
        }

        private VisualStateEnum _repeatNewPasswordState;
        private void SetRepeatNewPasswordState(VisualStateEnum value)
        {
            _repeatNewPasswordState = value;
            RepeatNewPasswordDescriptionColor = Colors.ErrorsAndWarnings;
            RaisePropertyChanged(() => RepeatNewPasswordState);
            RaisePropertyChanged(() => CanShowButton);
        }
        public VisualStateEnum RepeatNewPasswordState
        {
            get { return _repeatNewPasswordState; }
            set { SetRepeatNewPasswordState(value); }
        }

        string _repeatNewPasswordError;
        public string RepeatNewPasswordError
        {
            get { return _repeatNewPasswordError; }
            set { SetProperty(ref _repeatNewPasswordError, value); }
        }

        Color _repeatNewPasswordDescriptionColor;
        public Color RepeatNewPasswordDescriptionColor
        {
            get { return _repeatNewPasswordDescriptionColor; }
            set { SetProperty(ref _repeatNewPasswordDescriptionColor, value); }
        }

        private string _currentPassword;
        public string CurrentPassword
        {
            get { return _currentPassword; }
            set
            {
                SetProperty(ref _currentPassword, value);
                ValidateCurrentPasswordCommand.Execute();
            }
        }

        private VisualStateEnum _currentPasswordState;
        private void SetCurrentPasswordState(VisualStateEnum value)
        {
            _currentPasswordState = value;
            CurrentPasswordDescriptionColor = Colors.ErrorsAndWarnings;
            RaisePropertyChanged(() => CurrentPasswordState);
            RaisePropertyChanged(() => CanShowButton);
        }

        public VisualStateEnum CurrentPasswordState
        {
            get { return _currentPasswordState; }
            set { SetCurrentPasswordState(value); }
        }

        string _currentPasswordError;
        public string CurrentPasswordError
        {
            get { return _currentPasswordError; }
            set { SetProperty(ref _currentPasswordError, value); }
        }

        Color _currentPasswordDescriptionColor;
        public Color CurrentPasswordDescriptionColor
        {
            get { return _currentPasswordDescriptionColor; }
            set { SetProperty(ref _currentPasswordDescriptionColor, value); }
        }

        PasswordStrengthEnum _passwordStrength;
        /// <summary>
        /// Assigned from the strength calculator whenever NewPassword changes and forced to Weak
        /// when a breach is found; GetCanShowButton reads it directly.
        /// </summary>
        public PasswordStrengthEnum PasswordStrength
        {
            get { return _passwordStrength; }
            set
            {
                SetProperty(ref _passwordStrength, value);
                RaisePropertyChanged(() => PasswordStrength);
            }
        }

        /// <summary>
        /// Each of these properties builds a new command object every time it is read, so the
        /// setters above call Execute on a fresh instance each time.
        /// </summary>
        public IMvxAsyncCommand ShowPasswordTipsModalCommand => new MvxAsyncCommand(ShowPasswordTipsModalTask);
        public IMvxCommand ValidateCurrentPasswordCommand => new MvxCommand(ValidateCurrentPasswordTask);
        public IMvxCommand ValidateNewPasswordCommand => new MvxCommand(ValidateNewPasswordTask);
        public IMvxCommand ValidateRepeatPasswordCommand => new MvxCommand(ValidateRepeatPasswordTask);
        public IMvxAsyncCommand ChangePasswordCommand => new MvxAsyncCommand(ChangePasswordTaskAsync);
        public IMvxCommand SignOutCommand => new MvxAsyncCommand(SignOutTask);

        public string ChangePasswordTitle =>CoreText.CT_ChangePassword_Title;
        public string StrongPasswordTipButtonText => CoreText.CT_ChangePassword_Tips;
        public string NewPasswordPlaceholder => CoreText.CT_ChangePassword_NewPassword_Label;
        public string RepeatNewPasswordPlaceholder => CoreText.CT_ChangePassword_RepeatNewPassword_Label;
        public string CurrentPasswordPlaceholder => CoreText.CT_ChangePassword_CurrentPassword_Label;
        public string SubmitChangeButton => CoreText.CT_ChangePassword_Save_Button;
        public Color TitleColor => Colors.TitleColor;

        /// <summary>
        /// When the screen comes from startup, the advice alert is shown before the base handling
        /// runs. The alert is not awaited, so the base call does not wait for the user to dismiss
        /// it.
        /// </summary>
        public override void ViewAppeared()
        {
            if (FromStartup)
            {
                _alertService.Show(CoreText.CT_ChangePassword_Advice, 
                                   CoreText.CT_ChangePassword_Advice_2,
                                   CoreText.CT_ChangePassword_Update,
                                   string.Empty,
                                   false,
                                   false);  
            }

            base.ViewAppeared();
        }


        /// <summary>
        /// Sets the title and starts the new-password description in CBDarkBlue, the same colour
        /// used for any state other than Wrong.
        /// </summary>
        public override Task Initialize()
        {
            Title = CoreText.CT_Menu_MyAccount_Password;
            NewPasswordDescriptionColor = Colors.CBDarkBlue;
            return base.Initialize();
        }

        /// <summary>
        /// When the screen is opened from startup, the flag is set for ViewAppeared, and the
        /// current user's PasswordBreached is set to 1 and saved through the user service.
        /// </summary>
        public async void Prepare(ChangePasswordParameter parameters)
        {
            var user = _appValues.CurrentUser;

            if(parameters.FromStartup)
            {
                FromStartup = true;
                user.PasswordBreached = 1;
                _userService.UpdateUser(user);
            }
        }

        /// <summary>
        /// Handles change notifications by property name. A NewPassword change recomputes
        /// PasswordStrength and, if the repeat field already has text, checks the match again; for
        /// example, a repeat that matched becomes a mismatch after the new password is edited.
        /// Every notification still goes on to the base method.
        /// </summary>
        public override Task RaisePropertyChanged([CallerMemberName] string whichProperty = "")
        {

            if(whichProperty == nameof(NewPassword))
            {
                PasswordStrength = _passwordStrengthCalculator.GetPasswordStrength(NewPassword);    
                if (!string.IsNullOrEmpty(RepeatNewPassword))
                {
                    ValidateRepeatPasswordTask();
                }
            }

            return base.RaisePropertyChanged(whichProperty);
        }
    }

}
