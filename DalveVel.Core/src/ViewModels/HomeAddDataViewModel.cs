/*
 * Specialises AddDataViewModel for the home flow without adding behaviour of its own. The
 * constructor hands every dependency to the base in the same order, and preparation only
 * delegates, so all data-entry logic lives in the base class.
 */
using DalveVel.Core.ViewModels;
using DalveVel.Core.ViewModels.Parameters;
using DalveVel.Core.Models;
using DalveVel.Core.Helpers;
using DalveVel.Core.Services;
using MvvmCross.Navigation;
using DalveVel.Core.Services.API;
using DalveVel.Core.Helpers.Validators;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Services.Notifications;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.ServiceKit;
using MvvmCross.Commands;
using DalveVel.Core.Localisation;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.Services.Database.Models;

namespace DalveVel.Core.ViewModels
{
    public class HomeAddDataViewModel : AddDataViewModel
    {
		/// <summary>
		/// The body is empty; the subclass keeps no fields, and the base receives every service
		/// unchanged.
		/// </summary>
		public HomeAddDataViewModel(IMvxNavigationService navigationService, IAlertService alertService,
		                            IAnalyticsService analyticsService,
		                            IAlgoService algorithmService,
		                            IAppValues appValues, IMvxMessenger messenger, ICalendarHandler calendarHandler, INotificationService notificationService, IDataSyncService dataSyncService, IBluetoothConnectionManager bluetoothConnectionManager
                                    ) 
		    : base(navigationService, alertService, analyticsService, algorithmService, appValues, messenger, calendarHandler, notificationService, dataSyncService, bluetoothConnectionManager)
        {

        }

        /// <summary>
        /// Delegates straight to the base, so navigation parameters are handled exactly as they are
        /// in AddDataViewModel.
        /// </summary>
        public override void Prepare(NavigationParameters parameter)
        {            
            base.Prepare(parameter);
        }
    }
}
