/*
 * On Android, leaving the last-period screen closes that view model instead of navigating to
 * another screen, then reports completion at once.
 */
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.ViewModels;
using MvvmCross.Navigation;

namespace DalveVel.Android.Helpers
{
    public class AndroidNavigateFromLastPeriodStrategy : NavigateFromLastPeriodStrategy
    {
        public AndroidNavigateFromLastPeriodStrategy(IMvxNavigationService navigationService) : base(navigationService)
        {
        }

        protected override Task ExecuteTask(Core.ViewModels.Profile.LastPeriodViewModel parameters)
        {
            parameters.Close();
            // Close is not awaited here, so a completed task is returned.
            return Task.FromResult(0);
        }
    }
}
