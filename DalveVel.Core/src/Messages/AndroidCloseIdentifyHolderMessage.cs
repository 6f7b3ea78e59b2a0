/*
 * Payload-free MvvmCross messenger message, carrying only its sender, used to request closing the
 * identify-holder screen.
 */
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class AndroidCloseIdentifyHolderMessage : MvxMessage
    {
        public AndroidCloseIdentifyHolderMessage(object sender) : base(sender)
        {
        }
    }
}
