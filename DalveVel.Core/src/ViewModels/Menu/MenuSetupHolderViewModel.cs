/*
 * Reader-setup screen opened from the menu. It behaves like SetupReaderViewModel except that it
 * flags the navigation parameters as coming from the menu before the base initialises.
 */
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.Services.Notifications;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.ViewModels.Menu
{
	public class MenuSetupHolderViewModel : SetupReaderViewModel
	{
        public MenuSetupHolderViewModel(IMvxNavigationService navigationService, IAlertService alertService,
            IAnalyticsService analyticsService,
            IWebLauncher webLauncher, IAppValues appValues,
            IPermissions permissions, IMvxMessenger messenger,
            IBluetoothConnectionManager bluetoothConnectionManager) : base(navigationService, alertService, analyticsService,
            webLauncher, appValues, permissions, messenger, bluetoothConnectionManager)
		{
		}

		public override Task Initialize()
		{
			// Set ahead of base.Initialize so the base logic sees it. NavigationParameters must be
			// non-null when Initialize runs.
			NavigationParameters.FromMenu = true;
			return base.Initialize();
		}
	}
}
