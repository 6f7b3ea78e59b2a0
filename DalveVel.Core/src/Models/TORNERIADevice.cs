/*
 * SQLite entity describing a TORNERIADevice by name, signal strength, flag set, ownership and
 * device id.
 */
namespace DalveVel.Core.Models
{
    public class TORNERIADevice : Entity
    {
        public string Name { get; set; }

        public int RSSI { get; set; }

        public BluetoothDeviceFlags Symbols { get; set; }

        public bool HasOwnership { get; set; }

        public string DeviceId { get; set; }
    }
}
