/*
 * Reuses the add-data screen when it is opened from the menu. All dependencies pass straight to
 * AddDataViewModel, and the only change is flagging the navigation parameters as coming from the
 * menu before the base initialises.
 */
using System.Threading.Tasks;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Services.API;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.Services.Notifications;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.ViewModels.Menu
{
    public class MenuAddDataViewModel : AddDataViewModel
    {
        public MenuAddDataViewModel(
            IMvxNavigationService navigationService,
            IAlertService alertService,
            IAnalyticsService analyticsService,
            IAlgoService algorithmService,
            IAppValues appValues,
            IMvxMessenger messenger,
            ICalendarHandler calendarHandler,
            INotificationService notificationService,
            IDataSyncService dataSyncService,
            IBluetoothConnectionManager bluetoothConnectionManager)
            : base(navigationService, alertService, analyticsService, algorithmService, appValues, messenger,
                calendarHandler, notificationService, dataSyncService, bluetoothConnectionManager)
        {
        }

        public override Task Initialize()
        {
            // Set before base.Initialize so the base's initialisation already sees the menu flag.
            // NavigationParameters must be non-null at this point.
            NavigationParameters.FromMenu = true;
            return base.Initialize();
        }
    }
}
