/*
 * Drives the reader setup screen, where the user searches over Bluetooth for a nearby holder. The
 * search command first goes through the location-permission helper, which is given
 * SearchForHolderTask as its continuation. That search pauses the connection manager's background
 * task, scans for devices, and passes any it finds to IdentifyHolderViewModel through
 * NavigationParameters. While the view is showing, the view model listens for BluetoothOnMessage,
 * so a search made while Bluetooth was off is repeated once Bluetooth comes on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Messages;
using DalveVel.Core.Mvvm;
using DalveVel.Core.ServiceKit;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.ViewModels.Parameters;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace DalveVel.Core.ViewModels
{
    public class SetupReaderViewModel : BaseBluetoothViewModel, IHolderNavigationParameters
    {
        private readonly IAppValues _appValues;
        private readonly IPermissions _permissions;
        private readonly IMvxMessenger _messenger;
        private readonly IBluetoothConnectionManager _bluetoothConnectionManager;
        private readonly IAnalyticsService _analyticsService;
        private MvxSubscriptionToken _bluetoothOnToken;
        /// <summary>
        /// _hasSearched records that at least one search has run. _bluetoothOn holds the last known
        /// radio state; it is refreshed on each appearance and set by HandleBluetoothOn.
        /// </summary>
        private bool _hasSearched;
        private bool _bluetoothOn;

        private bool _hasDevice;

        public SetupReaderViewModel(IMvxNavigationService navigationService,
                                    IAlertService alertService,
                                    IAnalyticsService analyticsService,
                                    IWebLauncher webLauncher,
                                    IAppValues appValues,
                                    IPermissions permissions,
                                    IMvxMessenger messenger,
                                    IBluetoothConnectionManager bluetoothConnectionManager) : base(navigationService,
                                                                                                   alertService,
                                                                                                   analyticsService,
                                                                                                   webLauncher,
                                                                                                   messenger)
        {
            _permissions = permissions;
            _messenger = messenger;
            _bluetoothConnectionManager = bluetoothConnectionManager;
            _appValues = appValues;
            _analyticsService = analyticsService;

            NavigationParameters = new HolderNavigationParameters();
        }

        /// <summary>
        /// Subscribes on every appearance and keeps the token so that ViewDisappearing removes this
        /// same subscription; the handler runs on the main thread. The radio state is read after
        /// the subscription is in place.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();

            _bluetoothOnToken = _messenger.SubscribeOnMainThread<BluetoothOnMessage>(
                async (BluetoothOnMessage msg) => await HandleBluetoothOn(msg));

            _bluetoothOn = _bluetoothConnectionManager.CheckBlueTooth();
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();

            _messenger.Unsubscribe<BluetoothOnMessage>(_bluetoothOnToken);
        }

        public HolderNavigationParameters NavigationParameters { get; set; }

        public bool HasDevice
        {
            get { return _hasDevice; }
            set { SetProperty(ref _hasDevice, value); }
        }
        public IMvxAsyncCommand SearchForHolderCommand => new MvxAsyncCommand(RunPermissionsTask);
        public string WelcomeMessage => CoreText.CT_SetupReader_Title;
        public string Step1 => CoreText.CT_SetupReader_Step1_Label;
        public string Step2 => CoreText.CT_SetupReader_Step2_Label;
        public string Step3 => CoreText.CT_SetupReader_Step3_Label;
        public string Step4 => CoreText.CT_SetupReader_Step4_Label;
        public string LookForHolder => CoreText.CT_SetupReader_Look_Button;

        /// <summary>
        /// Logs the state, then hands SearchForHolderTask to the permissions helper as a callback
        /// rather than searching directly, so the scan depends on how the location permission
        /// request turns out.
        /// </summary>
        protected virtual async Task RunPermissionsTask()
        {
            _analyticsService.LogDiagnostics("SetupReaderViewModelCommand", new Dictionary<string, string>
            {
                {"State", nameof(RunPermissionsTask)}
            });

            _permissions.LocationPermission(SearchForHolderTask);
        }

        /// <summary>
        /// Marks that a search has happened before scanning, so a later BluetoothOnMessage can
        /// repeat it. A null or empty result only logs NoDevicesFound and leaves the user on this
        /// screen. Otherwise the devices are stored in NavigationParameters before navigating, so
        /// the next screen receives them.
        /// </summary>
        protected virtual async Task SearchForHolderTask()
        {
            _analyticsService.LogDiagnostics("SetupReaderViewModelCommand", new Dictionary<string, string>
            {
                {"State", nameof(SearchForHolderTask)}
            });

            _hasSearched = true;

            _bluetoothConnectionManager.DisableBackgroundTask();

            var discoveredDevices = await _bluetoothConnectionManager
                .SearchForAllDevicesAsync().ConfigureAwait(false);

            if (discoveredDevices != null && discoveredDevices.Any())
            {
                _analyticsService.LogDiagnostics("SetupReaderViewModelCommand", new Dictionary<string, string>
                {
                    {"State", "DevicesFound"}
                });

                NavigationParameters.DiscoveredDevices = discoveredDevices;

                await NavigationService.Navigate<IdentifyHolderViewModel, HolderNavigationParameters>(NavigationParameters);
            }
            else
            {
                _analyticsService.LogDiagnostics("SetupReaderViewModelCommand", new Dictionary<string, string>
                {
                    {"State", "NoDevicesFound"}
                });
            }
        }

        /// <summary>
        /// Repeats the search only when a search has already run and Bluetooth was last seen off.
        /// For example, if the user taps search with Bluetooth off and then switches it on, the
        /// scan runs once more. Setting _bluetoothOn afterwards stops later messages from
        /// triggering it again until the next appearance reads the radio state afresh.
        /// </summary>
        private async Task HandleBluetoothOn(BluetoothOnMessage msg)
        {
            if (_hasSearched && !_bluetoothOn)
            {
                await SearchForHolderTask().ConfigureAwait(false);
            }

            _bluetoothOn = true;
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            //To Save Between Navigations in the modals
            this.SaveHolderNavigationParametersToBundle(bundle);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            //To Save Between Navigations in the modals
            NavigationParameters = this.ReloadHolderNavigationParametersFromBundle(state);
        }

        /// <summary>
        /// HasDevice is true when the app values already hold a current device at the moment this
        /// view model initialises.
        /// </summary>
        public override Task Initialize()
        {
            HasDevice = _appValues.CurrentDevice != null;

            return base.Initialize();
        }
    }
}
