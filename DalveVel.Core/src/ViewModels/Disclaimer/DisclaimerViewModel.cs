/*
 * Shows the disclaimer screen's localised welcome, disclaimer and button text. When its command
 * runs, it navigates to LastPeriodViewModel and passes along a NavigationParameters object that
 * the constructor creates empty.
 */
using System.Threading.Tasks;
using DalveVel.Core.Services;
using DalveVel.Core.Models;
using DalveVel.Core.Localisation;
using DalveVel.Core.ViewModels.Profile;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Styling;
using DalveVel.Core.ViewModels.Parameters;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.ViewModels.Disclaimer
{
    public class DisclaimerViewModel : BaseViewModel
    {
        protected NavigationParameters NavigationParameters { get; set; }

        /// <summary>
        /// Each read builds a new command that wraps DisclaimerTask.
        /// </summary>
        public IMvxAsyncCommand DisclaimerCommand => new MvxAsyncCommand(DisclaimerTask);

        private Task DisclaimerTask()
        {
            // The current NavigationParameters instance is handed on as it is. A subclass can swap
            // it through the protected setter before the command runs.
            return NavigationService.Navigate<LastPeriodViewModel, NavigationParameters>(NavigationParameters);
        }

        public DisclaimerViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, IMvxMessenger messenger) : base(navigationService, alertService, analyticsService, messenger)
        {
            NavigationParameters = new NavigationParameters();
        }

        public string WelcomeMessage
        {
            get => CoreText.CT_Disclaimer_Welcome_Label;
        }

        public string Disclaimer
        {
            get => CoreText.CT_Disclaimer_Disclaimer_Label;
        }

        public string DisclaimerButton
        {
            get => CoreText.CT_Disclaimer_Button;
        }
    }
}
