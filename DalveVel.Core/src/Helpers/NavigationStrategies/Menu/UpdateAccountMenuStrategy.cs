/*
 * Menu action that runs a cloud data sync, broadcasts the sync result to subscribers through the
 * messenger, and shows an error alert only when the sync reports an error.
 */
using System;
using System.Threading.Tasks;
using DalveVel.Core.Localisation;
using DalveVel.Core.Messages;
using DalveVel.Core.Services;
using DalveVel.Core.Services.API;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Helpers.NavigationStrategies.Menu
{
    public class UpdateAccountMenuStrategy : MenuStrategy
    {
        private readonly IDataSyncService _dataSyncService;
        private readonly IMvxMessenger _messenger;
        private readonly IAlertService _alertService;
        public UpdateAccountMenuStrategy(IMvxNavigationService navigationService, IDataSyncService dataSyncService, IMvxMessenger messenger, IAlertService alertService) : base(navigationService)
        {
            _dataSyncService = dataSyncService;
            _messenger = messenger;
            _alertService = alertService;
        }

        protected override async Task ExecuteTask()
        {
            var result = await _dataSyncService.SyncDataWithCloudAsync(false);
            // The result is published before any alert is shown, so listeners hear about every
            // outcome, errors included.
            _messenger.Publish(new DataSyncRunMessage(result));
            // Any result other than Error ends the action silently after the publish.
            if (result == DataSyncResult.Error)
                await _alertService.ShowError(CoreText.CT_Alert_ServiceCall_Error_Caption, CoreText.CT_Alert_ServiceCall_Error_Title).ConfigureAwait(false);
        }
    }
}
