/*
 * Menu action that opens the results screen with no parameters; the compare-results and
 * today-results actions open the same screen.
 */
using System;
using System.Threading.Tasks;
using DalveVel.Core.ViewModels.Home;
using MvvmCross.Navigation;

namespace DalveVel.Core.Helpers.NavigationStrategies.Menu
{
    public class CalendarResultsMenuStrategy : MenuStrategy
    {
        public CalendarResultsMenuStrategy(IMvxNavigationService navigationService) : base(navigationService)
        {
        }

        protected override async Task ExecuteTask()
        {
            await NavigationService.Navigate<MyResultsViewModel>();
        }
    }
}
