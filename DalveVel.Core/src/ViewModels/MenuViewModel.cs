/*
 * Supplies the menu's localised labels and navigation commands. Each command wraps a private task
 * that asks the navigation service to open a screen, and every task navigates to MainViewModel
 * whichever entry is chosen. The view model keeps no state of its own: labels come straight from
 * CoreText, and services reach it through BaseViewModel.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ViewModels.Menu;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.Services;

namespace DalveVel.Core.ViewModels
{
    public class MenuViewModel : BaseViewModel
    {
        #region Constructor

        /// <summary>
        /// Hands all services to BaseViewModel; NavigationService, used by the tasks below, is read
        /// from the base.
        /// </summary>
        public MenuViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, IMvxMessenger messenger)
            : base(navigationService, alertService, analyticsService, messenger)
        {
        }

        #endregion

        #region Tasks

        /// <summary>
        /// Each task returns the navigation task itself, so the async command wrapping it awaits
        /// the navigation rather than firing and forgetting it.
        /// </summary>
        private Task ShowMyAccountTask() => NavigationService.Navigate<MainViewModel>();

        private Task ShowMyCycleInformationTask() => NavigationService.Navigate<MainViewModel>();

        private Task ShowTodayTask() => NavigationService.Navigate<MainViewModel>();

        private Task ShowCalendarTask() => NavigationService.Navigate<MainViewModel>();

        private Task ShowCompareTask() => NavigationService.Navigate<MainViewModel>();

        private Task ShowMyHolderTask() => NavigationService.Navigate<MainViewModel>();

        private Task ShowTestNotificationsTask() => NavigationService.Navigate<MainViewModel>();

        private Task ShowContactHelplineTask() => NavigationService.Navigate<MainViewModel>();

        private Task ShowInstructionsTask() => NavigationService.Navigate<MainViewModel>();

        private Task ShowQuestionsAndAnswersTask() => NavigationService.Navigate<MainViewModel>();

        private Task ShowTermsTask() => NavigationService.Navigate<MainViewModel>();

        #endregion

        #region Commands

        /// <summary>
        /// Every read of a command property builds a new MvxAsyncCommand, so state held by one
        /// instance is not shared with the next read.
        /// </summary>
        public IMvxAsyncCommand ShowMyAccountCommand => new MvxAsyncCommand(ShowMyAccountTask);

        public IMvxAsyncCommand ShowMyCycleInformationCommand => new MvxAsyncCommand(ShowMyCycleInformationTask);

        public IMvxAsyncCommand ShowTodayCommand => new MvxAsyncCommand(ShowTodayTask);

        public IMvxAsyncCommand ShowCalendarCommand => new MvxAsyncCommand(ShowCalendarTask);

        public IMvxAsyncCommand ShowCompareCommand => new MvxAsyncCommand(ShowCompareTask);

        public IMvxAsyncCommand ShowMyHolderCommand => new MvxAsyncCommand(ShowMyHolderTask);

        public IMvxAsyncCommand ShowTestNotificationsCommand => new MvxAsyncCommand(ShowTestNotificationsTask);

        public IMvxAsyncCommand ShowContactHelplineCommand => new MvxAsyncCommand(ShowContactHelplineTask);

        public IMvxAsyncCommand ShowQuestionsAndAnswersCommand => new MvxAsyncCommand(ShowQuestionsAndAnswersTask);

        public IMvxAsyncCommand ShowTermsCommand => new MvxAsyncCommand(ShowTermsTask);

        #endregion

        #region  Properties

        /// <summary>
        /// Each label is fetched from CoreText on every access rather than cached in the view
        /// model.
        /// </summary>
        public string MyAccount => CoreText.CT_Menu_MyAccount;

        public string MyCycleInformation => CoreText.CT_Menu_MyCycle;

        /// <summary>
        /// This header label and UpdateMyAccount below are text only; no command in this class is
        /// paired with them.
        /// </summary>
        public string MyResultsHeader => CoreText.CT_Menu_MyResults;

        public string Today => CoreText.CT_Menu_Today;

        public string Calendar => CoreText.CT_Menu_Calendar;

        public string Compare => CoreText.CT_Menu_Compare;

        public string MyHolder => CoreText.CT_Menu_MyHolder;

        public string TestNotifications => CoreText.CT_Menu_TestNotifications;

        public string ContactHelpline => CoreText.CT_Menu_ContactHelpline;

        public string Instructions => CoreText.CT_Menu_Instructions;

        public string QuestionsAndAnswers => CoreText.CT_Menu_QandA;

        public string Terms => CoreText.CT_Menu_Terms;

        public string UpdateMyAccount => CoreText.CT_Menu_UpdateAccount;


        #endregion
    }
}
