/*
 * Bluetooth status message with no extra payload, signalling that a scan found devices.
 */
namespace DalveVel.Core.Messages
{
    public class BluetoothDevicesFoundMessage : BluetoothStatusMessage
    {
        public BluetoothDevicesFoundMessage(object sender) : base(sender)
        {
        }
    }
}
