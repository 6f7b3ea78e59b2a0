/*
 * Final onboarding screen model. When the done command runs, it syncs data with the cloud,
 * publishes the sync result, updates day records, resets the selected date to today and navigates
 * to the root view. AllDonePending is set true at construction and cleared before the first await,
 * so the sequence runs at most once per instance.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using DalveVel.Core.ViewModels.Home;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Localisation;
using DalveVel.Core.Messages;
using DalveVel.Core.Models;
using MvvmCross.Commands;
using Plugin.Connectivity;
using DalveVel.Core.Services;
using DalveVel.Core.Helpers;
using static DalveVel.Core.Models.Enumerations;
using MvvmCross.Plugin.Messenger;
using DalveVel.Core.Services.API;

namespace DalveVel.Core.ViewModels.Profile
{
    public class AllDoneViewModel : BaseViewModel
    {
        readonly IDataSyncService _dataSyncService;
        readonly IMvxMessenger _messenger;

        bool _allDonePending;

        public async Task GotoHomeScreenTask()
        {
            // The whole sequence runs inside the main-thread callback.
            InvokeOnMainThread(async () =>
            {
                if (AllDonePending)
                {
                    // Cleared before awaiting the sync, so a second tap during the sync finds the
                    // flag false and does nothing.
                    AllDonePending = false;
                    var result = await _dataSyncService.SyncDataWithCloudAsync();
                    _messenger.Publish(new DataSyncRunMessage(result));

                    // Runs after the sync result is published and before the date reset and
                    // navigation.
                    _dataSyncService.UpdateDayRecords();

                    App.SelectedDate = SystemDate.Today;

                    await NavigationService.Navigate<RootViewModel>();
                }
            });
        }

        public AllDoneViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, 
            IDataSyncService dataSyncService, IMvxMessenger messenger) : base(navigationService, alertService, analyticsService, messenger)
        {
            _dataSyncService = dataSyncService;
            _messenger = messenger;
            AllDonePending = true;
        }

        /// <summary>
        /// Each read of this property builds a new command around GotoHomeScreenTask.
        /// </summary>
        public IMvxAsyncCommand GotoHomeScreenCommand => new MvxAsyncCommand(GotoHomeScreenTask);

        public string WelcomeMessage => CoreText.CT_AllDone_Title;
        public string TipTitle => CoreText.CT_AllDone_WelcomeMessage_Label;
        public string TipCaption => CoreText.CT_AllDone_Message_Label;
        public string DoneButton => CoreText.CT_AllDone_Button;

        public bool AllDonePending { get => _allDonePending; set => SetProperty(ref _allDonePending, value); }
    }
}
