using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Messages;
using DalveVel.Core.Models;
using DalveVel.Core.Mvvm;
using DalveVel.Core.Services;
using DalveVel.Core.Services.Bluetooth;
using DalveVel.Core.ViewModels.Parameters;


namespace DalveVel.Core.ViewModels
{
    /// <summary>
    /// Lets the user tap the icons printed on their holder and connects to the nearby reader whose
    /// advertised icon flags equal that selection, or warns and resets the screen when none does.
    /// </summary>
    public class IdentifyHolderViewModel : BaseBluetoothViewModel, IHolderNavigationParameters
    {
        #region Local variables

        private readonly IBluetoothConnectionManager _bluetoothConnectionManager;
        private readonly MvxSubscriptionToken _bluetoothStatusToken;
        private readonly MvxSubscriptionToken _userIdSetOkMessage;

        private List<BluetoothDeviceFlags> _readerIcons;

        private bool _canConnectHolder;
        private List<BluetoothDeviceFlags> _selectedIcons;

        private bool _topLeftSelected;
        private bool _topRightSelected;
        private bool _middleLeftSelected;
        private bool _middleRightSelected;
        private bool _bottomLeftSelected;
        private bool _bottomRightSelected;

        #endregion
        
        /// <summary>
        /// Constructer for the Identify Holder ViewModel
        /// </summary>
        public IdentifyHolderViewModel(IMvxNavigationService navigationService, IAlertService alertService, IAnalyticsService analyticsService, IWebLauncher webLauncher, IMvxMessenger messenger, IBluetoothConnectionManager bluetoothConnectionManager) : base(navigationService, alertService, analyticsService, webLauncher, messenger)
        {
            _bluetoothConnectionManager = bluetoothConnectionManager;
            _canConnectHolder = true;
            _bluetoothStatusToken = messenger.SubscribeOnMainThread<BluetoothStatusMessage>(HandleBluetoothStatusChange);
            _selectedIcons = new List<BluetoothDeviceFlags>();
        }

        #region Local methods

        /// <summary>
        /// Returns the name of the discovered device whose icon byte equals the OR of the selected
        /// icons, or an empty string when none matches. If several devices match, the last one
        /// scanned wins. Aggregate without a seed throws on an empty selection, so this must only
        /// run while at least one icon is selected.
        /// </summary>
        private string SelectedIconsMatchReaderIcons()
        {
            //Calculate the aggregate of the selected icons
            var selectedIconsAgg = SelectedIcons.Select(f => f).Aggregate((x, y) => x | y);

            //Reset the device name
            string deviceName = string.Empty;

            //Search the discovered devices
            foreach (var deviceScanned in NavigationParameters.DiscoveredDevices)
            {
                //Get the advertisement record manufacturer data
                if ((deviceScanned.AdvertisementRecords.FirstOrDefault(a => a.Type == Plugin.BLE.Abstractions.AdvertisementRecordType.ManufacturerSpecificData).Data.ElementAt(2) 
                     & ~(byte)BluetoothDeviceFlags.NewBeat // Mask the NewBeat flag
                     & ~(byte)BluetoothDeviceFlags.StealthMode) // Mask the StealthMode flag
                    == (int)selectedIconsAgg) //Match the discovered reader icons to the selected icons
                { 
                    // No break here, so a later match overwrites an earlier one.
                    deviceName = deviceScanned.Name; 
                }
            }

            return deviceName;
        }
        
