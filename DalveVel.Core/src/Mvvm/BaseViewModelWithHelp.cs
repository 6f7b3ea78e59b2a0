/*
 * Base view model that adds a web launcher to the shared services, so any derived screen can open
 * the contact helpline. The generic variant keeps the same constructor chain and adds an abstract
 * Prepare for navigation parameters.
 */
using DalveVel.Core.Helpers;
using DalveVel.Core.Services;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace DalveVel.Core.Mvvm
{
    public class BaseViewModelWithHelp : BaseViewModel
    {
        protected IWebLauncher WebLauncher;

        /// <summary>
        /// Forwards the four shared services to BaseViewModel and keeps only the web launcher here.
        /// </summary>
        public BaseViewModelWithHelp(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, IWebLauncher webLauncher, IMvxMessenger messenger)
            :base(navigationService, alertService, analyticsService, messenger)
        {
            WebLauncher = webLauncher;
        }

        /// <summary>
        /// Delegates entirely to the injected launcher.
        /// </summary>
        public void ShowContactHelpline() => WebLauncher.ShowContactHelpline();
    }

    public abstract class BaseViewModelWithHelp<TParameter> : BaseViewModelWithHelp,IMvxViewModel<TParameter>
    {
        protected BaseViewModelWithHelp(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, IWebLauncher webLauncher, IMvxMessenger messenger)
            : base(navigationService, alertService, analyticsService, webLauncher, messenger)
        {
        }

        public abstract void Prepare(TParameter parameter);
    }
}
