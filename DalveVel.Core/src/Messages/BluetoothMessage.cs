/*
 * Root MvvmCross message type for the Bluetooth message hierarchy; every other Bluetooth message
 * here derives from it.
 */
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class BluetoothMessage : MvxMessage
    {
        public BluetoothMessage(object sender) : base(sender)
        {
        }
    }
}
