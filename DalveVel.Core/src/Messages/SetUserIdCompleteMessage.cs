/*
 * Messenger message reporting the outcome of setting a user id on a device, with a success flag,
 * the device name and the device object.
 */
using MvvmCross.Plugin.Messenger;
using Plugin.BLE.Abstractions.Contracts;

namespace DalveVel.Core.Messages
{
    public class SetUserIdCompleteMessage : MvxMessage
    {
        public SetUserIdCompleteMessage(object sender) : base(sender)
        {
        }

        public bool Success { get; set; }

        public string DeviceName { get; set; }

        public IDevice Device { get; set; }
    }
}
