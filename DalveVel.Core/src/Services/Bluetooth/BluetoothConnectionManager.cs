/*
 * Manages a Bluetooth LE link to a device: it scans for devices that advertise the STU service,
 * connects, runs a command-and-reply handshake over three characteristics, pulls test records and
 * disconnects. Two routes lead in: the user-driven SearchForAllDevicesAsync and
 * ConnectToDeviceAsync, and a background loop started by StartBackgroundTask that keeps searching
 * for and connecting to the current user's active device. Both routes end in
 * RetrieveCharacteristics, which subscribes to response notifications and then awaits a completion
 * source. ProcessBluetoothResponseAsync or a disconnect path completes that source. Commands pass
 * through WriteCharacteristic, which takes a one-slot semaphore and blocks until a reply completes
 * the shared read source or a timeout elapses. Connection state, completion sources,
 * characteristic references and scan cancellation sources are instance fields shared by these
 * paths and by the adapter event handlers.
 */
using System;
using MvvmCross.Base;
using MvvmCross.Plugin.Messenger;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using System.Diagnostics;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using DalveVel.Core.Helpers;
using DalveVel.Core.Localisation;
using DalveVel.Core.Messages;
using DalveVel.Core.Services.Algorithm;
using DalveVel.Core.Models;
using DalveVel.Core.Services.Database.Models;

namespace DalveVel.Core.Services.Bluetooth
{
    /// <summary>
    /// Implements IBluetoothConnectionManager on top of the Plugin.BLE adapter. The timeout
    /// properties are whole seconds, and the code multiplies them by MillisecondsPerSecond where a
    /// millisecond value is needed.
    /// </summary>
    public class BluetoothConnectionManager : IBluetoothConnectionManager
    {
        private readonly IAnalyticsService _analyticsService;
        private readonly IBluetoothLE _bluetoothLe;
        private readonly ILoginAssistant _loginAssistant;
        private readonly IAdapter _adapter;
        private readonly IAlertService _alertService;
        private readonly IWebLauncher _webLauncher;
        private readonly IAlgorithmDataProvider _algorithmDataProvider;
        private readonly IMvxMessenger _messenger;
        private readonly IBluetoothDataProcessor _bluetoothDataProcessor;
        private readonly ILauncher _launcher;
        private readonly IMvxMainThreadAsyncDispatcher _dispatcher;
        /// <summary>
        /// The source exists only while a background loop may run. StartBackgroundTask creates it
        /// when it is null, StopBackgroundTask cancels it, and BackGroundTask sets it back to null
        /// on exit so that the next start gets a fresh, uncancelled source.
        /// </summary>
        private CancellationTokenSource _managementCancellationTokenSource;
        private CancellationToken _managementCancellationToken;
        /// <summary>
        /// Holds the task returned by Task.Factory.StartNew for an async delegate. That outer task
        /// finishes once the delegate hands back its inner task, so the end of the loop is marked
        /// by BackGroundTask setting this field to null, not by this task completing.
        /// </summary>
        private Task _managementTask;
        /// <summary>
        /// Created with a 60-second lifetime by BackgroundConnectionTask, cancelled early by
        /// StopCurrentSearchTask, and reset to null after each background search so that every loop
        /// pass starts a new 60-second window.
        /// </summary>
        private CancellationTokenSource _searchCancellationTokenSource;
        private CancellationToken _searchCancellationToken;
        /// <summary>
        /// The three characteristics are filled by GetCharacteristics and set to null by
        /// DisconnectDevice. WriteCharacteristic skips the write when it is given a null
        /// characteristic, and the missing reply then leads to a disconnect.
        /// </summary>
        private ICharacteristic _responseCharacteristic;
        private ICharacteristic _commandCharacteristic;
        private ICharacteristic _dataCharacteristic;
        /// <summary>
        /// The task of _setDeviceIdCompletionTaskProvider as captured by RetrieveCharacteristics.
        /// It is awaited until the handshake succeeds or a failure path completes the source with
        /// SuccessfulConnection false.
        /// </summary>
        private Task<DeviceConnectionInformation> _completionTask;
        /// <summary>
        /// Completed with success by HandleGetModuleTickCompleted, or with failure by the
        /// disconnect events, DisconnectDeviceWithCompletionAsync and the failed-reply branches.
        /// Every completer sets it to null or uses TrySetResult, so a later completer finds nothing
        /// to complete.
        /// </summary>
        private TaskCompletionSource<DeviceConnectionInformation> _setDeviceIdCompletionTaskProvider;
        private const int MillisecondsPerSecond = 1000;
        /// <summary>
        /// Static, so StartBackgroundTask on every instance of this class shares one lock.
        /// </summary>
        private static readonly object _lockObject = new object();

        /// <summary>
        /// Exposes the outer StartNew task; it is null whenever no background loop is registered.
        /// </summary>
        public Task ManagementTask => _managementTask;

        public int WriteCancellationTimeout { get; set; } = 10;

        /// <summary>
        /// Seconds before GetCharacteristics gives up waiting for the indication-enabled reply; the
        /// default 10 becomes a 10 s cancellation timer.
        /// </summary>
        public int ReadCancellationTimeout { get; set; } = 10;

        public int InternalCompletionTimeout { get; set; } = 60;

        /// <summary>
        /// Seconds WriteCharacteristic blocks for a reply after each write; the default 10 becomes
        /// a 10000 ms wait in Task.WaitAny.
        /// </summary>
        public int ReadCompletionTimeout { get; set; } = 10;

        /// <summary>
        /// Seconds for the first fast scan in SearchForAllDevicesAsync; the default 10 gives a
        /// 10000 ms adapter scan timeout.
        /// </summary>
        public int InitialConnectionTimeOut { get; set; } = 10;

        /// <summary>
        /// Seconds for the second fast scan, which runs only when the first scan yields no usable
        /// device; the default 5 gives 5000 ms.
        /// </summary>
        public int SecondaryConnectionTimeOut { get; set; } = 5;

        /// <summary>
        /// Set to UTC now at the start of every ProcessBluetoothResponseAsync call, whatever the
        /// reply contains, so DisconnectionCheck counts any reply as a sign of life.
        /// </summary>
        public DateTimeOffset LastMessageReceived { get; set; }

        /// <summary>
        /// Set to UTC now by each WriteCharacteristic and reset to DateTimeOffset.MinValue by
        /// DisconnectDeviceWithCompletionAsync. MinValue switches DisconnectionCheck off until the
        /// next write.
        /// </summary>
        public DateTimeOffset LastMessageSent { get; set; }

        /// <summary>
        /// Seconds the background loop sleeps between passes; the wait is cancellable through the
        /// management token.
        /// </summary>
        public int BackgroundDelayTimeOut { get; set; } = 10;

        /// <summary>
        /// Seconds of silence after both the last write and the last reply before
        /// DisconnectionCheck forces a disconnect.
        /// </summary>
        public int DisconnectionCheckTimeOut { get; set; } = 10;

        /// <summary>
        /// The discovery scan source in DiscoverSingleDevice. It is created with a 10 s timer and
        /// cancelled early by the advertise handler when the searched name appears.
        /// </summary>
        private CancellationTokenSource _scanCancellationTokenSource;

        private bool _managementTaskStarted;
        /// <summary>
        /// Cancellation source for FastSearchDevicesAvailable. FastAdapterAdvertise schedules it to
        /// cancel 5 s after the first named advertisement and then sets the field to null, so later
        /// advertisements in the same scan do not push the deadline back.
        /// </summary>
        private CancellationTokenSource _fastSearchCancellationSource;
        private CancellationToken _fastSearchCancellationTask;
        /// <summary>
        /// Devices seen through advertisement events, with one entry per name. The list is cleared
        /// at the start of each discovery or full search and merged into scan results by name.
        /// </summary>
        private readonly IList<IDevice> _advertisedDevices = new List<IDevice>();
        /// <summary>
        /// Starts as true, so the background loop cannot run until EnableBackgroundTask is called.
        /// </summary>
        private bool _backgroundTaskDisabled = true;
        /// <summary>
        /// The subscription token is kept in a field for the life of the instance; MvvmCross
        /// messenger subscriptions last only as long as their token stays referenced.
        /// </summary>
        private readonly MvxSubscriptionToken _logOutMessageToken;
        /// <summary>
        /// Name that ends a discovery scan as soon as a device with that name advertises. Full
        /// searches set it to empty; DiscoverSingleDevice sets it to its target.
        /// </summary>
        private string _advertiseSearchName;
        /// <summary>
        /// Shared reply waiter for WriteCharacteristic. Reply handlers complete it through
        /// UpdateReadCompletion, and failure paths cancel it. WriteCharacteristic sets it to null
        /// after every wait, so each write gets a new source.
        /// </summary>
        private TaskCompletionSource<byte[]> _readCompletionSource;
        /// <summary>
        /// Incremented each time GetCharacteristics attaches the ValueUpdated handler and
        /// decremented each time DisconnectDevice runs.
        /// </summary>
        private int _valueUpdatedCount;
        /// <summary>
        /// Completed by the indication-enabled reply (first byte 11) with the reply bytes;
        /// GetCharacteristics awaits it to learn that notifications are flowing.
        /// </summary>
        private TaskCompletionSource<byte[]> _characteristicsCompletionSource;
        private CancellationTokenSource _characteristicsCancellationSource;
        private CancellationToken _characteristicsToken;
        /// <summary>
        /// Last device-id reply per device name, replaced on every new reply and handed to the
        /// module-tick processor.
        /// </summary>
        private readonly Dictionary<string, byte[]> _deviceIdResponses = new Dictionary<string, byte[]>();
        /// <summary>
        /// Created once on the first notification and passed as the StartNew token for every
        /// response-processing task.
        /// </summary>
        private CancellationTokenSource _bluetoothValueCancellationSource;
        private CancellationToken _bluetoothValueToken;


        public ConnectionManagerState CurrentConnectionManagerState
        {
            get => _currentState;
            // Every assignment, including one that repeats the current value, is also pushed onto
            // _previousStates.
            set
            {
                _currentState = value;
                // Keeps the history to eleven entries. When twelve would result, the top (most
                // recent) entry is popped before the new one is pushed, so the ten oldest entries
                // stay in place.
                if (_previousStates.Count > 10)
                {
                    _previousStates.Pop();
                }
                _previousStates.Push(value);
            }
        }

        /// <summary>
        /// True from StartBackgroundTask until BackGroundTask clears _managementTask on exit,
        /// including while the loop sleeps between passes.
        /// </summary>
        public bool BackgroundTaskIsActive => _managementTask != null;

        /// <summary>
        /// Set from outside this class; while it is true, advertisement events cancel the running
        /// scans instead of collecting devices.
        /// </summary>
        public bool AppIsInBackground { get; set; }

        private ConnectionManagerState _currentState = ConnectionManagerState.Disabled;

        private readonly Stack<ConnectionManagerState> _previousStates = new Stack<ConnectionManagerState>(10);
        /// <summary>
        /// One-slot semaphore that lets only one WriteCharacteristic wait for a reply at a time.
        /// Replies carry no request id, so a reply is matched to whichever write currently holds
        /// the slot.
        /// </summary>
        private SemaphoreSlim semaphore = new SemaphoreSlim(1,1);

