/*
 * Messenger message requesting a device disconnect, identifying the device by a string rather than
 * a device object.
 */
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class DisconnectDeviceMessage : MvxMessage
    {
        public DisconnectDeviceMessage(object sender) : base(sender)
        {
        }

        public string Device { get; set; }
    }
}
