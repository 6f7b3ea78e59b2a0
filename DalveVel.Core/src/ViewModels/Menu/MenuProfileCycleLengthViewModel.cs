/*
 * Cycle-length profile screen opened from the menu. It matches ProfileCycleLengthViewModel except
 * that it marks the navigation parameters as coming from the menu before the base initialises.
 */
using DalveVel.Core.Services;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.ViewModels.Profile;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using System.Threading.Tasks;

namespace DalveVel.Core.ViewModels.Menu
{
    public class MenuProfileCycleLengthViewModel : ProfileCycleLengthViewModel
	{
        public MenuProfileCycleLengthViewModel(
            IMvxNavigationService navigationService, 
            IAlertService alertService,
            IAnalyticsService analyticsService,
            IProfileService profileService,
            IAlgoService algoService,
            IDataSyncService dataSyncService, IMvxMessenger messenger)
            : base(navigationService, alertService, analyticsService, profileService, algoService, dataSyncService, messenger)
		{
		}

        public override Task Initialize()
        {
            // Runs before base.Initialize so the base sees the flag. NavigationParameters must
            // already be non-null here.
            NavigationParameters.FromMenu = true;
            return base.Initialize();
        }
    }
}
