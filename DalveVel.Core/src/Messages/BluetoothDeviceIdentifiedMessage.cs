/*
 * Bluetooth status message carrying the app's own TORNERIADevice model rather than a raw
 * Plugin.BLE device.
 */
using DalveVel.Core.Models;

namespace DalveVel.Core.Messages
{
    public class BluetoothDeviceIdentifiedMessage : BluetoothStatusMessage
    {
        public BluetoothDeviceIdentifiedMessage(object sender) : base(sender)
        {
        }

        public TORNERIADevice Device { get; set; }
    }
}
