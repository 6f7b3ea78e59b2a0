/*
 * Bluetooth status message announcing a connection, carrying the Plugin.BLE device object that was
 * connected.
 */
using MvvmCross.Plugin.Messenger;
using Plugin.BLE.Abstractions.Contracts;

namespace DalveVel.Core.Messages
{
    public class BluetoothDevicesConnectedMessage : BluetoothStatusMessage
    {
        public BluetoothDevicesConnectedMessage(object sender) : base(sender)
        {
        }

        public IDevice Device { get; set; }
    }
}
