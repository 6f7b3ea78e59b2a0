using System.Threading.Tasks;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Database.Native_App;
using DalveVel.Core.ViewModels;
using DalveVel.Core.ViewModels.Welcome;
using MvvmCross.Navigation;

namespace DalveVel.Core.Helpers
{
    /// <summary>
    /// Picks the first screen. A rooted phone is closed down; a database left by the old app is
    /// upgraded first; nobody signed in goes to the welcome screen; a signed-in user goes on as
    /// after signing in.
    /// </summary>
    public class NavigationStartStrategy : NavigateFromLoginStrategy
    {
        private readonly IRootDetectionService _rootDetectionService;
        private readonly IXamarinUpgradeService _upgradeService;

        public NavigationStartStrategy(IMvxNavigationService navigationService, IUserService userService,
            IRootDetectionService rootDetectionService, IXamarinUpgradeService upgradeService)
            : base(navigationService, userService)
        {
            _rootDetectionService = rootDetectionService;
            _upgradeService = upgradeService;
        }

        public override async Task Execute()
        {
            if (await _rootDetectionService.KillIfRooted())
                return;

            if (_upgradeService.IsUpgradeRequired)
            {
                await NavigationService.Navigate<UpgradeViewModel>();
                return;
            }

            if (!UserService.UserLoggedIn())
            {
                await NavigationService.Navigate<WelcomeViewModel>();
                return;
            }

            await base.Execute();
        }
    }
}
