/*
 * Payload-free messenger signal; the base class keeps only the sender.
 */
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class UpdateFromDateMessage : MvxMessage
    {
        public UpdateFromDateMessage(object sender) : base(sender){ }
    }
}