        /// <summary>
        /// mvxSupport must not be null: it supplies the messenger and dispatcher even when a
        /// bluetoothLe instance is passed in.
        /// </summary>
        public BluetoothConnectionManager(IAnalyticsService analyticsService, IBluetoothLE bluetoothLe, ILoginAssistant loginAssistant, IAlertService alertService, IWebLauncher webLauncher, IAlgorithmDataProvider algorithmDataProvider, IMvxSupport mvxSupport, IBluetoothDataProcessor bluetoothDataProcessor, ILauncher launcher)
        {
            _bluetoothLe = bluetoothLe ?? mvxSupport.ResolveBluetoothAdapter();
            _analyticsService = analyticsService;
            _analyticsService.LogDiagnostics("BluetoothConnectionManager");

            // Sends every Plugin.BLE trace message, formatted with string.Format, to the
            // diagnostics log. This is a static hook, so it applies to the plugin process-wide and
            // not just to this instance.
            Plugin.BLE.Abstractions.Trace.TraceImplementation = (format, @params) => _analyticsService.LogDiagnostics("BluetoothConnectionManager-Plugin", new Dictionary<string, string> { { "PluginEvent", string.Format(format, @params) } }); ;

            _loginAssistant = loginAssistant;
            _adapter = _bluetoothLe.Adapter;
            _alertService = alertService;
            _webLauncher = webLauncher;
            _algorithmDataProvider = algorithmDataProvider;
            _messenger = mvxSupport.Messenger;
            _logOutMessageToken = _messenger.Subscribe<UserLoggedOutMessage>(LogoutAction);
            _dispatcher = mvxSupport.Dispatcher;
            _bluetoothDataProcessor = bluetoothDataProcessor;
            _launcher = launcher;


            // Only FastAdapterAdvertise is attached to DeviceAdvertised; the scan-ending logic
            // that runs in the foreground lives in that handler.
            _bluetoothLe.StateChanged += BluetoothLeOnStateChanged;
            _adapter.DeviceConnected += AdapterOnDeviceConnected;
            _adapter.DeviceDisconnected += AdapterOnDeviceDisconnected;
            _adapter.DeviceConnectionLost += AdapterOnDeviceConnectionLost;
            _adapter.ScanTimeoutElapsed += AdapterOnScanTimeoutElapsed;
            _adapter.DeviceAdvertised += FastAdapterAdvertise;
        }

        private void AdapterOnDeviceConnected(object sender, DeviceEventArgs e)
        {
            _analyticsService.Log("Device Connected", new Dictionary<string, string> { ["Device"] = e.Device.Name });
        }

        /// <summary>
        /// Detaches every adapter handler and the logout subscription that the constructor
        /// attached, in the same set.
        /// </summary>
        ~BluetoothConnectionManager()
        {
            _bluetoothLe.StateChanged -= BluetoothLeOnStateChanged;
            _adapter.DeviceConnected -= AdapterOnDeviceConnected;
            _adapter.DeviceDisconnected -= AdapterOnDeviceDisconnected;
            _adapter.DeviceConnectionLost -= AdapterOnDeviceConnectionLost;
            _adapter.ScanTimeoutElapsed -= AdapterOnScanTimeoutElapsed;
            _adapter.DeviceAdvertised -= FastAdapterAdvertise;

            _messenger.Unsubscribe<UserLoggedOutMessage>(_logOutMessageToken);
        }

        /// <summary>
        /// Logging out cancels the background loop; the loop would also end at its next ShouldScan
        /// check, which needs a logged-in user.
        /// </summary>
        private void LogoutAction(UserLoggedOutMessage obj)
        {
            StopBackgroundTask();
        }

        /// <summary>
        /// Any change of the Bluetooth radio state tries to start the loop; StartBackgroundTask
        /// ignores the call when the loop is already running or not allowed.
        /// </summary>
        private void BluetoothLeOnStateChanged(object sender, BluetoothStateChangedArgs e)
        {
            if (e.OldState != e.NewState)
            {
                StartBackgroundTask();
            }
        }

        public EventHandler SearchCancelled { get; set; }

        public EventHandler BackgroundCancelled { get; set; }

        public bool CheckBlueTooth()
        {
            return _bluetoothLe.IsOn;
        }

        /// <summary>
        /// Returns true only when a running loop was actually sent a cancellation.
        /// </summary>
        public bool DisableBackgroundTask()
        {
            _backgroundTaskDisabled = true;

            CurrentConnectionManagerState = ConnectionManagerState.Disabled;

            return StopBackgroundTask();
        }

        /// <summary>
        /// Moves the state out of Disabled but leaves any other state alone, so that IsAvailable
        /// checks made during an active search or connection still see that state.
        /// </summary>
        public bool EnableBackgroundTask()
        {
            _backgroundTaskDisabled = false;

            if (CurrentConnectionManagerState == ConnectionManagerState.Disabled)
            {
                CurrentConnectionManagerState = ConnectionManagerState.Available;
            }

            return StartBackgroundTask();
        }

