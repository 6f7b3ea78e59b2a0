/*
 * Messenger message about indications having been enabled on a device, carrying its name and the
 * Plugin.BLE device object.
 */
using MvvmCross.Plugin.Messenger;
using Plugin.BLE.Abstractions.Contracts;

namespace DalveVel.Core.Messages
{
    public class ProcessIndicationEnabledMessage : MvxMessage
    {
        public ProcessIndicationEnabledMessage(object sender) : base(sender)
        {
        }

        public string DeviceName { get; set; }

        public IDevice Device { get; set; }
    }
}
