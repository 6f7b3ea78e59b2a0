using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Messages;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Mvvm.Interfaces;
using DalveVel.Core.Services;
using DalveVel.Core.Services.API;
using DalveVel.Core.ViewModels.Menu;
using DalveVel.Core.ViewModels.Parameters;
using DalveVel.Core.ViewModels.Disclaimer;

namespace DalveVel.Core.ViewModels
{
    /// <summary>
    /// Final step of reader setup. It syncs with the cloud each time the view appears and then
    /// returns to My Holder or moves on to the disclaimer.
    /// </summary>
    public class SetupReaderCompleteViewModel : BaseViewModel<NavigationParameters>, INavigationParameters
    {
        private readonly IDataSyncService _dataSyncService;
        private readonly IMvxMessenger _messenger;
        
        /// <summary>
        /// Constructor for the Setup Reader Complete ViewModel
        /// </summary>
        public SetupReaderCompleteViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, IDataSyncService dataSyncService, IMvxMessenger messenger) : base(navigationService, alertService, analyticsService, messenger)
        {
            _dataSyncService = dataSyncService;
            _messenger = messenger;
        }

        #region IAccountSetup ViewModel properties

        //Holds the Navigation Parameters
        public NavigationParameters NavigationParameters { get; set; }
        
        #endregion

        #region SetupReader ViewModel commands

        public IMvxAsyncCommand CompletedCommand => new MvxAsyncCommand(CompletedTask);

        #endregion

        #region Localisation

        public string CompleteTitle => CoreText.CT_SetupComplete_Title;
        
        public string CompleteCaption => CoreText.CT_SetupComplete_Caption;

        public string CompletedButton => CoreText.CT_SetupComplete_Button;
        
        #endregion
        
        #region Local Methods

        /// <summary>
        /// NavigationParameters must be set, from Prepare or from the bundle, before this runs,
        /// otherwise reading FromMenu throws.
        /// </summary>
        private Task CompletedTask()
        {
            //Check if this has been called from the menu
            if (NavigationParameters.FromMenu)
            {
                //Navigate to the My holder viewmodel
                if (NavigationService is ICustomNavigationService serv)
                {
                    // Make sure when on Android that we close the Identify Holder view since we don't view this view in back flow - HDB-3219
                    _messenger.Publish(new AndroidCloseIdentifyHolderMessage(this));

                    // Closes back to the existing My Holder screen instead of pushing a new one,
                    // so the pairing screens leave the back stack.
                    return serv.CloseTo<MyHolderViewModel>(this);
                }

                // When the navigation service lacks CloseTo, nothing happens and the command
                // completes at once.
                return Task.FromResult(0);
            }
            else
            {
                //Navigate to the Disclaimer viewmodel
                return NavigationService.Navigate<DisclaimerViewModel>();
            }
        }

        #endregion

        #region Lifecycle management

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            //Save the current setup navigation parameters to the bundle
            this.SaveNavigationParametersToBundle(bundle);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            //Reload the setup navigation parameters back our of the bundle
            NavigationParameters = this.ReloadNavigationParametersFromBundle(state);
        }

        public override async Task Initialize()
        {
            //Make sure all the base initialization goes on
            await base.Initialize();
        }

        public override void Prepare(NavigationParameters parameter)
        {
            //Assign the navigation parameters to the viewmodel
            NavigationParameters = parameter;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Not awaited, so the view appears without waiting for the sync to finish.
            DataSync();

        }

        /// <summary>
        /// async void lets ViewAppearing start the sync without waiting on it. An exception here
        /// cannot be caught by the caller, and the result reaches listeners only through the
        /// published DataSyncRunMessage.
        /// </summary>
        private async void DataSync()
        {
            var syncResult = await _dataSyncService.SyncDataWithCloudAsync(false);
            _messenger.Publish(new DataSyncRunMessage(syncResult));
        }

        #endregion
    }
}