        public bool StartBackgroundTask()
        {
            lock (_lockObject)
            {
                // The flag is checked and set under the lock, so two concurrent callers cannot
                // both start a loop. It stays true until BackGroundTask exits, even after
                // cancellation has been requested.
                if (!_managementTaskStarted && CanStartBackgroundTask())
                {
                    _managementTaskStarted = true;

                    _analyticsService.LogDiagnostics("Background Service", new Dictionary<string, string>
                    {
                        {"ServiceRequest", "Started"},
                        {"ManagementTaskStart", _managementTaskStarted.ToString()},
                        {"BackgroundTaskDisabled", _backgroundTaskDisabled.ToString()},
                        {"LoggedIn", _loginAssistant.IsLoggedIn.ToString()},
                        {"ManagementState", CurrentConnectionManagerState.ToString()},
                        {"ShouldScan", ShouldScan().ToString()},
                        {"BLEOn", _bluetoothLe.IsOn.ToString()},
                        {"BLEState", _bluetoothLe.State.ToString()},
                        {"BLEAvailable", _bluetoothLe.IsAvailable.ToString()}
                    });

                    // A cancelled source that the exiting loop has not yet set to null is reused
                    // only when no loop has started; while the old loop is still unwinding,
                    // _managementTaskStarted blocks a new start.
                    if (_managementCancellationTokenSource == null)
                    {
                        _managementCancellationTokenSource = new CancellationTokenSource();
                        _managementCancellationToken = _managementCancellationTokenSource.Token;
                        _managementCancellationToken.Register(ManagementCancellationCallback);
                    }

                    // The loop runs on a pool thread through StartNew. The async delegate returns
                    // at its first await, so callers get control back at once.
                    _managementTask = Task.Factory.StartNew(async () => { await BackGroundTask(_managementCancellationToken); });

                    return true;
                }
                else
                {
                    // Reached when the loop is already running or not allowed. Diagnostics are
                    // written only when starting is not allowed; an already running loop with a
                    // valid user gives no log entry.
                    if (!_managementTaskStarted || !CanStartBackgroundTask())
                    {
                        _analyticsService.LogDiagnostics("Background Service", new Dictionary<string, string>
                        {
                            {"ServiceRequest", "Not Started"},
                            {"ManagementTaskStart", _managementTaskStarted.ToString()},
                            {"BackgroundTaskDisabled", _backgroundTaskDisabled.ToString()},
                            {"LoggedIn", _loginAssistant.IsLoggedIn.ToString()}
                        });
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Runs once, on the thread that calls Cancel, when StopBackgroundTask cancels the
        /// management source; it only records diagnostics.
        /// </summary>
        private void ManagementCancellationCallback()
        {
            _analyticsService.LogDiagnostics("Background Service", new Dictionary<string, string>
            {
                {"ServiceRequest", "Cancelled"},
                {"ManagementTaskStart", _managementTaskStarted.ToString()},
                {"BackgroundTaskDisabled", _backgroundTaskDisabled.ToString()},
                {"LoggedIn", _loginAssistant.IsLoggedIn.ToString()}
            });
        }

        /// <summary>
        /// Starting needs EnableBackgroundTask to have been called and ShouldScan to be true.
        /// </summary>
        private bool CanStartBackgroundTask()
        {
            if (_backgroundTaskDisabled)
            {
                return false;
            }

            return ShouldScan();
        }

        /// <summary>
        /// Returns false when CurrentUser is null, before the lookup reads CurrentUser.UserId.
        /// </summary>
        private bool ShouldScan()
        {
            // without a holder chosen or without being logged in, do not attempt a connection
            if (_loginAssistant.CurrentUser != null
                && _algorithmDataProvider.GetDeviceRecord(d => d.IsActive && d.UserId == _loginAssistant.CurrentUser.UserId) != null
                && _loginAssistant.IsLoggedIn)
            {
                // True needs a current user, an active device record for that user's id and a
                // logged-in session. The null check comes first, so the lookup lambda never runs
                // without a user.
                return true;
            }

            return false;
        }

        public bool StopBackgroundTask()
        {
            _analyticsService.LogDiagnostics("Background Service", new Dictionary<string, string>
            {
                {"ServiceRequest", "StopBackgroundTask"},
                {"ManagementTaskStart", _managementTaskStarted.ToString()},
                {"BackgroundTaskDisabled", _backgroundTaskDisabled.ToString()},
                {"LoggedIn", _loginAssistant.IsLoggedIn.ToString()}
            });

            // Both the task and the source must exist; otherwise nothing runs and false is
            // returned. Cancellation only requests a stop, and the loop sees it at its next
            // ThrowIfCancellationRequested or at the end of its delay.
            if (_managementTask != null && _managementCancellationTokenSource != null)
            {
                _analyticsService.LogDiagnostics("Background Service", new Dictionary<string, string>
                {
                    {"ServiceRequest", "CancelToken"},
                    {"ManagementTaskStart", _managementTaskStarted.ToString()},
                    {"BackgroundTaskDisabled", _backgroundTaskDisabled.ToString()},
                    {"LoggedIn", _loginAssistant.IsLoggedIn.ToString()}
                });
                _managementCancellationTokenSource.Cancel();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Cancels the 60-second background search window. The loop only notices after discovery
        /// returns, when SearchAndConnectBackGroundTaskAsync checks the token.
        /// </summary>
        public bool StopCurrentSearchTask()
        {
            if (_managementTaskStarted && _searchCancellationTokenSource != null)
            {
                _searchCancellationTokenSource.Cancel();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the devices found, or null when the manager is busy or Bluetooth is off. When
        /// nothing is found and the user picks Try Again, it runs itself again and returns that
        /// nested result.
        /// </summary>
        public async Task<IList<IDevice>> SearchForAllDevicesAsync()
        {
            if (IsAvailableOrDisabled())
            {
                _analyticsService.Log("SearchForAllDevicesAsync", new Dictionary<string, string> { ["ConnectionState"] = CurrentConnectionManagerState.ToString() });

                // Shared with the local function below so the later step does not show the busy
                // indicator twice.
                bool showingBusyIndicator = false;

                _advertiseSearchName = string.Empty;
                _advertisedDevices.Clear();

                async Task ShowSearchingIndicator()
                {
                    await _alertService.ShowBusyIndicator(CoreText.CT_Busy_LookingForHolder_Title, CoreText.CT_Busy_LookingForHolder_Caption).ConfigureAwait(false);
                    showingBusyIndicator = true;
                }

                // A scan that is already running, such as a background discovery, is stopped so
                // the fast scans below can own the adapter.
                if (_adapter.IsScanning)
                {
                    await _dispatcher.ExecuteOnMainThreadAsync(ShowSearchingIndicator, true);
                    await _adapter.StopScanningForDevicesAsync();
                }

                //Initial Search

                var bluetoothIsOnAsync = CheckBluetoothIsOnAsync();

                // With Bluetooth off, the alert is shown and the method still goes on to stop the
                // background loop, then returns null.
                if (bluetoothIsOnAsync)
                {
                    if (!showingBusyIndicator)
                    {
                        await _dispatcher.ExecuteOnMainThreadAsync(async () => await _alertService.ShowBusyIndicator(CoreText.CT_Busy_LookingForHolder_Title, CoreText.CT_Busy_LookingForHolder_Caption).ConfigureAwait(false), true);
                    }
                }
                else
                {
                    await ShowNoBluetoothAlert();
                }

                // Cancels the background loop so it does not start its own scans or connections
                // during this search.
                StopBackgroundTask();

                IList<IDevice> result;

                if (bluetoothIsOnAsync)
                {
                    //start initial search
                    CurrentConnectionManagerState = ConnectionManagerState.Searching;
                    // Each adapter scan is followed by a merge of advertised devices by name and
                    // then by the advertisement filter. For example, with the defaults the first
                    // scan lasts up to 10 s and a second scan of up to 5 s runs only if the filter
                    // leaves nothing.
                    IList<IDevice> adapterDevices = await FastSearchDevicesAvailable(InitialConnectionTimeOut * MillisecondsPerSecond);

                    UpdateDevicesAvailable(adapterDevices);
                    var devicesAvailable = RetrieveAvailableDevices(adapterDevices).ToList();

                    //start secondary scan if none are found
                    if (devicesAvailable.Count == 0)
                    {
                        // The second scan uses a new fast-search source, because
                        // FastSearchDevicesAvailable set the field to null when the first scan
                        // ended.
                        adapterDevices = await FastSearchDevicesAvailable(SecondaryConnectionTimeOut * MillisecondsPerSecond);

                        UpdateDevicesAvailable(adapterDevices);
                        devicesAvailable = RetrieveAvailableDevices(adapterDevices).ToList();
                    }


                    // The indicator is hidden and the state reset before the no-device alert, so
                    // the alert is not covered by the indicator and a Try Again retry starts from
                    // Available or Disabled.
                    _alertService.HideBusyIndicator();

                    TryResetConnectionState();

                    if (devicesAvailable.Count == 0)
                    {
                        _analyticsService.LogDiagnostics("No Devices discovered");

                        //show alert 'try again' if none are found
                        adapterDevices = await ShowNoHolderAlert(SearchForAllDevicesAsync);

                        // The alert returns null for OK, Help and unknown buttons;
                        // RetrieveAvailableDevices turns null into an empty list, so this path
                        // returns an empty list rather than null.
                        devicesAvailable = RetrieveAvailableDevices(adapterDevices).ToList();
                    }

                    // Builds a comma-separated name list for the diagnostics log; for example,
                    // devices A and B give "A, B".
                    var discoveredNames = string.Empty;

                    foreach (var device in devicesAvailable)
                    {
                        if (!string.IsNullOrEmpty(discoveredNames))
                        {
                            discoveredNames += ", ";
                        }

                        discoveredNames += device.Name;
                    }

                    _analyticsService.LogDiagnostics("Devices discovered", new Dictionary<string, string> { { "Devices", discoveredNames } });

                    result = devicesAvailable;
                }
                else
                {
                    result = null;
                }

                return result;
            }
            else
            {
                _analyticsService.Log("Unexpected Device Search", new Dictionary<string, string> { ["ConnectionState"] = CurrentConnectionManagerState.ToString() });

                return null;
            }
        }

        /// <summary>
        /// When Show returns false, the app opens the Bluetooth settings page; otherwise the alert
        /// is simply closed.
        /// </summary>
        private async Task ShowNoBluetoothAlert()
        {
            if (!await _alertService.Show(CoreText.CT_Alert_TurnBluetoothOn_Title, CoreText.CT_Alert_TurnBluetoothOn_Caption, CoreText.CT_Alert_Common_Ok_Button, CoreText.CT_Alert_Common_Settings_Button, false, false).ConfigureAwait(false))
            {
                await _launcher.GotoSettings("Bluetooth").ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Adds each advertised device whose name is not already in the list. This changes the list
        /// passed in, and a name that is already present keeps its scanned entry.
        /// </summary>
        private void UpdateDevicesAvailable(IList<IDevice> devicesAvailable)
        {
            
            foreach (var advertisedDevice in _advertisedDevices)
            {
                if(!devicesAvailable.Any(x => x.Name == advertisedDevice.Name))
                {
                    devicesAvailable.Add(advertisedDevice);
                }
            }
        }

        /// <summary>
        /// Scans for up to timeOut milliseconds for devices offering the STU service and returns
        /// the adapter's discovered devices. FastAdapterAdvertise can end the scan early: 5 s after
        /// the first named advertisement, or at once while the app is in the background.
        /// </summary>
        private async Task<IList<IDevice>> FastSearchDevicesAvailable(int timeOut)
        {
            if (_fastSearchCancellationSource == null)
            {
                _fastSearchCancellationSource = new CancellationTokenSource();
            }
            _fastSearchCancellationTask = _fastSearchCancellationSource.Token;
            // The callback does nothing; the token only ends the adapter scan.
            _fastSearchCancellationTask.Register(() =>
            {
            });

            try
            {
                _adapter.ScanTimeout = timeOut;
                // Cancellation and scan failures are both caught and logged, so the method goes on
                // to return whatever the adapter collected before the stop.
                await _adapter.StartScanningForDevicesAsync(new Guid[] { BluetoothUUIDs.STU }, null, false, _fastSearchCancellationTask);
            }
            catch (Exception e)
            {
                _analyticsService.Error(e);
            }
            finally
            {
                // Cleared whether the scan ended normally, by timeout or by cancellation, so the
                // next call creates a new source.
                _fastSearchCancellationSource = null;
            }

            // The cast needs the adapter's DiscoveredDevices to implement IList;
            // UpdateDevicesAvailable later adds to this same list.
            var availableDevices = (IList<IDevice>)_adapter.DiscoveredDevices;
            return availableDevices;
        }

        /// <summary>
        /// Keeps one device per name among those whose advertisement has a manufacturer-specific
        /// data record; devices without that record are dropped. Null or empty input gives an empty
        /// list.
        /// </summary>
        private List<IDevice> RetrieveAvailableDevices(IList<IDevice> devicesAvailable)
        {
            List<IDevice> returnList = new List<IDevice>();

            if (devicesAvailable != null && devicesAvailable.Count != 0)
            {
                foreach (var device in devicesAvailable)
                {
                    // 0xFF is the Bluetooth advertising data type for manufacturer-specific data.
                    var manufacturerData = device.AdvertisementRecords.FirstOrDefault(a => (int)a.Type == 0xFF);
                    if (manufacturerData != null)
                    {
                        // Tests bit 7 of the third data byte; the data must hold at least three
                        // bytes, or ElementAt throws out of this method. For example, 0x05 & 128
                        // is 0, so the device is kept; 0x85 & 128 is 128, so it goes to the
                        // attempted-connection check.
                        bool advertiseIsActive = (manufacturerData.Data.ElementAt(2) & 128) == 0;

                        if (advertiseIsActive)
                        {
                            if (!returnList.Any(x => x.Name == device.Name))
                            {
                                returnList.Add(device);
                            }
                        }
                        else
                        {
                            // When the bit is set, the device is kept only if the current user has
                            // a non-deleted attempted-connection record with this device name.
                            // CurrentUser must be non-null here.
                            if (HaveAttemptedConnection(device.Name, _loginAssistant.CurrentUser.UserId))
                            {
                                if (!returnList.Any(x => x.Name == device.Name))
                                {
                                    returnList.Add(device);
                                }
                            }
                        }
                    }
                }
            }

            return returnList;
        }
     
        /// <summary>
        /// Linear scan of every stored attempted connection; the first match on name and user that
        /// is not deleted returns true.
        /// </summary>
        private bool HaveAttemptedConnection(string deviceName, string userId)
        {
            foreach (var attemptedConnections in _algorithmDataProvider.GetAllAttemptedConnections())
            {
                if (attemptedConnections.DeviceName == deviceName && attemptedConnections.UserId == userId && !attemptedConnections.IsDeleted)
                {
                    return true;
                }
            }
            return false;
        }

        private void AdapterOnScanTimeoutElapsed(object sender, EventArgs e)
        {
            _analyticsService.LogDiagnostics("ScanTimeout");
        }

        /// <summary>
        /// Refreshes the state from the adapter, then lets an idle adapter bring it back to
        /// Available or Disabled. For example, a stale Disconnected with no scan and no connected
        /// devices becomes Available, and the call returns true.
        /// </summary>
        private bool IsAvailableOrDisabled()
        {
            CheckConnectionState();

            if (CurrentConnectionManagerState != ConnectionManagerState.Available && CurrentConnectionManagerState != ConnectionManagerState.Disabled)
            {
                TryResetConnectionState();
            }

            return CurrentConnectionManagerState == ConnectionManagerState.Available || CurrentConnectionManagerState == ConnectionManagerState.Disabled;
        }

        /// <summary>
        /// Stricter than IsAvailableOrDisabled: Disabled counts as busy. The background search uses
        /// this check, and it only runs after EnableBackgroundTask has moved the state out of
        /// Disabled.
        /// </summary>
        private bool IsAvailable()
        {
            CheckConnectionState();

            if (CurrentConnectionManagerState != ConnectionManagerState.Available)
            {
                TryResetConnectionState();
            }

            return CurrentConnectionManagerState == ConnectionManagerState.Available;
        }

        /// <summary>
        /// Checks the adapter in order, so a connected device wins over a running scan: scanning
        /// with a device connected ends as Connected.
        /// </summary>
        private void CheckConnectionState()
        {
            if (_adapter != null)
            {
                if (_adapter.IsScanning)
                {
                    CurrentConnectionManagerState = ConnectionManagerState.Searching;
                }

                if (_adapter.ConnectedDevices != null && _adapter.ConnectedDevices.Any())
                {
                    CurrentConnectionManagerState = ConnectionManagerState.Connected;
                }
            }
        }

        /// <summary>
        /// Resets only when the adapter is not scanning and its ConnectedDevices list exists and is
        /// empty; a null list leaves the state unchanged.
        /// </summary>
        private void TryResetConnectionState()
        {
            if (_adapter != null && !_adapter.IsScanning && _adapter.ConnectedDevices != null &&
                !_adapter.ConnectedDevices.Any())
            {
                _SetConnectionStateAvailable();
            }
        }

        /// <summary>
        /// Idle means Disabled when the background loop is turned off and Available otherwise, so
        /// Disabled survives resets while the loop is off.
        /// </summary>
        private void _SetConnectionStateAvailable()
        {
            CurrentConnectionManagerState = _backgroundTaskDisabled
                    ? ConnectionManagerState.Disabled
                    : ConnectionManagerState.Available;
        }

        /// <summary>
        /// The returned index follows the button array order: 0 is Try Again and reruns retryTask,
        /// 1 is OK, and 2 opens the help line. Every choice except 0 returns null.
        /// </summary>
        private async Task<IList<IDevice>> ShowNoHolderAlert(Func<Task<IList<IDevice>>> retryTask)
        {
            var response = await _alertService.Show(CoreText.CT_Alert_NoHolder_Title,
            CoreText.CT_Alert_NoHolder_Caption, 
            new[] { CoreText.CT_Alert_Common_TryAgain_Button, CoreText.CT_Alert_Common_Ok_Button, CoreText.CT_Alert_Common_Help_Button });

            switch (response)
            {
                case 0:
                    return await retryTask().ConfigureAwait(false);
                case 1:
                    return null;
                case 2:
                    _webLauncher.ShowContactHelpline();
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Despite the name, this checks the radio state synchronously.
        /// </summary>
        private bool CheckBluetoothIsOnAsync()
        {
            return _bluetoothLe.IsOn;
        }

        /// <summary>
        /// Connects to the named device, records the attempt for the current user and runs the
        /// handshake. RetrieveCharacteristics never returns null, so while Bluetooth is on its
        /// result is returned; the fallback at the end is reached when the manager is busy or
        /// Bluetooth is off.
        /// </summary>
        public async Task<DeviceConnectionInformation> ConnectToDeviceAsync(string deviceName)
        {
            IDevice connectedDevice = null;

            if (IsAvailableOrDisabled())
            {
                _analyticsService.LogDiagnostics("Device Connect Async", new Dictionary<string, string> { ["Device"] = deviceName });

                CurrentConnectionManagerState = ConnectionManagerState.Searching;

                if (_bluetoothLe.IsOn)
                {
                    try
                    {
                        await _dispatcher.ExecuteOnMainThreadAsync(async () => await _alertService.ShowBusyIndicator(CoreText.CT_Busy_LookingForHolder_Title, CoreText.CT_Busy_LookingForHolder_Caption).ConfigureAwait(false), true);

                        // A device from an earlier scan is tried first so that no new scan is
                        // needed; only when that gives null does a fresh discovery run.
                        connectedDevice = await ConnectToKnownDevice(deviceName);
                        if (connectedDevice == null)
                        {
                            connectedDevice = await ConnectToDevice(deviceName);
                        }

                        // Recorded before the handshake and whether or not a device was found.
                        // HandleGetModuleTickCompleted deletes the record after a successful
                        // handshake, so a leftover record marks an attempt that did not complete.
                        InsertAttemptedConnections(deviceName);

                        var result = await RetrieveCharacteristics(connectedDevice);
                        if (result != null)
                        {
                            return result;
                        }
                    }
                    finally
                    {
                        // Runs on success, failure and exception alike, so the indicator is always
                        // hidden and the state goes back to idle when the adapter allows it.
                        _alertService.HideBusyIndicator();
                        TryResetConnectionState();
                    }
                }
            }
            else
            {
                _analyticsService.Log("Unexpected Device Connect", new Dictionary<string, string> { ["ConnectionState"] = CurrentConnectionManagerState.ToString() });
            }

            return new DeviceConnectionInformation { SuccessfulConnection = false, Device = connectedDevice };
        }
        /// <summary>
        /// When several discovered devices share the name, the last one found in the loop is used.
        /// Cancellation exceptions are swallowed and keep the found device; any other exception
        /// gives null.
        /// </summary>
        private async Task<IDevice> ConnectToKnownDevice(string deviceName)
        {
            IDevice device = null;
            // Search for the device in our discovery list first
            try
            {
                if (_adapter.DiscoveredDevices != null && _adapter.DiscoveredDevices.Any())
                {
                    foreach (var discoveredDevice in _adapter.DiscoveredDevices)
                    {
                        if (discoveredDevice.Name == deviceName)
                        {
                            device = discoveredDevice;
                        }
                    }
                }

                if (device != null)
                {
                    device = await ConnectToDevice(device);
                }
            }
            catch (TaskCanceledException)
            {

            }
            catch (OperationCanceledException)
            {

            }
            catch (Exception e)
            {
                _analyticsService.Error(e);

                return null;
            }

            return device;
        }

        /// <summary>
        /// Disconnects every connected device except one with the requested name that is already
        /// Connected or Connecting, which is returned at once. Devices met earlier in the loop have
        /// been disconnected by then.
        /// </summary>
        private async Task<IDevice> ConnectToDevice(string deviceName)
        {
            IDevice device = null;

            try
            {
                if (_adapter.ConnectedDevices != null && _adapter.ConnectedDevices.Any())
                {
                    foreach (var connectedDevice in _adapter.ConnectedDevices)
                    {
                        if (connectedDevice.Name == deviceName)
                        {
                            if (connectedDevice.State == DeviceState.Connected || connectedDevice.State == DeviceState.Connecting)
                            {
                                return connectedDevice;
                            }
                        }

                        _analyticsService.LogDiagnostics("Device Connection Force Disconnection", new Dictionary<string, string> { ["Device-Name"] = connectedDevice.Name ?? "" });

                        await _adapter.DisconnectDeviceAsync(connectedDevice);
                    }
                }

                // A fresh list is passed, so the result holds only this discovery's devices.
                device = await DiscoverSingleDevice(deviceName, new List<IDevice>());
                if (device != null)
                {
                    device = await ConnectToDevice(device);
                }
            }
            catch (TaskCanceledException)
            {

            }
            catch (OperationCanceledException)
            {

            }
            catch (Exception e)
            {
                _analyticsService.Error(e);
                return null;
            }

            return device;
        }

        /// <summary>
        /// Connects with a fixed 10 s timeout and returns the device only when its state afterwards
        /// is Connected or Connecting, otherwise null. An exception from the adapter propagates to
        /// the caller.
        /// </summary>
        private async Task<IDevice> ConnectToDevice(IDevice device)
        {
            _analyticsService.LogDiagnostics("Device Connect", new Dictionary<string, string> { ["Device"] = device.Name, ["DeviceState"] = device.State.ToString() });

            var connectionCancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            var connectionCancellationToken = connectionCancellationTokenSource.Token;
            connectionCancellationToken.Register(() =>
            {
                _analyticsService.LogDiagnostics("Device Connection Cancelled", new Dictionary<string, string> { ["Device"] = device.Name, ["DeviceState"] = device.State.ToString() });
            });
            // default(ConnectParameters) lets the plugin use its own connection settings.
            await _adapter.ConnectToDeviceAsync(device, default(ConnectParameters), connectionCancellationToken);
            connectionCancellationTokenSource.Dispose();

            if (device.State != DeviceState.Connected && device.State != DeviceState.Connecting)
            {
                _analyticsService.LogDiagnostics("Device Connection Failed", new Dictionary<string, string> { ["Device"] = device.Name, ["DeviceState"] = device.State.ToString() });
                return null;
            }

            return device;
        }

        /// <summary>
        /// Completes any pending handshake waiter with failure, so RetrieveCharacteristics does not
        /// wait on a device that is gone.
        /// </summary>
        private void AdapterOnDeviceDisconnected(object sender, DeviceEventArgs e)
        {
            _analyticsService.Log("Device Disconnected", new Dictionary<string, string>
            {
                ["Device"] = e.Device.Name
            });

            _setDeviceIdCompletionTaskProvider?.SetResult(new DeviceConnectionInformation { Device = e.Device, SuccessfulConnection = false });
        }

        private void AdapterOnDeviceConnectionLost(object sender, DeviceErrorEventArgs e)
        {
            _analyticsService.Log("Device Connection Lost", new Dictionary<string, string>
            {
                ["Device"] = e.Device.Name
            });

            _setDeviceIdCompletionTaskProvider?.SetResult(new DeviceConnectionInformation { Device = e.Device, SuccessfulConnection = false });
        }

        /// <summary>
        /// Loops while ShouldScan holds: check for a silent link, try a search and connect when the
        /// radio is usable, then sleep. Cancellation and errors raise BackgroundCancelled. A false
        /// ShouldScan ends the loop without that event. Every exit path resets the fields so
        /// StartBackgroundTask can run again.
        /// </summary>
        private async Task BackGroundTask(CancellationToken managementCancellationToken)
        {
            _analyticsService.LogDiagnostics("Background Task Started");

            try
            {
                while (ShouldScan())
                {
                    await DisconnectionCheck();

                    // Checked between steps because the connection task itself does not observe
                    // this token.
                    managementCancellationToken.ThrowIfCancellationRequested();

                    if (_bluetoothLe.IsAvailable && _bluetoothLe.IsOn)
                    {
                        await BackgroundConnectionTask();
                        managementCancellationToken.ThrowIfCancellationRequested();
                    }

                    // A cancellation during the delay throws TaskCanceledException, which is the
                    // usual way StopBackgroundTask ends the loop.
                    await Task.Delay(TimeSpan.FromSeconds(BackgroundDelayTimeOut), managementCancellationToken);
                }
            }
            catch (TaskCanceledException)
            {
                _analyticsService.LogDiagnostics("Background Task Cancelled");
                BackgroundCancelled?.Invoke(this, new EventArgs());
            }
            catch (OperationCanceledException)
            {
                _analyticsService.LogDiagnostics("Background Task Cancelled");
                BackgroundCancelled?.Invoke(this, new EventArgs());
            }
            catch (Exception e)
            {
                _analyticsService.Error(e);
                BackgroundCancelled?.Invoke(this, new EventArgs());
            }

            _analyticsService.LogDiagnostics("Background Service shutdown", new Dictionary<string, string>
            {
                { "LastMessageSent", LastMessageSent.ToString() },
                { "LastMessageReceived", LastMessageReceived.ToString() }
            });
            // These three fields are reset last, after the shutdown log, so BackgroundTaskIsActive
            // stays true until the loop is fully done.
            _managementCancellationTokenSource = null;
            _managementTaskStarted = false;
            _managementTask = null;
        }

        /// <summary>
        /// Disconnects when a write is outstanding and both the last write and the last reply are
        /// more than DisconnectionCheckTimeOut seconds old. For example, with the default of 10, a
        /// write at t=0, the last reply at t=-5 and a check at t=11 pass all three tests and
        /// trigger a disconnect.
        /// </summary>
        private async Task DisconnectionCheck()
        {
            // MinValue means no write since the last disconnect, so the check does nothing.
            if (LastMessageSent != DateTimeOffset.MinValue)
            {
                // 10 seconds of radio silence, something's wrong
                if (DateTimeOffset.UtcNow > LastMessageReceived.AddSeconds(DisconnectionCheckTimeOut))
                {
                    // 10 seconds after last sent and between last received and last sent, disconnect the device
                    if (DateTimeOffset.UtcNow > LastMessageSent.AddSeconds(DisconnectionCheckTimeOut) &&
                        LastMessageSent > LastMessageReceived)
                    {
                        // A null device skips the adapter disconnect in DisconnectDevice, but the
                        // waiters are still released, the characteristics cleared and the state
                        // reset.
                        await DisconnectDeviceWithCompletionAsync(null, "Disconnection Check triggered");
                    }
                }
            }
        }

        /// <summary>
        /// Reuses a search source that is still set, otherwise starts a new 60 s window;
        /// SearchAndConnectBackGroundTaskAsync sets it to null afterwards.
        /// </summary>
        private async Task BackgroundConnectionTask()
        {
            _analyticsService.LogDiagnostics("BackgroundConnectionTask-Start");

            if (_searchCancellationTokenSource == null)
            {
                _searchCancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(60));
                _searchCancellationToken = _searchCancellationTokenSource.Token;
                _searchCancellationToken.Register(() =>
                {
                });
            }

            await SearchAndConnectBackGroundTaskAsync(_searchCancellationToken);

            _analyticsService.LogDiagnostics("BackgroundConnectionTask-Complete");
        }

        /// <summary>
        /// One background pass: discover the current user's active device, connect within 10 s and
        /// run the handshake. Cancellation and errors move the state to SearchCancelled or
        /// SearchException only when it is still Searching, then reset it to idle.
        /// </summary>
        private async Task<DeviceConnectionInformation> SearchAndConnectBackGroundTaskAsync(CancellationToken searchCancellationToken)
        {
            _analyticsService.LogDiagnostics("SearchAndConnectBackGroundTaskAsync-Started");

            List<IDevice> deviceList = new List<IDevice>();
            IDevice discoveredDevice = null;

            // When the manager is busy, such as during a user search or an open connection, the
            // pass only logs the adapter state and returns failure.
            if (IsAvailable())
            {
                _analyticsService.LogDiagnostics("Background Search");

                CurrentConnectionManagerState = ConnectionManagerState.Searching;

                // CurrentUser must be non-null here. The loop's ShouldScan check ensures this at
                // the start of the pass, but a logout in between would throw into the catch below.
                var currentDevice = _algorithmDataProvider.GetDeviceRecord(d =>
                    d.IsActive && d.UserId == _loginAssistant.CurrentUser.UserId);
                var currentDeviceId = new TORNERIADevice();
                if (currentDevice != null)
                {
                    currentDeviceId.Name = currentDevice.DeviceName;
                    currentDeviceId.DeviceId = currentDevice.DeviceId;
                }

                try
                {
                    discoveredDevice = await DiscoverSingleDevice(currentDeviceId.Name, deviceList);

                    // The 60 s search token is checked only here, after discovery; it does not
                    // shorten the discovery scan itself.
                    searchCancellationToken.ThrowIfCancellationRequested();
                    _searchCancellationTokenSource = null;

                    if (discoveredDevice != null)
                    {
                        CurrentConnectionManagerState = ConnectionManagerState.Connecting;

                        var connectionCancellationTokenSource =
                            new CancellationTokenSource(TimeSpan.FromSeconds(10));
                        var connectionCancellationToken = connectionCancellationTokenSource.Token;
                        connectionCancellationToken.Register(() =>
                        {
                            _analyticsService.LogDiagnostics("Background Search Cancelled");
                        });

                        try
                        {
                            // A connect failure or timeout is only logged; RetrieveCharacteristics
                            // then checks the device state and disconnects when the device is not
                            // connected.
                            await _adapter.ConnectToDeviceAsync(discoveredDevice, default(ConnectParameters),
                                connectionCancellationToken);
                        }
                        catch (Exception e)
                        {
                            _analyticsService.Error(e);
                        }

                        connectionCancellationTokenSource.Dispose();

                        // Its result is never null, so this pass returns it whatever the
                        // connection flags say; the Complete-Fail log below is reached only when
                        // no device was found or an exception was caught.
                        var result = await RetrieveCharacteristics(discoveredDevice);

                        if (result != null)
                        {
                            _analyticsService.LogDiagnostics("SearchAndConnectBackGroundTaskAsync-Complete-Success");
                            return result;
                        }
                    }
                    else
                    {
                        TryResetConnectionState();
                    }
                }
                catch (TaskCanceledException)
                {
                    SearchCancelled?.Invoke(this, new EventArgs());
                    // Cancellation that happens after the state has moved to Connecting leaves
                    // that state alone.
                    if (CurrentConnectionManagerState == ConnectionManagerState.Searching)
                    {
                        CurrentConnectionManagerState = ConnectionManagerState.SearchCancelled;
                        TryResetConnectionState();
                    }
                }
                catch (OperationCanceledException)
                {
                    SearchCancelled?.Invoke(this, new EventArgs());
                    if (CurrentConnectionManagerState == ConnectionManagerState.Searching)
                    {
                        CurrentConnectionManagerState = ConnectionManagerState.SearchCancelled;
                        TryResetConnectionState();
                    }
                }
                catch (Exception e)
                {
                    _analyticsService.Error(e);
                    SearchCancelled?.Invoke(this, new EventArgs());
                    if (CurrentConnectionManagerState == ConnectionManagerState.Searching)
                    {
                        CurrentConnectionManagerState = ConnectionManagerState.SearchException;
                        TryResetConnectionState();
                    }
                }
                finally
                {
                    // Cleared on every outcome so the next loop pass creates a new 60 s window.
                    _searchCancellationTokenSource = null;
                }
            }
            else
            {
                var connectedDevice = string.Empty;

                if (_adapter != null && _adapter.ConnectedDevices != null && _adapter.ConnectedDevices.Any())
                {
                    foreach (var device in _adapter.ConnectedDevices)
                    {
                        if (!string.IsNullOrEmpty(connectedDevice))
                        {
                            connectedDevice += ", ";
                        }

                        connectedDevice += device.Name;
                    }
                }

                _analyticsService.LogDiagnostics("Background Search Not Available", new Dictionary<string, string>
                {
                    { "ManagerState", CurrentConnectionManagerState.ToString() },
                    { "Scanning", _adapter?.IsScanning.ToString() },
                    { "HasConnectedDevices", _adapter?.ConnectedDevices?.Any().ToString() },
                    { "ConnectedDevice", connectedDevice }
                });
            }

            _analyticsService.LogDiagnostics("SearchAndConnectBackGroundTaskAsync-Complete-Fail");


            return new DeviceConnectionInformation { Device = discoveredDevice, SuccessfulConnection = false };
        }

        /// <summary>
        /// Needs the device to be Connected or Connecting; otherwise it disconnects and returns all
        /// flags false. On success it waits for the whole handshake and copies the device and
        /// success flag from the completion result.
        /// </summary>
        private async Task<DeviceConnectionInformation> RetrieveCharacteristics(IDevice discoveredDevice)
        {
            var completionResult = new DeviceConnectionInformation();

            if (discoveredDevice?.State == DeviceState.Connected || discoveredDevice?.State == DeviceState.Connecting)
            {
                CurrentConnectionManagerState = ConnectionManagerState.Connected;

                // The waiter is created before GetCharacteristics so that failure replies arriving
                // during the handshake find a source to complete.
                if (_setDeviceIdCompletionTaskProvider == null)
                {
                    _setDeviceIdCompletionTaskProvider = new TaskCompletionSource<DeviceConnectionInformation>();
                }

                _completionTask = _setDeviceIdCompletionTaskProvider.Task;

                try
                {
                    if (await GetCharacteristics(discoveredDevice))
                    {
                        completionResult.CharacteristicsRetrieved = true;

                        // No timer guards this await. It ends when HandleGetModuleTickCompleted
                        // reports success, or when a disconnect event or a failure path reports
                        // failure.
                        var result = await _completionTask;
                        if (result != null)
                        {
                            completionResult.Device = result.Device;
                            completionResult.SuccessfulConnection = result.SuccessfulConnection;
                            completionResult.DeviceIdRetrieved = true;
                        }

                        // The field is set to null here as well as by the completers, so the next
                        // connection creates its own source.
                        _setDeviceIdCompletionTaskProvider = null;
                        return completionResult;
                    }
                }
                catch (Exception e)
                {
                    _analyticsService.Error(e);
                }
            }
            else
            {
                // Also covers a null device: DisconnectDevice skips the adapter call and logs the
                // failed request, but still releases the waiters.
                await DisconnectDeviceWithCompletionAsync(discoveredDevice, "Characteristics not Connected");
                TryResetConnectionState();
            }

            return completionResult;
        }

        /// <summary>
        /// Scans for up to 10 s in Balanced mode, ending early when the target name advertises,
        /// then returns the first device with that name from the adapter results plus advertised
        /// devices. The given list is appended to, not cleared.
        /// </summary>
        private async Task<IDevice> DiscoverSingleDevice(string deviceName, IList<IDevice> result)
        {
            _advertisedDevices.Clear();

            try
            {
                // If a scan is already running, no new scan starts, and the method reads whatever
                // that scan has found so far.
                if (!_adapter.IsScanning)
                {

                    _analyticsService.LogDiagnostics("Discover", new Dictionary<string, string> { ["SearchName"] = deviceName });

                    _adapter.ScanTimeout = 10 * MillisecondsPerSecond;
                    _adapter.ScanMode = ScanMode.Balanced;

                    // The 10 s timer runs from creation, and the field is set to null after the
                    // scan so the next discovery gets a new 10 s window.
                    if (_scanCancellationTokenSource == null)
                    {
                        _scanCancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(10));
                    }

                    var scanCancellationToken = _scanCancellationTokenSource.Token;
                    scanCancellationToken.Register(() =>
                    {
                        _analyticsService.LogDiagnostics("DiscoverCancelled", new Dictionary<string, string> { ["SearchName"] = deviceName });
                    });

                    // Lets FastAdapterAdvertise cancel the scan the moment a device with this name
                    // advertises, instead of waiting for the timeout.
                    _advertiseSearchName = deviceName;
                    await _adapter.StartScanningForDevicesAsync(new Guid[] { BluetoothUUIDs.STU }, null, false, scanCancellationToken);

                }
                else
                {
                    _analyticsService.LogDiagnostics("DiscoverAlreadyScanning");
                }
            }
            catch (TaskCanceledException)
            {
                // Cancellation here is usually the early stop on a matching advertisement, yet it
                // still raises SearchCancelled for subscribers.
                SearchCancelled?.Invoke(this, new EventArgs());
            }
            catch (OperationCanceledException)
            {
                SearchCancelled?.Invoke(this, new EventArgs());
            }
            catch (Exception e)
            {
                _analyticsService.Error(e);
            }

            _scanCancellationTokenSource = null;

            if (_adapter.DiscoveredDevices != null)
            {
                foreach (var device in _adapter.DiscoveredDevices)
                {
                    result.Add(device);
                }
            }
            if (_advertisedDevices != null)
            {
                foreach (var item in _advertisedDevices)
                {
                    // The null-conditional tolerates null entries already in the list.
                    if (result.All(x => x?.Name != item.Name))
                    {
                        result.Add(item);
                    }
                }
            }

            try
            {
                //Stop Scanning can fail because of actual connection, therefore be safe and wrap in try/catch
                if (_adapter.IsScanning)
                {
                    await _adapter.StopScanningForDevicesAsync();
                }
            }
            catch (Exception e)
            {
                _analyticsService.Error(e);
            }

            // A null deviceName matches only devices whose name is also null.
            var firstDevice = result.FirstOrDefault(x => x.Name == deviceName);

            _analyticsService.LogDiagnostics("Discover finished", new Dictionary<string, string> { ["SearchName"] = deviceName, ["DeviceFound"] = (firstDevice != null).ToString() });

            return firstDevice;
        }

        /// <summary>
        /// Handler for the discovery scan only: it records each named device once and cancels the
        /// discovery scan when the name matches _advertiseSearchName. While the app is in the
        /// background it only logs.
        /// </summary>
        private void AdapterOnDeviceAdvertised(object sender, DeviceEventArgs e)
        {
            if (AppIsInBackground)
            {
                _analyticsService.LogDiagnostics("Device advertised", new Dictionary<string, string> { ["Device"] = e.Device.Name, ["Ignored"] = "true" });
                return;
            }

            if (e?.Device != null && !string.IsNullOrEmpty(e.Device.Name))
            {
                if (_advertisedDevices.All(x => x.Name != e.Device.Name))
                {
                    _advertisedDevices.Add(e.Device);
                }

                _analyticsService.LogDiagnostics("Device advertised", new Dictionary<string, string> { { "Device", e.Device.Name } });

                if (e.Device.Name.Equals(_advertiseSearchName))
                {
                    try
                    {
                        _scanCancellationTokenSource?.Cancel();
                    }
                    catch
                    {
                        // Cancel can be called even after the source is disposed
                    }
                }
            }
        }

        /// <summary>
        /// The advertisement handler attached in the constructor. In the background it ends both
        /// scans at once; in the foreground it records each named device once, ends a fast scan 5 s
        /// after the first named advertisement, and ends a discovery scan as soon as its target
        /// name appears.
        /// </summary>
        private void FastAdapterAdvertise(object sender, DeviceEventArgs e)
        {
            if (AppIsInBackground)
            {
                _analyticsService.LogDiagnostics("Device advertised", new Dictionary<string, string> { ["Device"] = e.Device.Name, ["Ignored"] = "true" });

                try
                {
                    // Ending both scans on the first advertisement means scans started while the
                    // app is in the background return almost at once with what they have.
                    _fastSearchCancellationSource?.Cancel();
                    _scanCancellationTokenSource?.Cancel();
                }
                catch (Exception ex)
                {
                    _analyticsService.Error(ex);
                }

                return;
            }

            try
            {
                _analyticsService.LogDiagnostics("Device advertised", new Dictionary<string, string> { ["DeviceName"] = e?.Device?.Name, ["SearchName"] = _advertiseSearchName });
                if (e?.Device != null && !string.IsNullOrEmpty(e.Device.Name))
                {
                    if (_advertisedDevices.All(x => x.Name != e.Device.Name))
                    {
                        _advertisedDevices.Add(e.Device);
                    }


                    // CancelAfter and then setting the field to null makes only the first named
                    // advertisement set the deadline. For example, devices advertising at 1 s and
                    // 3 s of a 10 s scan end it at 6 s.
                    _fastSearchCancellationSource?.CancelAfter(TimeSpan.FromSeconds(5)); //wait 5 seconds; if other devices are advertised in succession
                    _fastSearchCancellationSource = null;
                    
                    // Equals on the name is false when _advertiseSearchName is null or empty, so
                    // full searches never cancel the discovery source here.
                    if (e.Device.Name.Equals(_advertiseSearchName))
                    {
                        try
                        {
                            _scanCancellationTokenSource?.Cancel();
                        }
                        catch
                        {
                            // Cancel can be called even after the source is disposed
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _analyticsService.Error(ex);
            }
        }

        /// <summary>
        /// Sends the command byte 17 followed by the user id bytes from ToSimpleByteArray. The
        /// reply handler for it then moves the handshake on to GetDeviceId.
        /// </summary>
        public async Task SetUserIdAsync(IDevice device, Guid userId)
        {
            var value = userId.ToSimpleByteArray();

            byte[] bytes = new byte[] { 17 }.Concat(value).ToArray();

            try
            {
                // WriteCharacteristic handles a missing reply itself by disconnecting; only
                // exceptions that escape it are logged here.
                await WriteCharacteristic(device, _commandCharacteristic, bytes);
            }
            catch (Exception e)
            {
                _analyticsService.Error(e);
            }
        }

        /// <summary>
        /// Runs on a pool task for each response notification. The first byte selects the handler;
        /// for first byte 6, byte 2 and then byte 1 choose the sub-case. Each recognised reply
        /// releases the waiting write before the next command is sent. A reply too short for an
        /// index throws and is only logged.
        /// </summary>
        public async Task ProcessBluetoothResponseAsync(byte[] response, IDevice device)
        {
            LastMessageReceived = DateTimeOffset.UtcNow;

            _analyticsService.LogDiagnostics("BluetoothMessage", new Dictionary<string, string> { ["Device"] = device.Name });

            try
            {
                // Unknown first bytes disconnect the device, so any reply shape not listed here
                // ends the connection.
                switch (response[0])
                {
                    case 6:
                        // Byte 2 equal to 1 leads to the test-record branches, which byte 1 then
                        // selects.
                        if (response[2] == 1)
                        {
                            switch (response[1])
                            {
                                case 1:
                                    // This reply means a record is ready: the data characteristic
                                    // is read and the next record is requested; a false result
                                    // ends the connection.
                                    if (!await ProcessGetTestRecordOkAsync(device, response))
                                    {
                                        await DisconnectDeviceWithCompletionAsync(device, "Test Record Failed");
                                    }
                                    break;
                                case 11:
                                    _analyticsService.LogDiagnostics("Timestamp Error", new Dictionary<string, string> { { "Device Name", device.Name } });

                                    await _bluetoothDataProcessor.ProcessDatabaseTimestampErrorAsync(response, device);
                                    // Releasing the write waiter before disconnecting lets the
                                    // pending WriteCharacteristic return the reply instead of
                                    // timing out.
                                    UpdateReadCompletion(device, response, "DatabaseTimestampError");
                                    await HandleNoTestRecordDataFound(device, "DatabaseTimestampError");
                                    break;
                                case 6:
                                    await _bluetoothDataProcessor.ProcessGetTestRecordNoDataAsync(response, device);
                                    UpdateReadCompletion(device, response, "NoRecordsFound");
                                    await HandleNoTestRecordDataFound(device, "NoRecordsFound");
                                    break;
                                default:
                                    await DisconnectDeviceWithCompletionAsync(device,
                                        $"Unknown Get Next After response {response[1]}");
                                    break;
                            }
                        }
                        else if (response[2] == 17)
                        {
                            bool success = await _bluetoothDataProcessor.ProcessSetUserIdResponseAsync(response, device);
                            // The waiting SetUserIdAsync write is released first, because the next
                            // command needs the semaphore that write still holds.
                            UpdateReadCompletion(device, response, "SetUserId");
                            await HandleSetUserIdCompleted(success, device);
                        }
                        else
                        {
                            await DisconnectDeviceWithCompletionAsync(device,
                                $"Unknown General response {response[2]}");
                        }

                        break;
                    // Reply to GetDeviceId, whose command byte is 34. An empty processed id
                    // disconnects; otherwise the raw reply is stored per device name and the
                    // handshake moves to GetModuleTick.
                    case 34:
                        string response1 = await _bluetoothDataProcessor.ProcessGetDeviceIdResponseAsync(response, device);
                        if (!string.IsNullOrEmpty(response1))
                        {

                            UpdateReadCompletion(device, response, "ReportDeviceId");

                            if (_deviceIdResponses.ContainsKey(device.Name))
                            {
                                _deviceIdResponses[device.Name] = response;
                            }
                            else
                            {
                                _deviceIdResponses.Add(device.Name, response);
                            }

                            await HandleGetDeviceIdCompleted(device, response1);
                        }
                        else
                        {
                            await DisconnectDeviceWithCompletionAsync(device, "GetDeviceIDFailed " + response1);
                        }

                        break;
                    // Reply to GetModuleTick, whose command byte is 7. The processor receives the
                    // stored device-id replies; a null result cancels the write waiter and reports
                    // handshake failure.
                    case 7:
                        byte[] response6 = await _bluetoothDataProcessor.ProcessGetModuleTickResponseAsync(response, device, _deviceIdResponses);
                        if (response6 != null)
                        {
                            UpdateReadCompletion(device, response, "ReportCurrentTime");

                            await HandleGetModuleTickCompleted(device, response6);
                        }
                        else
                        {
                            _readCompletionSource?.TrySetCanceled();
                            _setDeviceIdCompletionTaskProvider?.TrySetResult(new DeviceConnectionInformation { Device = device, SuccessfulConnection = false });
                        }

                        break;
                    // Reply that completes the characteristics waiter in GetCharacteristics and
                    // then starts the handshake by sending the user id; a false result ends both
                    // waiters with failure.
                    case 11:
                        bool response5 = await _bluetoothDataProcessor.ProcessIndicationEnabledResponseAsync(response, device);
                        if (response5)
                        {
                            UpdateCharacteristicCompletion(device, response, "IndicationEnabledResponse");
                            await HandleProcessIndicationEnabled(device);
                        }
                        else
                        {
                            _characteristicsCompletionSource?.TrySetCanceled();
                            _setDeviceIdCompletionTaskProvider?.TrySetResult(new DeviceConnectionInformation { Device = device, SuccessfulConnection = false });
                        }

                        break;
                    // Waits the number of seconds in byte 1 and then disconnects; no write waiter
                    // is released on this branch.
                    case 8:
                        await ProcessForceDisconnectAsync(device, response);
                        break;
                    default:
                        await DisconnectDeviceWithCompletionAsync(device,
                            $"Unknown Initial response {response[0]}");
                        break;
                }
            }
            catch (Exception e)
            {
                _analyticsService.Error(e);
            }
        }

        /// <summary>
        /// TrySetResult does nothing when no write is waiting or the waiter has already finished,
        /// so a late or extra reply is harmless here.
        /// </summary>
        private void UpdateReadCompletion(IDevice device, byte[] response, string completionType)
        {
            _analyticsService.LogDiagnostics("Device Read", new Dictionary<string, string> { ["Device"] = device.Name, ["Type"] = completionType });

            _readCompletionSource?.TrySetResult(response);
        }

        private void UpdateCharacteristicCompletion(IDevice device, byte[] response, string completionType)
        {
            _analyticsService.LogDiagnostics("Device Characteristic", new Dictionary<string, string> { ["Device"] = device.Name, ["Type"] = completionType });

            _characteristicsCompletionSource?.TrySetResult(response);
            // Setting this source to null makes its pending 10 s timer callback skip cancelling
            // the waiters that have just completed.
            _characteristicsCancellationSource = null;
        }

        /// <summary>
        /// Trims the tick to 8 bytes and sends it after command byte 1. A 9-byte all-zero tick
        /// loses its last byte; any other tick longer than 8 bytes keeps the 8 bytes that start at
        /// BluetoothConsts.ModuleTime. An 8-byte tick is sent unchanged.
        /// </summary>
        public async Task<bool> GetTestRecord(IDevice device, byte[] tick)
        {
            // v1089+ send back the moduletime as part of the response to the getdeviceid command - trim it off the tick when being send back to module
            if (tick.Length == 9)
            {
                if (tick.All(x => x == 0))
                {
                    tick = tick.Take(8).ToArray();
                }
            }

            // v1699+ send back the record type as part of the response to the getrecordid - need to remove this part as part of tick
            if (tick.Length > 8)
            {
                tick = tick.Skip(BluetoothConsts.ModuleTime).Take(8).ToArray();
            }

            // For example, an 8-byte tick becomes a 9-byte command: 1 followed by the tick.
            byte[] bytes = new byte[] { 1 }.Concat(tick).ToArray();

            try
            {
                await WriteCharacteristic(device, _commandCharacteristic, bytes);
              
                // True means the write call returned without throwing, not that a reply arrived; a
                // missing reply has already been handled in WriteCharacteristic by disconnecting.
                return true;
            }
            catch (Exception e)
            {
                _analyticsService.Error(e);
            }

            return false;
        }

        /// <summary>
        /// Second step of the handshake, sent after a successful set-user-id reply; its reply is
        /// handled by the branch for first byte 34.
        /// </summary>
        public async Task GetDeviceId(IDevice device)
        {
            var bytes = new byte[] { 34, 0 };

            try
            {
                await WriteCharacteristic(device, _commandCharacteristic, bytes);
            }
            catch (Exception e)
            {
                _analyticsService.Error(e);
            }
        }

        /// <summary>
        /// Third step of the handshake, sent after the device-id reply; its reply is handled by the
        /// branch for first byte 7.
        /// </summary>
        public async Task GetModuleTick(IDevice device)
        {
            var bytes = new byte[] { 7, 0 };

            try
            {
                await WriteCharacteristic(device, _commandCharacteristic, bytes);
            }
            catch (Exception e)
            {
                _analyticsService.Error(e);
            }
        }

        /// <summary>
        /// Reads one chunk from the data characteristic and asks the processor to parse it. A
        /// result with a Key releases the write waiter and requests the record after Key.LastTick,
        /// which chains the download record by record. A null Key cancels both waiters, publishes
        /// what has been synchronised and returns false.
        /// </summary>
        public async Task<bool> ReadTestRecordData(IDevice device, byte[] response)
        {
            if (_dataCharacteristic != null)
            {
                try
                {
                    // This read does not go through WriteCharacteristic, so it does not take the
                    // semaphore; it runs while the GetTestRecord write that brought this reply is
                    // still waiting.
                    var readResults = await _dataCharacteristic.ReadAsync();

                    if (readResults != null && readResults.Length > 0)
                    {
                        var processResults = _bluetoothDataProcessor.ProcessTestData(readResults);

                        if (processResults.Key != null)
                        {
                            UpdateReadCompletion(device, response, "GetTestRecord");

                            // get the next result - the last tick returned in processResults is where we need to get after
                            return await GetTestRecord(device, processResults.Key.LastTick);
                        }
                        else
                        {
                            // Bad thing happened when synchronizing test data, we need to cancel out the read and the command completion tasks
                            _readCompletionSource?.TrySetCanceled();
                            // Cancelling both waiters frees the write that is still waiting for
                            // this record, instead of letting it run to its timeout.
                            _characteristicsCompletionSource?.TrySetCanceled();

                            await _bluetoothDataProcessor.SynchroniseAndPublish();
                        }
                    }
                }
                catch (Exception e)
                {
                    _analyticsService.Error(e);
                }
            }

            _ = _dataCharacteristic;

            // False leads the caller, the 6/1 reply branch, to disconnect with "Test Record
            // Failed".
            return false;
        }

        /// <summary>
        /// Continues the handshake with GetDeviceId on success and ends the connection on failure.
        /// </summary>
        private async Task HandleSetUserIdCompleted(bool success, IDevice device)
        {
            if (success)
            {
                await GetDeviceId(device).ConfigureAwait(false);
            }
            else
            {
                await DisconnectDeviceWithCompletionAsync(device, "HandleSetUserIdCompleted failed");
            }
        }

        /// <summary>
        /// Returns the attempted connections for the current user
        /// </summary>
        /// <returns></returns>
        public List<AttemptedConnections> GetAttemptedConnections()
        {
            // Filters in the data provider by the current user's id; CurrentUser must be non-null.
            return
                _algorithmDataProvider.GetAttemptedConnectionsList(
                    x => x.UserId == _loginAssistant.CurrentUser.UserId);

        }

        /// <summary>
        /// Insert the atempted connection for the current user, delete all attempted connections linked to the user first
        /// </summary>
        /// <param name="value"></param>
        public void InsertAttemptedConnections(string value)
        {
            // Removes only the first stored record for the current user, if there is one, before
            // inserting the new one. For example, with one earlier record naming another device,
            // that record is deleted and the new device name is stored.
            var attemptedConnection = _algorithmDataProvider.GetAllAttemptedConnections().FirstOrDefault(x => x.UserId == _loginAssistant.CurrentUser.UserId);

            if (attemptedConnection != null)
            {
                _algorithmDataProvider.DeleteAttemptedConnection(attemptedConnection);
            }

            _algorithmDataProvider.InsertOrUpdateAttemptedConnection(new AttemptedConnections()
            {

                UserId = _loginAssistant.CurrentUser.UserId,
                DeviceName = value
            });
        }

        public void DeleteAttemptedConnection(string value)
        {
            // The value argument does not affect which record is removed; the first record of the
            // current user is deleted whatever device it names.
            var attemptedConnection = _algorithmDataProvider.GetAllAttemptedConnections().FirstOrDefault(x => x.UserId == _loginAssistant.CurrentUser.UserId);

            if (attemptedConnection != null)
            {
                _algorithmDataProvider.DeleteAttemptedConnection(attemptedConnection);
            }
        }

        /// <summary>
        /// An empty id stops the handshake here; the caller has already disconnected in that case.
        /// </summary>
        private async Task HandleGetDeviceIdCompleted(IDevice device, string deviceId)
        {
            if (!string.IsNullOrEmpty(deviceId))
            {
                await GetModuleTick(device).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Final handshake step: report success, clear the attempted-connection record of this
        /// device, then start downloading test records from the current tick.
        /// </summary>
        private async Task HandleGetModuleTickCompleted(IDevice device, byte[] currentTick)
        {
            // must notify completion transaction of success, prevents unnecessary timeout
            _setDeviceIdCompletionTaskProvider?.TrySetResult(new DeviceConnectionInformation { Device = device, SuccessfulConnection = true });
            // Setting the field to null after completing it means later disconnect events find no
            // waiter, so the success result stays in place.
            _setDeviceIdCompletionTaskProvider = null;

            var connections = GetAttemptedConnections();
            if(connections!=null && connections.Any(x => x.DeviceName == device.Name))
            {
                DeleteAttemptedConnection(device.Name);
            }

            // A null or empty tick ends the handshake without asking for records.
            if (currentTick != null && currentTick.Length > 0)
            {
                await GetTestRecord(device, currentTick).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Joins the bytes as two uppercase hex digits each; for example, { 0x0A, 0xFF } gives
        /// "0AFF". Null gives a fixed placeholder text.
        /// </summary>
        private string UserIdToString(byte[] lastTick)
        {
            string returnValue = string.Empty;

            if (lastTick != null)
            {
                foreach (byte lastBytes in lastTick)
                {
                    returnValue = returnValue + lastBytes.ToString("X2");
                }
            }
            else
            {
                returnValue = "No User Id";
            }

            return returnValue;
        }

        /// <summary>
        /// Same hex formatting as UserIdToString, with a different placeholder for null.
        /// </summary>
        private string ModuleTickToString(byte[] lastTick)
        {
            string returnValue = string.Empty;

            if (lastTick != null)
            {
                foreach (byte lastBytes in lastTick)
                {
                    returnValue = returnValue + lastBytes.ToString("X2");
                }
            }
            else
            {
                returnValue = "No Module Tick";
            }

            return returnValue;
        }

        private async Task<bool> HandleGetTestRecordDataFound(IDevice device, byte[] response)
        {
            return await ReadTestRecordData(device, response).ConfigureAwait(false);
        }

        /// <summary>
        /// Without a current user there is no id to send, so the device is disconnected instead of
        /// moving on to the set-user-id step.
        /// </summary>
        private async Task HandleProcessIndicationEnabled(IDevice device)
        {
            if (_loginAssistant.CurrentUser != null)
            {
                await SetUserIdAsync(device, _loginAssistant.CurrentUser.UserId.ToGuid()).ConfigureAwait(false);
            }
            else
            {
                await DisconnectDeviceWithCompletionAsync(device, "Indication Enabled failed");
            }
        }

        private async Task HandleNoTestRecordDataFound(IDevice device, string reason)
        {
            await DisconnectDeviceWithCompletionAsync(device, reason);
        }

        private async Task HandleBluetoothDeviceDisconnected(IDevice device, string reason)
        {
            await DisconnectDeviceWithCompletionAsync(device, reason);
        }

        /// <summary>
        /// Releases every waiter before touching the adapter: the write waiter is cancelled and the
        /// handshake waiter gets failure. LastMessageSent is reset so DisconnectionCheck stops
        /// firing, and the state moves to Disconnecting before the adapter disconnect.
        /// </summary>
        private async Task DisconnectDeviceWithCompletionAsync(IDevice device, string reason)
        {
            _analyticsService.LogDiagnostics("Disconnect Device", new Dictionary<string, string> { ["Name"] = device?.Name, ["Reason"] = reason });

            _readCompletionSource?.TrySetCanceled();
            _setDeviceIdCompletionTaskProvider?.TrySetResult(new DeviceConnectionInformation { Device = device, SuccessfulConnection = false });
            _setDeviceIdCompletionTaskProvider = null;

            LastMessageSent = DateTimeOffset.MinValue;

            CurrentConnectionManagerState = ConnectionManagerState.Disconnecting;

            // Called from inside WriteCharacteristic while the semaphore is held; this path sends
            // no writes, so it does not wait on the semaphore itself.
            await DisconnectDevice(device);
        }

        /// <summary>
        /// Stops notifications, detaches the handler and clears all three characteristics before
        /// asking the adapter to disconnect. Later writes therefore find null characteristics until
        /// GetCharacteristics runs again.
        /// </summary>
        private async Task DisconnectDevice(IDevice device)
        {
            if (_responseCharacteristic != null)
            {
                try
                {
                    await _responseCharacteristic.StopUpdatesAsync();
                }
                catch (Exception e)
                {
                    _analyticsService.Error(e);
                }
            }

            _valueUpdatedCount--;

            if (_responseCharacteristic != null)
            {
                _responseCharacteristic.ValueUpdated -= ResponseCharacteristic_ValueUpdated;
            }

            _responseCharacteristic = null;
            _commandCharacteristic = null;
            _dataCharacteristic = null;

            try
            {
                var connectedDevices = string.Empty;

                if (_adapter.ConnectedDevices != null)
                {
                    foreach (var connectedDevice in _adapter.ConnectedDevices)
                    {
                        if (!string.IsNullOrEmpty(connectedDevices))
                        {
                            connectedDevices += ", ";
                        }

                        connectedDevices += $"{connectedDevice.Name} {connectedDevice.Id}";
                    }
                }

                // The adapter is asked to disconnect only when a device is given and at least one
                // device is connected; otherwise only a failed request is logged. The state
                // becomes Disconnected only after a successful disconnect call.
                if (device != null && _adapter.ConnectedDevices != null && _adapter.ConnectedDevices.Any())
                {
                    _analyticsService.LogDiagnostics("DisconnectionRequest", new Dictionary<string, string> { ["device"] = device.Name, ["ConnectedDevices"] = connectedDevices });

                    await _adapter.DisconnectDeviceAsync(device);

                    CurrentConnectionManagerState = ConnectionManagerState.Disconnected;
                }
                else
                {
                    _analyticsService.LogDiagnostics("DisconnectionRequestFailed", new Dictionary<string, string> { ["device"] = device?.Name, ["ConnectedDevices"] = connectedDevices });
                }
            }
            catch (Exception e)
            {
                _analyticsService.Error(e);
            }

            // Runs even after a failed disconnect, so the state settles at Available or Disabled
            // whenever the adapter is idle.
            TryResetConnectionState();
        }

        /// <summary>
        /// Writes one command and blocks for up to ReadCompletionTimeout seconds for the reply that
        /// a reply handler feeds into _readCompletionSource. It returns the reply bytes, or null
        /// after disconnecting the device. The semaphore keeps one write in flight, so each reply
        /// pairs with the current write.
        /// </summary>
        private async Task<byte[]> WriteCharacteristic(IDevice device, ICharacteristic characteristic, byte[] data)
        {
            TaskCompletionSource<bool> writeCompletionSource;
            byte[] returnValue = null;
            var command = BluetoothCommands.ToString(data[0]);

            try
            {
                _analyticsService.LogDiagnostics("WriteCharacteristic", new Dictionary<string, string> { ["Command"] = command, ["State"] = "PreSemaphore" });
                await semaphore.WaitAsync();
                _analyticsService.LogDiagnostics("WriteCharacteristic", new Dictionary<string, string> { ["Command"] = command, ["State"] = "DuringSemaphore" });

                // poor mans "write with response", need confirmation before continuing with the next step
                LastMessageSent = DateTimeOffset.UtcNow;

                // A source left over from an earlier failure path is reused; otherwise a new one
                // is created for this write.
                if (_readCompletionSource == null)
                {
                    _readCompletionSource = new TaskCompletionSource<byte[]>();
                }

                byte[] readSuccessful = null;
                string errorInfo = "";

                if (characteristic != null)
                {
                    try
                    {
                        var stopwatch = new Stopwatch();
                        stopwatch.Start();

                        writeCompletionSource = new TaskCompletionSource<bool>();
                        // The plugin write runs through the main-thread dispatcher;
                        // writeCompletionSource lets this thread wait until that dispatched call
                        // has finished.
                        await _dispatcher.ExecuteOnMainThreadAsync(async () =>
                        {
                            await characteristic.WriteAsync(data);
                            returnValue = characteristic.Value;

                            writeCompletionSource.TrySetResult(true);
                        }, true);

                        await writeCompletionSource.Task;

                        stopwatch.Stop();
                        _analyticsService.LogDiagnostics("WriteCharacteristic", new Dictionary<string, string> { ["Command"] = command, ["State"] = "WriteComplete", ["WriteTimeMs"] = stopwatch.ElapsedMilliseconds.ToString() });
                    }
                    catch (TaskCanceledException)
                    {
                        errorInfo = "WTask";
                    }
                    catch (OperationCanceledException)
                    {
                        errorInfo = "WOp";
                    }
                    catch (Exception e)
                    {
                        errorInfo = "WExcept";
                        _analyticsService.Error(e);
                    }

                    // Runs even when the write threw, because a reply may still arrive and would
                    // complete the source.
                    try
                    {
                        // Task.WaitAny blocks this thread for up to 10000 ms with the default
                        // timeout and returns -1 on timeout. A cancelled source makes Result throw
                        // an AggregateException, which the general branch below records as REx.
                        if (Task.WaitAny(new Task[] { _readCompletionSource?.Task }, ReadCompletionTimeout * MillisecondsPerSecond) != -1)
                        {
                            readSuccessful = _readCompletionSource?.Task.Result;
                        }
                        else
                        {
                            errorInfo = $"Read completion timeout";
                        }

                    }
                    catch (TaskCanceledException)
                    {
                        errorInfo += ",RTask";
                    }
                    catch (OperationCanceledException)
                    {
                        errorInfo += ",ROp";
                    }
                    catch (Exception e)
                    {
                        errorInfo += ",REx";
                        _analyticsService.Error(e);
                    }

                    returnValue = readSuccessful;
                    // Cleared after every wait, so a reply that comes late completes nothing and
                    // the next write starts with a new source.
                    _readCompletionSource = null;
                }

                // No reply, whether from a failed write, a timeout or a cancellation, ends the
                // connection.
                if (readSuccessful == null)
                {

                    _analyticsService.LogDiagnostics("Failed Write Characteristic", new Dictionary<string, string> { ["Error"] = errorInfo, ["Command"] = command });

                    _readCompletionSource = null;

                    await DisconnectDeviceWithCompletionAsync(device, "Failed Write Characteristic");
                }

                return returnValue;
            }
            finally
            {
                // Released on every path, including after a disconnect or an exception, so the
                // next write can proceed.
                semaphore.Release();
                _analyticsService.LogDiagnostics("WriteCharacteristic", new Dictionary<string, string> { ["Command"] = command, ["State"] = "PostSemaphore" });
            }
        }

        /// <summary>
        /// Opens the STU service, gets the response, command and data characteristics, subscribes
        /// to response notifications and waits for the indication-enabled reply. A
        /// ReadCancellationTimeout timer cancels that wait. Returns true on a non-empty reply;
        /// otherwise it disconnects and returns false.
        /// </summary>
        public async Task<bool> GetCharacteristics(IDevice device)
        {
            if (_characteristicsCompletionSource == null)
            {
                _characteristicsCompletionSource = new TaskCompletionSource<byte[]>();
            }

            if (_characteristicsCancellationSource == null)
            {
                _characteristicsCancellationSource = new CancellationTokenSource(TimeSpan.FromSeconds(ReadCancellationTimeout));
                _characteristicsToken = _characteristicsCancellationSource.Token;
                // The callback cancels both waiters when the timer fires, unless
                // UpdateCharacteristicCompletion has already cleared the source to show that the
                // reply came.
                _characteristicsToken.Register(() =>
                {
                    if (_characteristicsCancellationSource != null)
                    {
                        if (_readCompletionSource != null)
                        {
                            _readCompletionSource?.TrySetCanceled();
                        }

                        if (_characteristicsCompletionSource != null)
                        {
                            _characteristicsCompletionSource?.TrySetCanceled();
                        }
                    }
                });
            }

            try
            {
                using (var service = await device.GetServiceAsync(BluetoothUUIDs.STU, _characteristicsToken))
                {
                    try
                    {
                        _valueUpdatedCount = _valueUpdatedCount + 1;
                        _responseCharacteristic = await service.GetCharacteristicAsync(BluetoothUUIDs.RESPONSE);
                        // The handler is attached before StartUpdatesAsync so the first
                        // notification, the indication-enabled reply, is not missed.
                        _responseCharacteristic.ValueUpdated += ResponseCharacteristic_ValueUpdated;

                        _commandCharacteristic = await service.GetCharacteristicAsync(BluetoothUUIDs.COMMAND);
                        _dataCharacteristic = await service.GetCharacteristicAsync(BluetoothUUIDs.DATA);

                        await _responseCharacteristic?.StartUpdatesAsync();

                        // This await has no token; it ends when the reply completes the source or
                        // when the timer callback or a notification without a device cancels it.
                        var result = await _characteristicsCompletionSource?.Task;

                        if (result != null && result.Length > 0)
                        {
                            _characteristicsCancellationSource = null;
                            _characteristicsCompletionSource = null;
                            return true;
                        }

                    }
                    catch (TaskCanceledException)
                    {
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch (Exception e)
                    {
                        _analyticsService.Error(e);
                    }
                }
            }
            catch (TaskCanceledException)
            {
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                _analyticsService.Error(e);
            }

            // Both sources are cleared before disconnecting so the next connection attempt creates
            // new ones.
            _characteristicsCancellationSource = null;
            _characteristicsCompletionSource = null;

            await DisconnectDeviceWithCompletionAsync(device, "GetCharacteristics failed");
            return false;
        }

        /// <summary>
        /// Hands each notification to a pool task so the handler returns at once. A notification
        /// with no device behind it cancels both waiters, so the pending write and the
        /// characteristics wait stop instead of timing out.
        /// </summary>
        private void ResponseCharacteristic_ValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
        {
            if (e.Characteristic?.Service?.Device != null)
            {
                if (_bluetoothValueCancellationSource == null)
                {
                    _bluetoothValueCancellationSource = new CancellationTokenSource();
                    _bluetoothValueToken = _bluetoothValueCancellationSource.Token;
                }

                Task.Factory.StartNew(async () =>
                {
                    // The characteristic value is read when the task runs, not when the event
                    // fires.
                    await ProcessBluetoothResponseAsync(e.Characteristic.Value, e.Characteristic.Service.Device).ConfigureAwait(false);
                }, _bluetoothValueToken);
            }
            else
            {
                _readCompletionSource?.TrySetCanceled();
                _characteristicsCompletionSource?.TrySetCanceled();
            }
        }

        public async Task<bool> ProcessGetTestRecordOkAsync(IDevice device, byte[] response)
        {
            return await HandleGetTestRecordDataFound(device, response);
        }

        /// <summary>
        /// Reads a single byte, so the result is between 0 and 255 seconds.
        /// </summary>
        private long ParseDisconnectTime(byte[] data, int position)
        {
            long disconnectTimeSeconds = (data[position]);

            return disconnectTimeSeconds;
        }

        /// <summary>
        /// Only a device that has an active record with this name is disconnected, and only after
        /// waiting the number of seconds in byte 1. Exceptions are logged and rethrown to
        /// ProcessBluetoothResponseAsync, which logs them again.
        /// </summary>
        public async Task<bool> ProcessForceDisconnectAsync(IDevice device, byte[] response)
        {
            try
            {
                long disconnectTimeSeconds = (long)ParseDisconnectTime(response, 1);

                DeviceRecord test =
                _algorithmDataProvider.GetDeviceList().Where(d => d.DeviceName == device.Name).FirstOrDefault(d => d.IsActive);

                if (test != null)
                {
                    // For example, byte 1 equal to 30 gives a 30000 ms delay. The delay holds only
                    // this processing task, not the write semaphore.
                    await Task.Delay((int)disconnectTimeSeconds * MillisecondsPerSecond);
                    await HandleBluetoothDeviceDisconnected(device, "ForceDisconnect");

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                _analyticsService.Error(e);
                throw;
            }
        }
    }
}
