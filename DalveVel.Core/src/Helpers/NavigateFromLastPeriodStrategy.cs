using System.Threading.Tasks;
using DalveVel.Core.ViewModels.Menu;
using DalveVel.Core.ViewModels.Parameters;
using DalveVel.Core.ViewModels.Profile;
using MvvmCross.Navigation;

namespace DalveVel.Core.Helpers
{
    /// <summary>
    /// After the last period is saved: in the first setup the cycle length comes next; the menu
    /// variant closes instead, through ExecuteTask, which platforms may override.
    /// </summary>
    public class NavigateFromLastPeriodStrategy : INavigationStrategy<LastPeriodViewModel>
    {
        protected readonly IMvxNavigationService NavigationService;

        public NavigateFromLastPeriodStrategy(IMvxNavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        public Task Execute() => Task.FromResult(0);

        public Task Execute(LastPeriodViewModel parameters)
        {
            if (parameters is MenuLastPeriodViewModel)
                return ExecuteTask(parameters);

            return NavigationService.Navigate<ProfileCycleLengthViewModel, NavigationParameters>(parameters.NavigationParameters);
        }

        /// <summary>
        /// Hands true back to the screen that opened the menu variant.
        /// </summary>
        protected virtual Task ExecuteTask(LastPeriodViewModel parameters)
        {
            return NavigationService.Close((MenuLastPeriodViewModel)parameters, true);
        }
    }
}