        /// <summary>
        /// Handles the connect holder task
        /// </summary>
        private async Task ConnectHolderTask()
        {
            // The repository result is discarded, so this call only has whatever side effect Get
            // itself has.
            var repo = Mvx.IoCProvider.Resolve<IRepository<DeviceRecord>>();
            repo.Get();
            //Calculate whether the icons selected matches any of the discovered devices
            var connectedDeviceName = SelectedIconsMatchReaderIcons();

            //Check if the connected device is empty
            if (String.IsNullOrEmpty(connectedDeviceName))
            {
                //Show the wrong holder dialog
                if (await AlertService.Show(CoreText.CT_Alert_WrongHolder_Title,
                    CoreText.CT_Alert_WrongHolder_Caption,
                    new string[] { CoreText.CT_Alert_Common_TryAgain_Button, CoreText.CT_Alert_Common_Help_Button }).ConfigureAwait(false) == 1)
                {
                    // Button index 1 is the Help button in the array above; index 0, Try Again,
                    // just falls through to the reset.
                    WebLauncher.ShowContactHelpline();
                }

                //Reset the screen
                Reset();

                // Returning here skips the connection attempt, so no Bluetooth connect is made
                // without a matching device name.
                return;
            }
            
            //Attempt to connect to the device name
            var connectedDevice = await _bluetoothConnectionManager.ConnectToDeviceAsync(connectedDeviceName);

            //Check if the connection was successful
            if (connectedDevice != null && connectedDevice.SuccessfulConnection)
            {
                //Setup the navigation parameters
                await NavigationService.Navigate<SetupReaderCompleteViewModel, NavigationParameters>(NavigationParameters).ConfigureAwait(false);
            }
            else
            {
                //Show the wrong holder dialog
                if (await AlertService.Show(CoreText.CT_Alert_WrongHolder_Title,
                    CoreText.CT_Alert_WrongHolder_Caption,
                    new string[] { CoreText.CT_Alert_Common_TryAgain_Button, CoreText.CT_Alert_Common_Help_Button }).ConfigureAwait(false) == 1)
                {
                    WebLauncher.ShowContactHelpline();
                }

                //Reset the screen
                Reset();
            }
        }

        /// <summary>
        /// Clears every selection so the next attempt starts from nothing. CanConnectHolder is set
        /// false directly, matching the empty SelectedIcons list, so the empty-aggregate path
        /// cannot be reached from the button.
        /// </summary>
        private void Reset()
        {
            //Deselect all the icons
            _topLeftSelected = false;
            // The backing fields are written directly, so no change notification fires here;
            // RaiseAllPropertiesChanged below refreshes all six bound properties at once.
            _topRightSelected = false;
            _middleLeftSelected = false;
            _middleRightSelected = false;
            _bottomLeftSelected = false;
            _bottomRightSelected = false;

            //Disable the connect button
            CanConnectHolder = false;

            //Remove all the selected icons
            SelectedIcons.Clear();

            //Raise the property changed delegate
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Selects a reader icon, toggling its selection
        /// </summary>
        private void SetSelectedBool(ref bool selected, int iconId)
        {
            //Always toggle the selected state
            selected = !selected;

            //Check if the icon is now selected
            if (selected)
            {
                //Add the icon to the selected icons list
                SelectedIcons.Add((BluetoothDeviceFlags)iconId);
            }
            else
            {
                //Remove the icon from the selected icons list
                SelectedIcons.Remove((BluetoothDeviceFlags)iconId);
            }

            //Raise the property changed event
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Selects an icon, toggling its selected state, and selecting the Connect button when at least one is selected
        /// </summary>
        private void SelectIcon(int iconId)
        {
            //Match the icon id
            switch (iconId)
            {
                // Each flag value is tied to one fixed grid position; an id outside these six
                // changes nothing, and CanConnectHolder is still recomputed below.
                case (int)BluetoothDeviceFlags.DeviceNameTop:
                    SetSelectedBool(ref _topLeftSelected, iconId);
                    break;
                case (int)BluetoothDeviceFlags.HasPinTop:
                    SetSelectedBool(ref _topRightSelected, iconId);
                    break;
                case (int)BluetoothDeviceFlags.DeviceNameBottom:
                    SetSelectedBool(ref _middleLeftSelected, iconId);
                    break;
                case (int)BluetoothDeviceFlags.HasPinBottom:
                    SetSelectedBool(ref _middleRightSelected, iconId);
                    break;
                case (int)BluetoothDeviceFlags.DeviceStick:
                    SetSelectedBool(ref _bottomLeftSelected, iconId);
                    break;
                case (int)BluetoothDeviceFlags.DeviceBook:
                    SetSelectedBool(ref _bottomRightSelected, iconId);
                    break;
                default:
                    //Intentionally left empty
                    break;
            }

            //Check how many icons are selected and update the connect button visibility
            CanConnectHolder = SelectedIcons.Count > 0;
        }

        #endregion

        #region IdentifyHolder ViewModel properties

        //Toggles the visibility of the Connect button
        public bool CanConnectHolder
        {
            get => _canConnectHolder;
            set => SetProperty(ref _canConnectHolder, value, nameof(CanConnectHolder));
        }

        /// <summary>
        /// The list is mutated in place by Add, Remove and Clear, so the setter's change
        /// notification only fires when a new list is assigned.
        /// </summary>
        public List<BluetoothDeviceFlags> SelectedIcons
        {
            get => _selectedIcons;
            set => SetProperty(ref _selectedIcons, value, nameof(SelectedIcons));
        }

        public bool TopLeftSelected => _topLeftSelected;
        public bool TopRightSelected => _topRightSelected;
        public bool MiddleLeftSelected => _middleLeftSelected;
        public bool MiddleRightSelected => _middleRightSelected;
        public bool BottomLeftSelected => _bottomLeftSelected;
        public bool BottomRightSelected => _bottomRightSelected;

        public HolderNavigationParameters NavigationParameters { get; set; }

        #endregion

        #region IdentifyHolder ViewModel commands

        /// <summary>
        /// A new command object is created on every read of this property.
        /// </summary>
        public IMvxAsyncCommand ConnectHolderCommand => new MvxAsyncCommand(ConnectHolderTask);
        public IMvxCommand<int> SelectIconCommand => new MvxCommand<int>(SelectIcon);

        #endregion

        #region Localisation text

        public string ConnectTitle => CoreText.CT_IdentifyHolder_Connect_Title;

        public string SelectIcons => CoreText.CT_IdentifyHolder_SelectIcons_Label;

        public string Connect => CoreText.CT_IdentifyHolder_Connect_Button;

        #endregion

        #region Lifecycle management

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            //Save the current Holder navigation parameters to the bundle
            this.SaveHolderNavigationParametersToBundle(bundle);
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);

            //Reload the Holder navigation parameters from the bundle
            NavigationParameters = this.ReloadHolderNavigationParametersFromBundle(state);
        }
        
