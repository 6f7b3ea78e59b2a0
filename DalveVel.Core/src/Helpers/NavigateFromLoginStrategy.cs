using System.Threading.Tasks;
using DalveVel.Core.Models;
using DalveVel.Core.Services.API;
using DalveVel.Core.ViewModels;
using DalveVel.Core.ViewModels.Disclaimer;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Core.ViewModels.Parameters;
using DalveVel.Core.ViewModels.Profile;
using MvvmCross.Navigation;

namespace DalveVel.Core.Helpers
{
    /// <summary>
    /// Opens the screen a signed-in user goes on to: a breached password must be changed first,
    /// then a holder must be set up, then the profile (disclaimer, last period, cycle length), and
    /// with all of that done the home screen.
    /// </summary>
    public class NavigateFromLoginStrategy : INavigationStrategy
    {
        protected readonly IMvxNavigationService NavigationService;
        protected readonly IUserService UserService;

        public NavigateFromLoginStrategy(IMvxNavigationService navigationService, IUserService userService)
        {
            NavigationService = navigationService;
            UserService = userService;
        }

        public virtual Task Execute()
        {
            if (UserService.UserPasswordBreached())
                return NavigationService.Navigate<ChangePasswordViewModel, ChangePasswordParameter>(new ChangePasswordParameter { FromStartup = true });

            if (!UserService.ReaderIsSetup())
                return NavigationService.Navigate<SetupReaderViewModel>();

            switch (UserService.ProfileSetupStatus())
            {
                case ProfileSetupStatusEnum.Undefined:
                    return NavigationService.Navigate<DisclaimerViewModel>();
                case ProfileSetupStatusEnum.LastPeriod:
                    return NavigationService.Navigate<LastPeriodViewModel, NavigationParameters>(new NavigationParameters());
                case ProfileSetupStatusEnum.CycleLength:
                    return NavigationService.Navigate<ProfileCycleLengthViewModel, NavigationParameters>(new NavigationParameters());
                default:
                    return NavigationService.Navigate<RootViewModel>();
            }
        }
    }
}
