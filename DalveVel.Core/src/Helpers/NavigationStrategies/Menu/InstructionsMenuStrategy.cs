/*
 * Menu action that, when run, opens the instructions screen with no parameters, awaiting the
 * navigation inside an expression-bodied async method.
 */
using System;
using System.Threading.Tasks;
using DalveVel.Core.ViewModels.Menu;
using MvvmCross.Navigation;

namespace DalveVel.Core.Helpers.NavigationStrategies.Menu
{
    public class InstructionsMenuStrategy : MenuStrategy
    {
        public InstructionsMenuStrategy(IMvxNavigationService navigationService) : base(navigationService)
        {
        }

        protected override async Task ExecuteTask() =>
            await NavigationService.Navigate<InstructionsViewModel>();
    }
}
