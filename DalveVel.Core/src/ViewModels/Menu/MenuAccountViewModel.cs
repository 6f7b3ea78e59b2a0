/*
 * Account section of the menu. Commands lead to the change-email, change-password and
 * delete-account screens, and sign-out logs the user out and returns to the welcome screen. Each
 * command is created on first read and cached in its field, so bindings reuse one instance. The
 * displayed email is resolved from the IoC container at read time rather than injected.
 */
using System.Drawing;
using System.Threading.Tasks;
using DalveVel.Core.Localisation;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.Services.API;
using DalveVel.Core.Styling;
using DalveVel.Core.Services.Notifications;
using DalveVel.Core.ViewModels.Menu;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.ServiceKit;

namespace DalveVel.Core.ViewModels.Menu
{
    public class MenuAccountViewModel : BaseViewModel
    {
        private readonly IUserService _userService;

        public MenuAccountViewModel(IMvxNavigationService navigationService, IAlertService alertService,
            IAnalyticsService analyticsService, IUserService userService, IMvxMessenger messenger) : base(navigationService,
            alertService, analyticsService, messenger)
        {
            this._userService = userService;
        }

        #region commands

        private IMvxAsyncCommand _showEmailCommand;
        /// <summary>
        /// ??= builds the command only on the first read; later reads return the stored instance.
        /// </summary>
        public IMvxAsyncCommand ShowEmailCommand => _showEmailCommand ??= new MvxAsyncCommand(ShowEmailTask);

        private IMvxAsyncCommand _showPasswordCommand;
        public IMvxAsyncCommand ShowPasswordCommand => _showPasswordCommand ??= new MvxAsyncCommand(ShowPasswordTask);

        private IMvxAsyncCommand _signOutCommand;
        public IMvxAsyncCommand SignOutCommand => _signOutCommand ??= new MvxAsyncCommand(SignOutTask);

        private IMvxAsyncCommand _deleteAccountCommand;
        public IMvxAsyncCommand DeleteAccountCommand => _deleteAccountCommand ??= new MvxAsyncCommand(DeleteAccountTask);

        private Task ShowEmailTask()
        {
            return NavigationService.Navigate<ChangeEmailViewModel>();
        }

        private Task ShowPasswordTask()
        {
            return NavigationService.Navigate<ChangePasswordViewModel>();
        }

        /// <summary>
        /// Logs out through the user service first, then navigates to the welcome screen.
        /// </summary>
        private Task SignOutTask()
        {
            _userService.Logout();
            return NavigationService.Navigate<WelcomeViewModel>();
        }

        private Task DeleteAccountTask()
        {
            return NavigationService.Navigate<DeleteAccountViewModel>();
        }
        
        #endregion

        #region labels

        public string EmailTextView => CoreText.CT_Menu_MyAccount_Email;
        public string PasswordTextView => CoreText.CT_Menu_MyAccount_Password;
        public string SignOutButton => CoreText.CT_Menu_MyAccount_SignOut;
        /// <summary>
        /// Resolved from the container on every read and dereferences CurrentUser, so a user must
        /// be signed in when the view binds this.
        /// </summary>
        public string UserEmail => Mvx.IoCProvider.Resolve<IAppValues>().CurrentUser.EmailAddress;

        #endregion

        #region styling

        public Color ButtonForegroundColor => Colors.CBDarkBlue;

        #endregion

        public override void Prepare()
        {
            base.Prepare();

			Title = CoreText.CT_Menu_MyAccount_Title;
        }
    }
}
