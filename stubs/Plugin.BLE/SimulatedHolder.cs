// Stands in for the holder (the Bluetooth LE test reader) the app pairs with: it advertises the STU
// service, its name and icon bits, answers the commands written to it with one indication each, and
// serves its stored tests one by one, each encrypted AES-128-ECB with the user id it was sent.
using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Plugin.BLE
{
    public class SimulatedHolder
    {
        public static readonly Guid ServiceUuid = new Guid("9ee70010-4fd0-11e4-9030-0002a5d5c51b");
        internal static readonly Guid CommandUuid = new Guid("9ee72007-4fd0-11e4-9030-0002a5d5c51b");
        internal static readonly Guid ResponseUuid = new Guid("9ee72008-4fd0-11e4-9030-0002a5d5c51b");
        internal static readonly Guid DataUuid = new Guid("9ee72009-4fd0-11e4-9030-0002a5d5c51b");
        internal static readonly Guid[] CharacteristicUuids = { CommandUuid, ResponseUuid, DataUuid };

        /// <summary>Result bytes of a valid test; any other byte below 0x80 is an error code.</summary>
        public const byte Low = 0x80, High = 0x90, Peak = 0xA0;

        /// <summary>The holder in the phone's range; null when there is none.</summary>
        public static SimulatedHolder Current { get; set; } = new SimulatedHolder("DV1D4A07", 0x03, new byte[] { 0x00, 0x80, 0x25, 0x1D, 0x4A, 0x07 });

        private readonly object _lock = new object();
        private readonly List<byte[]> _tests = new List<byte[]>();
        private readonly Stopwatch _sincePowerUp = Stopwatch.StartNew();
        private Action<byte[]> _indicate;
        private Action _lost;
        private byte[] _userId;
        private byte[] _selected;

        public SimulatedHolder(string name, byte icons, byte[] deviceId)
        {
            Name = name;
            Icons = icons;
            DeviceId = deviceId;
        }

        public string Name { get; }

        /// <summary>The icons printed on the holder, one bit each, as it advertises them.</summary>
        public byte Icons { get; }

        public byte[] DeviceId { get; }

        public int PowerUpCount { get; private set; } = 1;

        /// <summary>Microseconds since the holder was last powered up.</summary>
        public long Tick => _sincePowerUp.Elapsed.Ticks / 10;

        /// <summary>Manufacturer-specific advertisement data: company id 0xFFFF (test use), then the flags byte.</summary>
        public byte[] ManufacturerData => new byte[] { 0xFF, 0xFF, Icons };

        public int TestCount
        {
            get { lock (_lock) return _tests.Count; }
        }

        /// <summary>
        /// Stores a test taken now: magic 2A 05, the result in byte 7, the tick (6 bytes) and power-up
        /// count (2 bytes) little-endian in bytes 24 to 31.
        /// </summary>
        public void TakeTest(byte result)
        {
            lock (_lock)
            {
                var record = new byte[48];
                record[0] = 0x2A;
                record[1] = 0x05;
                record[7] = result;
                Cursor().CopyTo(record, 24);
                _tests.Add(record);
            }
        }

        /// <summary>Switches the holder off and on: the tick restarts, the power-up count goes up, a link drops.</summary>
        public void PowerCycle()
        {
            Action lost;
            lock (_lock)
            {
                PowerUpCount++;
                _sincePowerUp.Restart();
                lost = _lost;
            }

            lost?.Invoke();
        }

        internal void Connect(Action<byte[]> indicate, Action lost)
        {
            lock (_lock)
            {
                _indicate = indicate;
                _lost = lost;
            }
        }

        internal void Disconnect()
        {
            lock (_lock)
            {
                _indicate = null;
                _lost = null;
                _userId = null;
                _selected = null;
            }
        }

        /// <summary>Indications enabled on the response characteristic are confirmed with 0B 01.</summary>
        internal void Subscribe(Guid characteristic)
        {
            if (characteristic == ResponseUuid)
            {
                Indicate(new byte[] { 0x0B, 0x01 });
            }
        }

        internal void Write(Guid characteristic, byte[] command)
        {
            if (characteristic != CommandUuid || command.Length == 0)
            {
                return;
            }

            byte[] reply;
            lock (_lock)
            {
                switch (command[0])
                {
                    case 0x11: // SetUserId
                        _userId = command.Length == 17 ? command.Skip(1).ToArray() : null;
                        reply = new byte[] { 0x06, (byte)(_userId != null ? 0x12 : 0x0A), 0x11 };
                        break;
                    case 0x22: // ReportDeviceId
                        reply = new byte[] { 0x22, 0x01 }.Concat(DeviceId).ToArray();
                        break;
                    case 0x07: // ReportCurrentTime
                        reply = new byte[] { 0x07, 0x01 }.Concat(Cursor()).ToArray();
                        break;
                    case 0x01 when command.Length == 9: // GetAfterNext: the first stored test after the cursor
                        var after = Order(command, 1);
                        _selected = _tests.FirstOrDefault(t => Order(t, 24) > after);
                        reply = new byte[] { 0x06, (byte)(_selected != null ? 0x01 : 0x06), 0x01 };
                        break;
                    default:
                        reply = new byte[] { 0x06, 0x0C, command[0] }; // command not recognised
                        break;
                }
            }

            Indicate(reply);
        }

        /// <summary>The data characteristic holds the test picked by the last GetAfterNext, encrypted.</summary>
        internal byte[] Read(Guid characteristic)
        {
            lock (_lock)
            {
                if (characteristic != DataUuid || _selected == null || _userId == null)
                {
                    return new byte[0];
                }

                using (var aes = Aes.Create())
                {
                    aes.Key = _userId;
                    return aes.EncryptEcb(_selected, PaddingMode.None);
                }
            }
        }

        private void Indicate(byte[] value)
        {
            Action<byte[]> indicate;
            lock (_lock)
            {
                indicate = _indicate;
            }

            indicate?.Invoke(value);
        }

        /// <summary>Tick (6 bytes) then power-up count (2 bytes), little-endian.</summary>
        private byte[] Cursor()
        {
            var tick = BitConverter.GetBytes(Tick);
            var puc = BitConverter.GetBytes((ushort)PowerUpCount);
            return tick.Take(6).Concat(puc).ToArray();
        }

        /// <summary>Position of a cursor in the holder's history: power-up count first, then tick.</summary>
        private static long Order(byte[] data, int at)
        {
            long tick = 0;
            for (var i = at + 5; i >= at; i--)
            {
                tick = (tick << 8) + data[i];
            }

            return ((long)(data[at + 6] | data[at + 7] << 8) << 48) + tick;
        }
    }
}
