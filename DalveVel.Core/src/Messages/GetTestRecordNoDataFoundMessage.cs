/*
 * Messenger message reporting that no test record data was found, carrying the Plugin.BLE device
 * that was queried.
 */
using MvvmCross.Plugin.Messenger;
using Plugin.BLE.Abstractions.Contracts;

namespace DalveVel.Core.Messages
{
    public class GetTestRecordNoDataFoundMessage : MvxMessage
    {
        public GetTestRecordNoDataFoundMessage(object sender) : base(sender)
        {
        }

        public IDevice Device { get; set; }
    }
}
