/*
 * Pairs a BLE device with flags recording which connection steps succeeded: connecting, reading
 * characteristics and reading the device ID.
 */
using Plugin.BLE.Abstractions.Contracts;

namespace DalveVel.Core.Services.Bluetooth
{
    public class DeviceConnectionInformation
    {
        public IDevice Device { get; set; }
        public bool SuccessfulConnection { get; set; }
        public bool CharacteristicsRetrieved { get; set; }
        public bool DeviceIdRetrieved { get; set; }
    }
}
