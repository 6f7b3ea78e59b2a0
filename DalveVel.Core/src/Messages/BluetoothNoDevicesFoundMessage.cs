/*
 * Bluetooth status message with no extra payload, signalling that a scan found no devices.
 */
namespace DalveVel.Core.Messages
{
    public class BluetoothNoDevicesFoundMessage : BluetoothStatusMessage
    {
        public BluetoothNoDevicesFoundMessage(object sender) : base(sender)
        {
        }
    }
}
