/*
 * Messenger message broadcasting whether the app is busy, as a single boolean flag.
 */
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class IsBusyMessage : MvxMessage
    {
        public IsBusyMessage(object sender) : base(sender)
        {
        }

        public bool IsBusy { get; set; }
    }
}
