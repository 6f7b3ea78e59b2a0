/*
 * Bluetooth message without status fields, announcing that the adapter is on.
 */
namespace DalveVel.Core.Messages
{
    public class BluetoothOnMessage : BluetoothMessage
    {
        public BluetoothOnMessage(object sender) : base(sender)
        {
        }
    }
}
