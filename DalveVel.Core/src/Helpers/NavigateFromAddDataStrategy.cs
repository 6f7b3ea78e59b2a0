using System.Threading.Tasks;
using DalveVel.Core.ViewModels;
using MvvmCross.Navigation;

namespace DalveVel.Core.Helpers
{
    /// <summary>
    /// Leaves the add-data screen after its cycle was deleted; how it closes is up to the platform.
    /// </summary>
    public abstract class NavigateFromAddDataStrategy : INavigationStrategy<AddDataViewModel>
    {
        protected readonly IMvxNavigationService NavigationService;

        protected NavigateFromAddDataStrategy(IMvxNavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        public Task Execute() => ExecuteTask(null);

        public Task Execute(AddDataViewModel parameters) => ExecuteTask(parameters);

        protected abstract Task ExecuteTask(AddDataViewModel parameters);
    }
}
