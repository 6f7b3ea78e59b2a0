/*
 * Bluetooth status message announcing a device seen during scanning, carrying the Plugin.BLE
 * device object found.
 */
using MvvmCross.Plugin.Messenger;
using Plugin.BLE.Abstractions.Contracts;

namespace DalveVel.Core.Messages
{
    public class BluetoothDeviceDiscoveredMessage : BluetoothStatusMessage
    {
        public BluetoothDeviceDiscoveredMessage(object sender) : base(sender)
        {
        }

        public IDevice Device { get; set; }
    }
}
