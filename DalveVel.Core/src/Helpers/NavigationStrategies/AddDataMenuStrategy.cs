/*
 * Menu action for entering last-period data. It is allowed only when there is no active or current
 * cycle, or when the current cycle still starts on the default start date. When run, it opens the
 * last-period screen, pre-filled from any current cycle. If that screen returns true and the cycle
 * has no length, it continues to the cycle-length screen.
 */
using System;
using System.Threading.Tasks;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Core.ViewModels.Menu;
using DalveVel.Core.ViewModels.Parameters;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace DalveVel.Core.Helpers.NavigationStrategies
{
    public class AddDataMenuStrategy : MenuStrategy
    {
        private readonly IAlgoService _algoService;
        public override bool CanExecute
        {
            get
            {
                var allActiveCycles = _algoService.GetAllActiveCycles().Count;
                var currentCycle = _algoService.GetCurrentCycle();
                if (allActiveCycles == 0 || currentCycle == null)
                    return true;
                // Only the date parts are compared, so a cycle left on the default start counts as
                // not yet entered; any other start date blocks the action.
                return currentCycle.StartDate.Date.IsSameDay(AlgorithmConstants.DEFAULT_START_DATE);
            }
        }

        public AddDataMenuStrategy(IMvxNavigationService navigationService, IAlgoService algoService) : base(navigationService)
        {
            _algoService = algoService;
        }
        protected override async Task ExecuteTask()
        {
            // The guard is checked again here because the property reads the cycle state afresh on
            // every access.
            if (!CanExecute)
                return;
            var currentCycle = _algoService.GetCurrentCycle();
            // Both screens get this same bundle, which asks to hide the bottom bar.
            var presentationBundle = new MvxBundle(new System.Collections.Generic.Dictionary<string, string> { { "HideBottomBar", "true" } });
            LastPeriodParameters lastPeriodParameters = null;

            if (currentCycle != null)
            {
                lastPeriodParameters = new LastPeriodParameters
                {
                    FromHome = true,
                    FromMenu= false,
                    StartDate = currentCycle.StartDate.DateTime,
                    Days = currentCycle.CycleLength
                };
            }
            // Navigation that returns a result and takes a bundle needs the custom service; if the
            // injected service is not one, the action does nothing.
            var customNavigationService = NavigationService as ICustomNavigationService;
            if (customNavigationService == null)
                return;
            if (await customNavigationService.Navigate<MenuLastPeriodViewModel, LastPeriodParameters, bool>(lastPeriodParameters, presentationBundle))
            {
                // A null cycle or a length of 0 both mean that no cycle length is known yet.
                if (currentCycle == null || currentCycle.CycleLength == 0)
                {
                    await NavigationService.Navigate<MenuProfileCycleLengthViewModel>(presentationBundle, default);
                }
            }
        }
    }
}
