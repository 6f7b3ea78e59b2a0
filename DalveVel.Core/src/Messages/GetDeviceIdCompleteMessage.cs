/*
 * Messenger message reporting that a device-id read finished, carrying the id read and the device
 * name as strings.
 */
using MvvmCross.Plugin.Messenger;
using Plugin.BLE.Abstractions.Contracts;

namespace DalveVel.Core.Messages
{
    public class GetDeviceIdCompleteMessage : MvxMessage
    {
        public GetDeviceIdCompleteMessage(object sender) : base(sender)
        {
        }

        public string DeviceId { get; set; }

        public string DeviceName { get; set; }
    }
}