        /// <summary>
        /// Initialise the Identify holder viewmodel
        /// </summary>
        public override Task Initialize()
        {
            // Usually false on first load because the list starts empty, so Connect stays disabled
            // until an icon is tapped.
            CanConnectHolder = SelectedIcons.Count > 0;

            //Add the icon types to the list based on the device icons
            _readerIcons = new List<BluetoothDeviceFlags>() { BluetoothDeviceFlags.Bluetooth, BluetoothDeviceFlags.Smiley, BluetoothDeviceFlags.Stick, BluetoothDeviceFlags.Book};

            return base.Initialize();
        }

        /// <summary>
        /// Prepare the data in the viewmodel
        /// </summary>
        public void Prepare(HolderNavigationParameters parameter)
        {
            NavigationParameters = parameter;
        }

        /// <summary>
        /// Subscribed on the main thread, so the CanConnectHolder changes below update bound UI on
        /// the UI thread. The token is kept in a field because the messenger may drop the
        /// subscription once the token is gone.
        /// </summary>
        private void HandleBluetoothStatusChange(BluetoothStatusMessage msg)
        {
            switch (msg.Status)
            {
                case BluetoothStatusEnum.Connection:
                    CheckBluetoothConnectedSubStatusForReaderSetup(msg.SubStatus);
                    break;
                case BluetoothStatusEnum.Device:
                    CheckBluetoothDeviceSubStatusForReaderSetup(msg.SubStatus);
                    break;
            }
        }

        private void CheckBluetoothDeviceSubStatusForReaderSetup(BluetoothSubStatusEnum subStatus)
        {
            // Bluetooth off always disables Connect; any other device status re-enables it only
            // when an icon is selected.
            if (subStatus == BluetoothSubStatusEnum.BluetoothOff)
            {
                CanConnectHolder = false;
            }
            else
            {
                CanConnectHolder = SelectedIcons.Count > 0;
            }
        }

        private void CheckBluetoothConnectedSubStatusForReaderSetup(BluetoothSubStatusEnum subStatus)
        {
        }

        #endregion
    }
}
