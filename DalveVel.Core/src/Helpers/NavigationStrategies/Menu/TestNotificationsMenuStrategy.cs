/*
 * Menu action that, when run, opens the test reminders settings screen with no parameters,
 * awaiting the navigation inside an expression-bodied async method.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using DalveVel.Core.ViewModels.Settings.TestReminders;

namespace DalveVel.Core.Helpers.NavigationStrategies.Menu
{
    public class TestNotificationsMenuStrategy : MenuStrategy
    {
        public TestNotificationsMenuStrategy(IMvxNavigationService navigationService) : base(navigationService)
        {
        }

        protected override async Task ExecuteTask() =>
            await NavigationService.Navigate<TestRemindersViewModel>();
    }
}
