using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.Services;
using DalveVel.Core.ViewModels.Menu;
using MvvmCross.Localization;

namespace DalveVel.Core.ViewModels.Home
{
    /// <summary>
    /// Android root that holds the results and main menu view models for its tabs.
    /// </summary>
    public class AndroidRootViewModel : RootViewModel
    {
        public AndroidRootViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, IMvxMessenger messenger) : base(navigationService, alertService, analyticsService, messenger)
        {
            // These are resolved from the container instead of being opened by navigation, so
            // Prepare has to be called here by hand.
            MyResultsViewModel = Mvx.IoCProvider.Resolve<MyResultsViewModel>();
            MainMenuViewModel = Mvx.IoCProvider.Resolve<MainMenuViewModel>();
            MyResultsViewModel.Prepare();
            MainMenuViewModel.Prepare();
        }

        public MyResultsViewModel MyResultsViewModel { get; }
        public MainMenuViewModel MainMenuViewModel { get; }

        /// <summary>
        /// The children are already resolved and prepared above, and RootView shows them itself,
        /// so there is nothing left to open.
        /// </summary>
        protected override Task ShowInitialViewModelsTask() => Task.FromResult(0);
    }
}
