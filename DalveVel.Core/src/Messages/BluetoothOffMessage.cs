/*
 * Bluetooth message without status fields, announcing that the adapter is off.
 */
namespace DalveVel.Core.Messages
{
    public class BluetoothOffMessage : BluetoothMessage
    {
        public BluetoothOffMessage(object sender) : base(sender)
        {
        }
    }
}
