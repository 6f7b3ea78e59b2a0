using System.Threading.Tasks;
using MvvmCross.Navigation;

namespace DalveVel.Core.Helpers
{
    /// <summary>
    /// Base of the menu strategies: a menu item runs Execute, which hands on to the strategy's own
    /// ExecuteTask. An item is enabled unless a strategy overrides CanExecute.
    /// </summary>
    public abstract class MenuStrategy : IMenuStrategy
    {
        protected MenuStrategy(IMvxNavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        protected IMvxNavigationService NavigationService { get; }

        public virtual bool CanExecute => true;

        protected abstract Task ExecuteTask();

        public Task Execute() => ExecuteTask();
    }
}
