// Stands in for Plugin.BLE's platform implementation (the phone's Bluetooth LE radio): the adapter scans
// the simulated holder in range, connects to it and carries reads, writes and indications to its GATT
// characteristics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE
{
    public class BluetoothLE : IBluetoothLE
    {
        private BluetoothState _state = BluetoothState.On;

        public IAdapter Adapter { get; } = new Adapter();
        public bool IsOn => _state == BluetoothState.On;
        public bool IsAvailable => _state != BluetoothState.Unavailable;

        public BluetoothState State
        {
            get => _state;
            // The setter is public in this stub and lets callers switch the simulated radio.
            // Plugin.BLE exposes State read-only and sets it from the platform. As there,
            // StateChanged fires only when the value actually changes.
            set
            {
                var old = _state;
                _state = value;
                if (old != value)
                {
                    StateChanged?.Invoke(this, new BluetoothStateChangedArgs(old, value));
                }
            }
        }

        public event EventHandler<BluetoothStateChangedArgs> StateChanged;
    }

    public class Adapter : IAdapter
    {
        /// <summary>Milliseconds between two advertisements of a holder.</summary>
        private const int AdvertisingInterval = 100;

        private readonly List<IDevice> _discovered = new List<IDevice>();
        private readonly List<IDevice> _connected = new List<IDevice>();
        private readonly Dictionary<SimulatedHolder, Device> _devices = new Dictionary<SimulatedHolder, Device>();
        private CancellationTokenSource _scan;

        public event EventHandler<DeviceEventArgs> DeviceAdvertised;
        public event EventHandler<DeviceEventArgs> DeviceConnected;
        public event EventHandler<DeviceEventArgs> DeviceDisconnected;
        public event EventHandler<DeviceErrorEventArgs> DeviceConnectionLost;
        public event EventHandler ScanTimeoutElapsed;

        public bool IsScanning => _scan != null;
        public int ScanTimeout { get; set; } = 10000;
        public ScanMode ScanMode { get; set; }
        public IReadOnlyList<IDevice> DiscoveredDevices => _discovered;
        public IReadOnlyList<IDevice> ConnectedDevices => _connected;

        /// <summary>
        /// Listens until ScanTimeout, StopScanningForDevicesAsync or the token ends the scan; the holder in
        /// range advertises every AdvertisingInterval ms. A second scan while one runs does nothing.
        /// </summary>
        public async Task StartScanningForDevicesAsync(Guid[] serviceUuids = null, Func<IDevice, bool> deviceFilter = null, bool allowDuplicatesKey = false, CancellationToken cancellationToken = default)
        {
            if (_scan != null)
            {
                Trace.Message("Adapter: Already scanning!");
                return;
            }

            var scan = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            _scan = scan;
            _discovered.Clear();
            var timeout = Task.Delay(ScanTimeout, scan.Token);
            try
            {
                while (!timeout.IsCompleted)
                {
                    var holder = SimulatedHolder.Current;
                    if (holder != null && (serviceUuids == null || serviceUuids.Length == 0 || serviceUuids.Contains(SimulatedHolder.ServiceUuid)))
                    {
                        var device = DeviceOf(holder);
                        if (deviceFilter == null || deviceFilter(device))
                        {
                            DeviceAdvertised?.Invoke(this, new DeviceEventArgs { Device = device });
                            if (!_discovered.Contains(device))
                            {
                                _discovered.Add(device);
                            }
                        }
                    }

                    await Task.WhenAny(timeout, Task.Delay(AdvertisingInterval));
                }

                if (!timeout.IsCanceled)
                {
                    Trace.Message("Adapter: Scan timeout has elapsed.");
                    ScanTimeoutElapsed?.Invoke(this, System.EventArgs.Empty);
                }
            }
            finally
            {
                _scan = null;
                scan.Dispose();
            }
        }

        public Task StopScanningForDevicesAsync()
        {
            _scan?.Cancel();
            return Task.CompletedTask;
        }

        public Task ConnectToDeviceAsync(IDevice device, ConnectParameters connectParameters = default, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var target = (Device)device;
            if (target.State == DeviceState.Connected)
            {
                return Task.CompletedTask;
            }

            if (target.Holder != SimulatedHolder.Current)
            {
                // Plugin.BLE reports a failed connection with DeviceConnectionException; this stub
                // throws InvalidOperationException instead. It also ignores connectParameters.
                throw new InvalidOperationException($"Device {device.Name} is out of range.");
            }

            target.Open(() => Lose(target));
            lock (_connected)
            {
                _connected.Add(target);
            }

            DeviceConnected?.Invoke(this, new DeviceEventArgs { Device = target });
            return Task.CompletedTask;
        }

        public Task DisconnectDeviceAsync(IDevice device)
        {
            var target = (Device)device;
            if (Drop(target))
            {
                DeviceDisconnected?.Invoke(this, new DeviceEventArgs { Device = target });
            }

            return Task.CompletedTask;
        }

        private void Lose(Device device)
        {
            if (Drop(device))
            {
                DeviceConnectionLost?.Invoke(this, new DeviceErrorEventArgs { Device = device });
            }
        }

        private bool Drop(Device device)
        {
            lock (_connected)
            {
                if (!_connected.Remove(device))
                {
                    return false;
                }
            }

            device.Close();
            return true;
        }

        private Device DeviceOf(SimulatedHolder holder)
        {
            lock (_devices)
            {
                if (!_devices.TryGetValue(holder, out var device))
                {
                    device = new Device(holder);
                    _devices.Add(holder, device);
                }

                return device;
            }
        }
    }

    /// <summary>The phone's handle on one holder; its GATT service lives while it is connected.</summary>
    public class Device : IDevice
    {
        private Service _service;

        internal Device(SimulatedHolder holder)
        {
            Holder = holder;
            // Android gives a device the id 00000000-0000-0000-0000-<its MAC address>.
            Id = new Guid(new byte[10].Concat(holder.DeviceId).ToArray());
            Name = holder.Name;
            AdvertisementRecords = new List<AdvertisementRecord> { new AdvertisementRecord(AdvertisementRecordType.ManufacturerSpecificData, holder.ManufacturerData) };
        }

        internal SimulatedHolder Holder { get; }
        public Guid Id { get; }
        public string Name { get; }
        public DeviceState State { get; private set; }
        public IList<AdvertisementRecord> AdvertisementRecords { get; }

        public Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var service = _service;
            return Task.FromResult<IService>(service != null && id == SimulatedHolder.ServiceUuid ? service : null);
        }

        internal void Open(Action lost)
        {
            _service = new Service(this);
            State = DeviceState.Connected;
            Holder.Connect(value => _service?.Indicate(value), lost);
        }

        internal void Close()
        {
            State = DeviceState.Disconnected;
            _service = null;
            Holder.Disconnect();
        }
    }

    public class Service : IService
    {
        private readonly Dictionary<Guid, Characteristic> _characteristics = new Dictionary<Guid, Characteristic>();

        internal Service(Device device)
        {
            Device = device;
            foreach (var id in SimulatedHolder.CharacteristicUuids)
            {
                _characteristics.Add(id, new Characteristic(this, id, device.Holder));
            }
        }

        public IDevice Device { get; }

        public Task<ICharacteristic> GetCharacteristicAsync(Guid id)
        {
            _characteristics.TryGetValue(id, out var characteristic);
            return Task.FromResult<ICharacteristic>(characteristic);
        }

        /// <summary>The holder sends its indications on the response characteristic.</summary>
        internal void Indicate(byte[] value)
        {
            _characteristics[SimulatedHolder.ResponseUuid].Update(value);
        }

        public void Dispose()
        {
        }
    }

    public class Characteristic : ICharacteristic
    {
        private readonly Guid _id;
        private readonly SimulatedHolder _holder;
        private bool _updating;

        internal Characteristic(Service service, Guid id, SimulatedHolder holder)
        {
            Service = service;
            _id = id;
            _holder = holder;
        }

        public byte[] Value { get; private set; }
        public IService Service { get; }
        public event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

        /// <summary>
        /// This stub ignores the token and skips the CanRead check that Plugin.BLE makes before
        /// reading.
        /// </summary>
        public Task<byte[]> ReadAsync(CancellationToken cancellationToken = default)
        {
            Value = _holder.Read(_id);
            return Task.FromResult(Value);
        }

        public Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = default)
        {
            // This stub always reports true, whatever the holder does with the data. It also skips
            // the CanWrite and null checks that Plugin.BLE makes before writing.
            Value = data;
            _holder.Write(_id, data);
            return Task.FromResult(true);
        }

        public Task StartUpdatesAsync(CancellationToken cancellationToken = default)
        {
            _updating = true;
            _holder.Subscribe(_id);
            return Task.CompletedTask;
        }

        public Task StopUpdatesAsync(CancellationToken cancellationToken = default)
        {
            // This stub only stops raising ValueUpdated. Plugin.BLE also turns the notifications
            // off on the peripheral, whereas here the holder keeps indicating and Update still
            // refreshes Value.
            _updating = false;
            return Task.CompletedTask;
        }

        internal void Update(byte[] value)
        {
            Value = value;
            if (_updating)
            {
                ValueUpdated?.Invoke(this, new CharacteristicUpdatedEventArgs(this));
            }
        }
    }
}
