/*
 * Menu action that opens the account menu screen, returning the navigation task directly instead
 * of awaiting it inside an async method.
 */
using System.Threading.Tasks;
using DalveVel.Core.ViewModels.Menu;
using MvvmCross.Navigation;

namespace DalveVel.Core.Helpers.NavigationStrategies.Menu
{
    public class MyAccountMenuStrategy : MenuStrategy
    {
        public MyAccountMenuStrategy(IMvxNavigationService navigationService) : base(navigationService)
        {
        }

        protected override Task ExecuteTask() =>
            NavigationService.Navigate<MenuAccountViewModel>();
    }
}
