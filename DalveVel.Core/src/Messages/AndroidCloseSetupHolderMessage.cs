/*
 * Payload-free MvvmCross messenger message, carrying only its sender, used to request closing the
 * setup-holder screen.
 */
using MvvmCross.Plugin.Messenger;

namespace DalveVel.Core.Messages
{
    public class AndroidCloseSetupHolderMessage : MvxMessage
    {
        public AndroidCloseSetupHolderMessage(object sender) : base(sender)
        {
        }
    }
}
